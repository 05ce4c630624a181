/*
 * Fans each ICommunicator operation out to a fixed set of child communicators and merges their
 * events back into one stream. The constructor subscribes once to every child. DataReceived and
 * Notify are re-raised with the child as sender, while IsConnected and IsSending copy the value of
 * whichever child last reported a change. Append, Prepend and Output are pushed down to every
 * child when set. Connect, disconnect and send visit the children in order, awaiting each one
 * before starting the next.
 */
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SymeBex.Extras.Communicators
{
    public class CompositeCommunicator : ObservableObject, ICommunicator
    {
        private readonly IEnumerable<ICommunicator> communicators;
        private bool isConnected, isSending;
        private string append = string.Empty, prepend = string.Empty;
        private Func<string, string> output = s => s;

        public CompositeCommunicator(params ICommunicator[] communicators)
        {
            this.communicators = communicators;
            foreach (var item in communicators)
            {
                // The child, not the composite, is passed on as sender, so subscribers can tell
                // which child produced the data.
                item.DataReceived += (s, e) =>
                {
                    DataReceived?.Invoke(s, e);
                };
                item.Notify += (s, e) =>
                {
                    Notify?.Invoke(s, e);
                };
                // The last report wins. If child A reports false while child B stays connected,
                // the composite shows false until B reports again.
                item.IsConnectedChanged += Item_IsConnectedChanged;
                item.IsSendingChanged += Item_IsSendingChanged;
            }
        }

        private void Item_IsConnectedChanged(object sender, bool e)
        {
            IsConnected = e;
        }

        public bool IsConnected
        {
            get => isConnected;
            set
            {
                // IsConnectedChanged is raised only when Set reports that the stored value
                // changed. A repeated report of the same state from another child stays silent.
                if (Set(ref isConnected, value)) IsConnectedChanged?.Invoke(this, value);
            }
        }

        private void Item_IsSendingChanged(object sender, bool e)
        {
            IsSending = e;
        }

        public bool IsSending
        {
            get => isSending;
            set
            {
                if (Set(ref isSending, value)) IsSendingChanged?.Invoke(this, value);
            }
        }

        public string Status => IsConnected ? "Connected" : "Disconnected";

        public string Append
        {
            get => append;
            set
            {
                // Setting the current value again does nothing, so it does not overwrite a value a
                // child was given directly.
                if (append != value)
                {
                    append = value;
                    foreach (var item in communicators)
                    {
                        item.Append = value;
                    }
                }
            }
        }

        public string Prepend
        {
            get => prepend;
            set
            {
                if (prepend != value)
                {
                    prepend = value;
                    foreach (var item in communicators)
                    {
                        item.Prepend = value;
                    }
                }
            }
        }

        public Func<string, string> Output
        {
            get => output;
            set
            {
                // Unlike Append and Prepend, there is no equality check, so every assignment is
                // pushed to all children again.
                output = value;
                foreach (var c in communicators)
                {
                    c.Output = value;
                }
            }
        }

        /// <summary>
        /// A composite has no single address. Callers must use a ConnectAsync overload instead,
        /// because both accessors throw.
        /// </summary>
        public CommunicatorAddress Address
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public event EventHandler<bool> IsConnectedChanged;

        public event EventHandler<bool> IsSendingChanged;

        public event EventHandler<string> DataReceived;

        public event EventHandler<NotifyEventArgs> Notify;

        /// <summary>
        /// Children connect one after another. The result is true if at least one child ends up
        /// connected. An exception from one child stops the loop, and later children are not
        /// attempted.
        /// </summary>
        public async Task<bool> ConnectAsync()
        {
            foreach (var item in communicators)
            {
                await item.ConnectAsync();
            }
            return communicators.Any(c => c.IsConnected);
        }

        /// <summary>
        /// The same address is handed to every child.
        /// </summary>
        public async Task<bool> ConnectAsync(CommunicatorAddress address)
        {
            foreach (var item in communicators)
            {
                await item.ConnectAsync(address);
            }
            return communicators.Any(c => c.IsConnected);
        }

        public async Task DisconnectAsync()
        {
            foreach (var item in communicators)
            {
                await item.DisconnectAsync();
            }
        }

        public async Task SendAsync(CommunicationData data)
        {
            foreach (var item in communicators)
            {
                await item.SendAsync(data);
            }
        }

        /// <summary>
        /// Each child's reply goes on its own line, in child order. For example, replies "a" and
        /// "b" give "a", newline, "b", newline. With no children the result is an empty string.
        /// </summary>
        public async Task<string> SendSync(CommunicationData data)
        {
            var appender = new StringBuilder();
            foreach (var item in communicators)
            {
                appender.AppendLine(await item.SendSync(data));
            }
            return appender.ToString();
        }
    }
}
