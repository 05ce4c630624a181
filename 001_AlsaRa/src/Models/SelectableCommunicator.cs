/*
 * Wraps several communicators behind one ICommunicator and sends calls to whichever one is
 * selected. Select moves the event subscriptions from the old communicator to the new one, so
 * connection, sending, data and notification events are raised again with this object as sender.
 * IsConnected and IsSending are local copies kept in step by those events. Address, Append,
 * Prepend, Output and Status read and write the selected communicator directly. The constructor
 * selects the first communicator, so a selection exists from then on.
 */
using GalaSoft.MvvmLight;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extensions;
using SymeBex.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlsaRa.Models
{
    public class SelectableCommunicator
        : ObservableObject, ICommunicator, ICommunicator<CommunicatorAddress>, IMiniCommunicator<CommunicatorAddress, CommunicationData, string>, SymeBex.Messaging.Interfaces.INotifier, ISenderReceiver<CommunicationData>
    {
        private bool isConnected;
        private bool isSending;
        private bool isSerialComms;
        private ICommunicator selectedCommunicator;
        private string append = string.Empty;
        private Func<string, string> output = (s) => s;
        private string prepend = string.Empty;

        /// <summary>
        /// An empty or null list throws. Otherwise index 0 is selected, which also subscribes to
        /// its events and copies its connection state.
        /// </summary>
        public SelectableCommunicator(params ICommunicator[] communicators)
        {
            if (communicators is null || communicators.Length == 0) throw new ArgumentException("Communicators must contain at least one element");

            Communicators = communicators;
            Select(0);
        }

        // Events

        public event EventHandler<string> DataReceived;
        public event EventHandler<bool> IsConnectedChanged;
        public event EventHandler<bool> IsSendingChanged;
        public event EventHandler<SymeBex.Messaging.Models.NotifyEventArgs> Notify;
        public event EventHandler SelectedCommunicatorChanged;

        // Properties
        public CommunicatorAddress Address
        {
            get => SelectedCommunicator.Address;
            set => SelectedCommunicator.Address = value;
        }
        public string Append
        {
            get => SelectedCommunicator?.Append ?? string.Empty;
            set
            {
                // The value is written only when it differs from the selected communicator's
                // current Append. With nothing selected, the getter yields an empty string and the
                // set is dropped.
                if (Append != value)
                {
                    if (SelectedCommunicator is not null)
                    {
                        SelectedCommunicator.Append = value;
                    }
                }
            }
        }
        public IReadOnlyList<ICommunicator> Communicators { get; }
        public bool IsConnected
        {
            get => isConnected;
            private set
            {
                // Set returns true only on a real change, so IsConnectedChanged is not raised for
                // a repeated value. IsSerialComms is rechecked here as well as in Select.
                if (Set(nameof(IsConnected), ref isConnected, value))
                {
                    IsConnectedChanged?.Invoke(this, value);
                    IsSerialComms = selectedCommunicator is SymeBex.Extras.Communicators.SoldeNiaObservableSerial;
                }
            }
        }
        public bool IsSending
        {
            get => isSending;
            private set
            {
                if (Set(nameof(IsSending), ref isSending, value))
                {
                    IsSendingChanged?.Invoke(this, value);
                }
            }
        }
        public bool IsSerialComms
        {
            get => isSerialComms;
            set => Set(nameof(IsSerialComms), ref isSerialComms, value);
        }
        public Func<string, string> Output
        {
            // With nothing selected, the getter returns an identity function and the setter does
            // nothing.
            get => SelectedCommunicator?.Output ?? ((s) => s);
            set
            {
                if (SelectedCommunicator is not null)
                {
                    SelectedCommunicator.Output = value;
                }
            }
        }
        public string Prepend
        {
            get => selectedCommunicator?.Prepend ?? string.Empty;
            set
            {
                if (Prepend != value)
                {
                    if (SelectedCommunicator is not null)
                    {
                        SelectedCommunicator.Prepend = value;
                    }
                }
            }
        }
        public ICommunicator SelectedCommunicator
        {
            get => selectedCommunicator;
            private set
            {
                // Selecting the communicator that is already selected raises no
                // SelectedCommunicatorChanged.
                if (selectedCommunicator == value) return;

                selectedCommunicator = value;
                SelectedCommunicatorChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public string Status => SelectedCommunicator.Status;

        // Methods

        public Task<bool> ConnectAsync()
        {
            // Because of the ?. operator, this returns a null task rather than a faulted one when
            // nothing is selected.
            return SelectedCommunicator?.ConnectAsync();
        }
        public Task<bool> ConnectAsync(CommunicatorAddress address)
        {
            return SelectedCommunicator?.ConnectAsync(address);
        }
        public Task DisconnectAsync()
        {
            return SelectedCommunicator?.DisconnectAsync();
        }
        public void Select(int index)
        {
            // Handlers are detached from the outgoing communicator first, so it can no longer
            // raise events through this object. Selecting the same index again detaches and then
            // reattaches, which leaves a single subscription.
            if (SelectedCommunicator is not null)
            {
                SelectedCommunicator.IsConnectedChanged -= ConnectedChanged;
                SelectedCommunicator.IsSendingChanged -= SendingChanged;
                SelectedCommunicator.DataReceived -= SelectedCommunicator_DataReceived;
                SelectedCommunicator.Notify -= OnNotify;
            }

            // An index outside the list throws here, after the old handlers have already been
            // removed.
            SelectedCommunicator = Communicators[index];

            SelectedCommunicator.IsConnectedChanged += ConnectedChanged;
            SelectedCommunicator.IsSendingChanged += SendingChanged;
            SelectedCommunicator.DataReceived += SelectedCommunicator_DataReceived;
            SelectedCommunicator.Notify += OnNotify;

            // Copying the state raises IsConnectedChanged only if the new communicator's state
            // differs from the previous one.
            IsConnected = SelectedCommunicator.IsConnected;
            IsSerialComms = selectedCommunicator is SymeBex.Extras.Communicators.SoldeNiaObservableSerial;
        }
        public Task SendAsync(CommunicationData data)
        {
            return SelectedCommunicator?.SendAsync(data);
        }
        public Task<string> SendSync(CommunicationData data)
        {
            return SelectedCommunicator?.SendSync(data);
        }

        // Events

        private void ConnectedChanged(object sender, bool isConnected)
        {
            IsConnected = isConnected;
        }

        /// <summary>
        /// Re-raises the event with this object as sender, like the other forwarding handlers
        /// below.
        /// </summary>
        private void OnNotify(object sender, SymeBex.Messaging.Models.NotifyEventArgs e)
        {
            Notify?.Invoke(this, e);
        }

        private void SelectedCommunicator_DataReceived(object sender, string e)
        {
            DataReceived?.Invoke(this, e);
        }

        private void SendingChanged(object sender, bool isSending)
        {
            IsSending = isSending;
        }
    }
}
