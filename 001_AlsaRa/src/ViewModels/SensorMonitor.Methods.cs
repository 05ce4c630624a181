/*
 * Event handlers that keep the monitor's address, NTP server and online state in step with the
 * communicator and the network.
 */
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using SymeBex.Helpers;

public sealed partial class SensorMonitor
{
    const string NtpServers = "NtpServers";

    void Communicator_IsConnectedChanged(object sender, bool e)
    {
        Address = e ? _communicator.Address?.ToString() : "---";

        if (e)
            Task.Run(GetSSD);
    }

    void Communicator_DataReceived(object sender, string e)
    {
        // For a line such as "NtpServers a b", the Substring past the name and the Trim leave "a
        // b".
        if (e.StartsWith(NtpServers + " "))
            NtpServer = e.Substring(NtpServers.Length).Trim();
    }

    void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
    {
        IsOnline = e.IsAvailable && Ethernet.IsOnline(3);
    }
}
