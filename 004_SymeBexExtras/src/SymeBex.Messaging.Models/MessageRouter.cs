using System;
using SymeBex.Messaging.Interfaces;

namespace SymeBex.Messaging.Models
{
    /// <summary>
    /// Hands the notifications of the notifiers added to it to the notifiables MessageIOC holds for their type.
    /// </summary>
    public class MessageRouter : IMessageRouter
    {
        static readonly Lazy<MessageRouter> instance = new Lazy<MessageRouter>(() => new MessageRouter());

        public static MessageRouter Instance => instance.Value;

        private MessageRouter()
        {
        }

        public void Add(INotifier notifier) => notifier.Notify += (s, e) => MessageIOC.Instance.Deliver(notifier, e);
    }
}
