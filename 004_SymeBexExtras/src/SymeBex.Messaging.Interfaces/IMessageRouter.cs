namespace SymeBex.Messaging.Interfaces
{
    public interface IMessageRouter
    {
        /// <summary>
        /// Routes every notification of the notifier from now on.
        /// </summary>
        void Add(INotifier notifier);
    }
}
