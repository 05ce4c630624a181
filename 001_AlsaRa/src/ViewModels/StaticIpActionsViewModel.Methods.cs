public sealed partial class StaticIpActionsViewModel
{
    private async void AssignStaticIP(string ipAddress)
    {
        // The notice appears only after SendAsync completes. Because the method is async void, a
        // failed send does not reach the caller.
        await Communicator.SendAsync($"EnableStaticIP {ipAddress}");
        _dialog.Show("Static IP has been enabled, \nthe client will need to reconnect.", "IP Address");
    }

    private async void RemoveStaticIP()
    {
        await Communicator.SendAsync("EnableDHCP");
        _dialog.Show("DHCP has been enabled, \nthe client will need to reconnect.", "IP Address");
    }
}
