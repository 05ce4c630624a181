/*
 * Connects to a device over ADB and reports through the shared static event mProbeSuccessful.
 * ConnectAdbAsync retries on a worker thread and raises the event once the loop ends, whether or
 * not a check matched. The dialog in SearchForRayfin subscribes to that event before probing
 * starts.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using SymeBex.Extras.Communicators;
using SymeBex.SubCUI.Controls;

public static partial class AdbConnectionHelper
{
    static EventHandler? mProbeSuccessful;

    static async Task ConnectAdbAsync(IPAddress address)
    {
        await Task.Run(async () =>
        {
            // Makes at most three attempts, and setting j stops the loop early on a match.
            for (int i = 0, j = 0; i < 3 && j == 0; i++)
            {
                AttemptConnection(address);
                if (ADB.Shell("sleep 0", address)[0].Equals("0.03"))
                {
                    j = 1;
                }
            }
        });
        mProbeSuccessful?.Invoke(null, new EventArgs());
    }

    static async void SearchForRayfin(IPAddress address)
    {
        SymeBex.SubCUI.Controls.UpdateProgressDialog probe = new SymeBex.SubCUI.Controls.UpdateProgressDialog(handler => mProbeSuccessful += handler) { StatusText = "Searching for camera..." };
        probe.Show();
        await ProbeForCamera(probe, address);
    }
}
