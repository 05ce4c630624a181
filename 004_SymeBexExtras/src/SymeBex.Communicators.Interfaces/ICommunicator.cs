using SymeBex.Models;

namespace SymeBex.Communicators.Interfaces
{
    /// <summary>
    /// A link to a device (TCP, UDP, serial, a data file ...) that sends and receives text.
    /// </summary>
    public interface ICommunicator : ICommunicator<CommunicatorAddress>
    {
    }
}
