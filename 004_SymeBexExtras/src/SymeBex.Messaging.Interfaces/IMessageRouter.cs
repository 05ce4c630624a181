namespace SymeBex.Messaging.Interfaces
{
    /// <summary>
    /// Add and Remove are called per notifier; Remove undoes an earlier Add.
    /// </summary>
    public interface IMessageRouter
    {
        /// <summary>
        /// Routes every notification of the notifier from now on.
        /// </summary>
        void Add(INotifier notifier);

        /// <summary>
        /// Stops routing the notifications of a notifier added before.
        /// </summary>
        void Remove(INotifier notifier);
    }
}
