/*
 * Forwards each notification of an added notifier to MessageIOC.Instance.Deliver through one
 * lazily created, process-wide router. The handler attached to each notifier is kept in a weakly
 * keyed table, so Remove can detach that same delegate without the table itself keeping notifiers
 * alive.
 */
using System;
using System.Runtime.CompilerServices;
using SymeBex.Messaging.Interfaces;

namespace SymeBex.Messaging.Models
{
    /// <summary>
    /// Hands the notifications of the notifiers added to it to the notifiables MessageIOC holds for their type.
    /// </summary>
    public class MessageRouter : IMessageRouter
    {
        static readonly Lazy<MessageRouter> instance = new Lazy<MessageRouter>(() => new MessageRouter());

        private readonly ConditionalWeakTable<INotifier, EventHandler<NotifyEventArgs>> routes = new ConditionalWeakTable<INotifier, EventHandler<NotifyEventArgs>>();

        public static MessageRouter Instance => instance.Value;

        private MessageRouter()
        {
        }

        public void Add(INotifier notifier)
        {
            // Deliver is given the captured notifier, not the event's sender argument s.
            EventHandler<NotifyEventArgs> route = (s, e) => MessageIOC.Instance.Deliver(notifier, e);
            routes.AddOrUpdate(notifier, route);
            notifier.Notify += route;
        }

        public void Remove(INotifier notifier)
        {
            if (routes.TryGetValue(notifier, out EventHandler<NotifyEventArgs> route))
            {
                notifier.Notify -= route;
                routes.Remove(notifier);
            }
        }
    }
}
