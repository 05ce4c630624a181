/*
 * Sends each NAS setting as a Set command, with security sent as 1 or 0. The setting sends do
 * nothing without a communicator.
 */
using SymeBex.Communicators.DataTypes;
using System.Threading.Tasks;

public sealed partial class NasSettingsViewModel
{
    #region Methods

    private async void SendNasIP()
    {
        await (communicator?.SendAsync("SetNasIP " + NasIP) ?? Task.CompletedTask);
    }

    private async void SendNasPath()
    {
        await (communicator?.SendAsync("SetNasPath " + NasPath) ?? Task.CompletedTask);
    }

    private async void SendNasProtocol()
    {
        await (communicator?.SendAsync("SetNasProtocol " + NasProtocol) ?? Task.CompletedTask);
    }

    private async void SendNasSecurity()
    {
        await (communicator?.SendAsync("SetNasSecurity " + (NasSecurity ? 1 : 0)) ?? Task.CompletedTask);
    }

    private async void SendPassword()
    {
        await (communicator?.SendAsync("SetNasPassword " + NasPassword) ?? Task.CompletedTask);
    }

    private async void SendUsername()
    {
        await (communicator?.SendAsync("SetNasUsername " + NasUsername) ?? Task.CompletedTask);
    }

    private async void ToggleConnection()
    {
        var disconnected = StringTable.Get(-126154680);
        // Connects when the status equals the disconnected text, otherwise disconnects, and shows
        // an interim status while waiting.
        var connect = NasStatus == disconnected;
        NasStatus = StringTable.Get(connect ? -126154733 : -126154750);

        var reply = await communicator.SendSync(new CommunicationData(connect ? "NasConnect" : "NasDisconnect", nameof(NasStatus)));
        // For a reply "NasStatus connected", the text after the name is trimmed and shown. A reply
        // no longer than the name shows the disconnected text.
        NasStatus = reply.Length > nameof(NasStatus).Length ? reply.Substring(nameof(NasStatus).Length).Trim() : disconnected;
    }

    #endregion Methods
}
