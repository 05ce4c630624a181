/*
 * Configures an Ethernet factory communicator for SubCTCPClient, with a default port of 8888 and
 * an empty IP, and labels it "TCP Client".
 */
using SymeBex.Communicators;
using SymeBex.Communicators.Interfaces;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;

namespace SymeBex.Extras.Communicators
{
    public class TCPFactoryCommunicator : EthernetFactoryCommunicator<SubCTCPClient>
    {

        public override string ToString() => $"TCP Client {base.ToString()}";

        public TCPFactoryCommunicator()
        {
            this.Port = 8888;
            this.IP = string.Empty;
        }
    }
}
