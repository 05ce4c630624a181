using System;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;

namespace SymeBex.Services
{
    /// <summary>
    /// Passes on the data its inputs receive as Data notifications, for the outputs that relay them.
    /// </summary>
    public class DataRelayService : INotifier, INotifiable
    {
        public event EventHandler<NotifyEventArgs> Notify;

        public void Receive(object sender, NotifyEventArgs e)
            => Notify?.Invoke(sender, new NotifyEventArgs(e.Notification, MessageTypes.Data) { RuleName = e.RuleName });
    }
}
