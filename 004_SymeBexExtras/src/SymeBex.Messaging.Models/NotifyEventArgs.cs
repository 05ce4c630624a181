using System;

namespace SymeBex.Messaging.Models
{
    public class NotifyEventArgs : EventArgs
    {
        public NotifyEventArgs(object notification, MessageTypes messageType)
        {
            Notification = notification;
            MessageType = messageType;
        }

        /// <summary>
        /// What is notified: a text, or an object such as a device's reading.
        /// </summary>
        public object Notification { get; }

        public string Message => Notification?.ToString() ?? string.Empty;

        public MessageTypes MessageType { get; }

        /// <summary>
        /// The name of the rule (a camera property) the notification answers, when one is known.
        /// </summary>
        public string RuleName { get; set; }
    }
}
