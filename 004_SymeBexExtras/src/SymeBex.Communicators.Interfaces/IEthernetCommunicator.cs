namespace SymeBex.Communicators.Interfaces
{
    /// <summary>
    /// A communicator that reaches its device over the network.
    /// </summary>
    public interface IEthernetCommunicator : ICommunicator
    {
        /// <summary>
        /// How many times it has tried to connect.
        /// </summary>
        int TryConnectCount { get; }

        /// <summary>
        /// The device's name, with its address and port (192.168.1.123:8888).
        /// </summary>
        string Name { get; }
    }
}
