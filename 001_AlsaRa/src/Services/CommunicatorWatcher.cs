/*
 * Holds a primary and a secondary communicator; construction subscribes to the primary's
 * connection changes and to the notifier's notifications.
 */
using SymeBex.Communicators.Interfaces;
using SymeBex.Messaging.Interfaces;

public sealed partial class CommunicatorWatcher
{
    private ICommunicator secondaryCommunicator;
    private ICommunicator communicator;

    public CommunicatorWatcher(ICommunicator communicator, ICommunicator secondaryCommunicator, INotifier notifier)
    {
        this.communicator = communicator;
        this.secondaryCommunicator = secondaryCommunicator;

        communicator.IsConnectedChanged += Communicator_IsConnectedChanged;
        notifier.Notify += Notifier_Notify;
    }
}
