/*
 * Specializes the Ethernet factory communicator for SubCUDP and adds a "UDP" prefix to the base
 * description.
 */
using SymeBex.Communicators;
using SymeBex.Communicators.Interfaces;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;

namespace SymeBex.Extras.Communicators
{
    public class UDPFactoryCommunicator : EthernetFactoryCommunicator<SubCUDP>
    {
       
        public override string ToString() => $"UDP {base.ToString()}";

        public UDPFactoryCommunicator()
        {
        }
    }
}
