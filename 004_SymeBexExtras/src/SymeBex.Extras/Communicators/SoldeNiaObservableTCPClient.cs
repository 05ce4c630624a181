/*
 * Exposes a SubCTCPClient as an MvvmLight ObservableObject behind the ICommunicator interface. The
 * constructor subscribes to the client's events. Connection and sending flags land in private
 * setters that raise PropertyChanged and this class's own events, and DataReceived and Notify are
 * re-raised with this wrapper as sender. Connect, disconnect and send calls delegate to the
 * client.
 */
using GalaSoft.MvvmLight;
using SymeBex.Communicators;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Models;
using System;
using System.Threading.Tasks;

namespace SymeBex.Extras.Communicators
{
    public class SoldeNiaObservableTCPClient : ObservableObject, ICommunicator
    {
        /// <summary>
        /// Created once in the constructor. It holds the address and Status and performs all
        /// network work.
        /// </summary>
        private readonly SubCTCPClient client;
        private bool isConnected;
        private bool isSending;
        private string append = string.Empty;
        /// <summary>
        /// Defaults to an identity function, so the getter returns the input string unchanged until
        /// it is replaced. The client does not receive this default until the Output setter runs.
        /// </summary>
        private Func<string, string> output = (s) => s;
        private string prepend = string.Empty;

        public SoldeNiaObservableTCPClient()
        {
            this.client = new SubCTCPClient();
            // The flag setters both raise PropertyChanged and re-raise the matching event with
            // this as sender.
            this.client.IsConnectedChanged += (s, e) => this.IsConnected = e;
            this.client.IsSendingChanged += (s, e) => this.IsSending = e;
            this.client.DataReceived += (s, e) =>
            {
                DataReceived?.Invoke(this, e);
            };
            this.client.Notify += (s, e) =>
            {
                Notify?.Invoke(this, e);
            };
        }

        public event EventHandler<string> DataReceived;

        public event EventHandler<bool> IsConnectedChanged;

        public event EventHandler<bool> IsSendingChanged;

        public event EventHandler<NotifyEventArgs> Notify;

        public SymeBex.Models.CommunicatorAddress Address
        {
            get => this.client.Address;
            set
            {
                // The address lives only in the client. PropertyChanged is raised only when the !=
                // comparison reports a change.
                if (this.client.Address != value)
                {
                    this.client.Address = value;
                    RaisePropertyChanged(nameof(Address));
                }
            }
        }

        public string Append
        {
            get => this.append;
            set
            {
                // Unlike Address, Append and Prepend update the client on change but raise no
                // PropertyChanged.
                if (append != value)
                {
                    append = value;
                    this.client.Append = value;
                }
            }
        }

        public bool IsConnected
        {
            get => this.isConnected;
            private set
            {
                if (Set<bool>(nameof(IsConnected), ref this.isConnected, value))
                {
                    this.IsConnectedChanged?.Invoke(this, value);
                }
            }
        }

        public bool IsSending
        {
            get => this.isSending;
            private set
            {
                if (Set<bool>(nameof(IsSending), ref this.isSending, value))
                {
                    this.IsSendingChanged?.Invoke(this, value);
                }
            }
        }

        public Func<string, string> Output
        {
            get => this.output;
            set
            {
                // Output is stored and pushed to the client on every set, without a change check
                // or notification.
                this.output = value;
                this.client.Output = value;
            }
        }

        public string Prepend
        {
            get => this.prepend;
            set
            {
                if (this.prepend != value)
                {
                    this.prepend = value;
                    this.client.Prepend = value;
                }
            }
        }

        /// <summary>
        /// Read live from the client, with no change notification.
        /// </summary>
        public string Status
        {
            get => this.client.Status;
        }

        public Task<bool> ConnectAsync() => this.client?.ConnectAsync();

        public Task<bool> ConnectAsync(SymeBex.Models.CommunicatorAddress address) => this.client?.ConnectAsync(address);

        public Task DisconnectAsync() => this.client?.DisconnectAsync();

        public Task SendAsync(CommunicationData data) => this.client?.SendAsync(data);

        public Task<string> SendSync(CommunicationData data) => this.client?.SendSync(data);
    }
}
