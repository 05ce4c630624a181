using System.Net.NetworkInformation;
using System.Threading.Tasks;
using SymeBex.Helpers;

public sealed partial class SensorMonitor
{
    const string NtpServers = "NtpServers";

    /// <summary>
    /// Shows the camera's address and, once it has settled, logs its storage key.
    /// </summary>
    void Communicator_IsConnectedChanged(object sender, bool e)
    {
        Address = e ? _communicator.Address?.ToString() : "---";

        if (e)
            Task.Run(GetSSD);
    }

    /// <summary>
    /// Takes the NTP servers, which the camera reports under a name that is not the property's.
    /// </summary>
    void Communicator_DataReceived(object sender, string e)
    {
        if (e.StartsWith(NtpServers + " "))
            NtpServer = e.Substring(NtpServers.Length).Trim();
    }

    void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
    {
        IsOnline = e.IsAvailable && Ethernet.IsOnline(3);
    }
}
