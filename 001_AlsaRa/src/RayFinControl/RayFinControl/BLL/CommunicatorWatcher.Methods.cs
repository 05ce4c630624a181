using SymeBex.Messaging.Models;
using SymeBex.Models;

public sealed partial class CommunicatorWatcher
{
    /// <summary>
    /// Opens the secondary communicator to the camera the communicator connects to, and closes it with it.
    /// </summary>
    private async void Communicator_IsConnectedChanged(object sender, bool e)
    {
        if (e && communicator.Address is EthernetAddress address)
            await secondaryCommunicator.ConnectAsync(address);
        else if (!e)
            await secondaryCommunicator.DisconnectAsync();
    }

    /// <summary>
    /// Sends what the notifier relays to the camera over the secondary communicator.
    /// </summary>
    private async void Notifier_Notify(object sender, NotifyEventArgs e)
    {
        if (secondaryCommunicator.IsConnected)
            await secondaryCommunicator.SendAsync(e.Message);
    }
}
