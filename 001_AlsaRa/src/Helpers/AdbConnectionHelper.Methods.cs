/*
 * ADB connection helpers: one asks ADB to connect to an address, the other shows that address on a
 * progress dialog and awaits the connect.
 */
using System.Net;
using System.Threading.Tasks;
using SymeBex.Extras.Communicators;
using SymeBex.SubCUI.Controls;

public static partial class AdbConnectionHelper
{
    static void AttemptConnection(IPAddress address)
    {
        ADB.EstablishConnection(address, 1);
    }

    static async Task ProbeForCamera(UpdateProgressDialog probe, IPAddress address)
    {
        probe.StatusText = $"Connecting to {address}...";
        await ConnectAdbAsync(address);
    }
}
