/*
 * Keeps one process-wide, lock-guarded list of (message type, notifiable, optional source)
 * registrations and routes notifications through it. Add and Remove edit the list. Deliver picks
 * entries whose type equals the message's and whose source is unset or is the sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SymeBex.Messaging.Interfaces;

namespace SymeBex.Messaging.Models
{
    /// <summary>
    /// The notifiables that take each type of message.
    /// </summary>
    public class MessageIOC
    {
        static readonly Lazy<MessageIOC> instance = new Lazy<MessageIOC>(() => new MessageIOC());

        public static MessageIOC Instance => instance.Value;

        /// <summary>
        /// A notifiable registered twice is called twice per message, and Remove drops every entry
        /// for the pair whatever its source.
        /// </summary>
        private readonly List<(MessageTypes Type, INotifiable Notifiable, INotifier Source)> receivers = new List<(MessageTypes, INotifiable, INotifier)>();

        private MessageIOC()
        {
        }

        /// <summary>
        /// Hands the notifiable the messages of this type, from the source only when one is given.
        /// </summary>
        public void Add(MessageTypes type, INotifiable notifiable, INotifier source = null)
        {
            lock (receivers)
                receivers.Add((type, notifiable, source));
        }

        public void Remove(MessageTypes type, INotifiable notifiable)
        {
            lock (receivers)
                receivers.RemoveAll(r => r.Type == type && r.Notifiable == notifiable);
        }

        internal void Deliver(object sender, NotifyEventArgs e)
        {
            INotifiable[] targets;
            // Targets are copied under the lock and called after it, so a Receive that calls Add
            // or Remove does not change the list being read.
            lock (receivers)
                targets = receivers.Where(r => r.Type == e.MessageType && (r.Source == null || r.Source == sender)).Select(r => r.Notifiable).ToArray();

            foreach (var target in targets)
                target.Receive(sender, e);
        }
    }
}
