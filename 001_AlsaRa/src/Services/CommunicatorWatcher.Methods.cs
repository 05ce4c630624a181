/*
 * Mirrors the main communicator's connection onto a secondary one, connecting it to the same
 * Ethernet address or disconnecting it. Notification messages are forwarded to it only while it is
 * connected.
 */
using SymeBex.Messaging.Models;
using SymeBex.Models;

public sealed partial class CommunicatorWatcher
{
    private async void Communicator_IsConnectedChanged(object sender, bool e)
    {
        if (e && communicator.Address is EthernetAddress address)
            await secondaryCommunicator.ConnectAsync(address);
        else if (!e)
            await secondaryCommunicator.DisconnectAsync();
    }

    private async void Notifier_Notify(object sender, NotifyEventArgs e)
    {
        if (secondaryCommunicator.IsConnected)
            await secondaryCommunicator.SendAsync(e.Message);
    }
}
