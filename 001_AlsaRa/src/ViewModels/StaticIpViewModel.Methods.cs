/*
 * When a connection is made, IPAddress takes the Address entry for KaliDatabase.IPAddress, or null
 * when there is no address.
 */
using SymeBex.Droid;

public sealed partial class StaticIpViewModel
{
    private void IsConnectedChanged(object sender, bool e)
    {
        if (e)
            IPAddress = _communicator.Address?[KaliDatabase.IPAddress];
    }
}
