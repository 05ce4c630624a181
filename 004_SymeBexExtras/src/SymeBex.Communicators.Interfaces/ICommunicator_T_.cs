using SymeBex.Communicators.DataTypes;
using SymeBex.Messaging.Interfaces;

namespace SymeBex.Communicators.Interfaces
{
    /// <summary>
    /// A text communicator with an address of type T.
    /// </summary>
    public interface ICommunicator<T> : IMiniCommunicator<T, CommunicationData, string>, ISenderReceiver<CommunicationData>, INotifier
    {
    }
}
