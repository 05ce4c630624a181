/*
 * Wraps a communicator of type T that is obtained from CommunicatorFactory.Instance. It connects
 * through the factory and forwards the resulting communicator's events. IsConnected has three
 * states, with null meaning an attempt is in progress, and that state also blocks a second
 * concurrent attempt. A failed attempt starts a one-shot five-second timer that calls ConnectAsync
 * again, so retries continue until one succeeds or DisconnectAsync stops the timer.
 * EthernetFactoryCommunicator builds an EthernetAddress from IP and Port and sends an empty
 * payload after connecting. The RelayCommands exist for UI binding and are excluded from JSON.
 */
using SymeBex.Communicators;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Command;
using SymeBex.Messaging.Models;
using SymeBex.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;

namespace SymeBex.Extras.Communicators
{
    public abstract class EthernetFactoryCommunicator<T> : FactoryCommunicator<T>
        where T : ICommunicator
    {
        private string ip = "127.0.0.1";
        private int port = 9876;
        private RelayCommand connectCmd, disconnectCmd;
        [Newtonsoft.Json.JsonIgnore]
        public RelayCommand ConnectCmd => connectCmd ?? (connectCmd = new RelayCommand(() => ConnectAsync(), () => (!IsConnected).GetValueOrDefault()));
        [Newtonsoft.Json.JsonIgnore]
        public RelayCommand DisconnectCmd => disconnectCmd ?? (disconnectCmd = new RelayCommand(() => DisconnectAsync(), () => IsConnected.GetValueOrDefault()));
        public string IP { get => ip; set => Set(ref ip, value); }
        public int Port { get => port; set => Set(ref port, value); }
        public override async Task<bool> ConnectAsync()
        {
            // An unparseable IP returns false without touching Address or starting the retry
            // timer.
            if (System.Net.IPAddress.TryParse(IP, out var address))
            {
                Address = new EthernetAddress(address, Port, string.Empty);
                if (await ConnectAsync(Address))
                {
                    // An empty payload is sent once a connection succeeds.
                    await SendAsync(string.Empty);
                    return true;
                }
            }
            return false;
        }

        public override string ToString() => $"{IP ?? string.Empty} @ {Port}";
    }

    public abstract class FactoryCommunicator<T> : ObservableObject, ICommunicator
        where T : ICommunicator
    {
        private T communicator;
        /// <summary>
        /// With AutoReset off, each Start yields at most one Elapsed, and a retry happens only when
        /// a failed attempt restarts the timer.
        /// </summary>
        private readonly Timer autoConnector = new Timer { Interval = TimeSpan.FromSeconds(5).TotalMilliseconds, AutoReset = false };
        private bool? isConnected = false;
        private RelayCommand disconnectCmd;

        [Newtonsoft.Json.JsonIgnore]
        public Func<string, string> Output { get; set; } = s => s;

        public FactoryCommunicator()
        {
            // Calls the virtual ConnectAsync() on a timer thread without awaiting it. In the
            // Ethernet subclass this re-parses IP and Port on every retry.
            autoConnector.Elapsed += (s, e) => ConnectAsync();
        }

        public event EventHandler<string> DataReceived;
        public event EventHandler<bool> IsConnectedChanged;
        public event EventHandler<bool> IsSendingChanged;
        public event EventHandler<NotifyEventArgs> Notify;

        public CommunicatorAddress Address { get; set; }
        public string Append { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public T Communicator { get => communicator; private set => Set(ref communicator, value); }
        [Newtonsoft.Json.JsonIgnore]
        public RelayCommand DisconnectCmd => disconnectCmd ?? (disconnectCmd = new RelayCommand(() => DisconnectAsync(), () => IsConnected.GetValueOrDefault()));
        public bool? IsConnected
        {
            get => isConnected;
            private set
            {
                if (Set(ref isConnected, value))
                {
                    IsConnectedChanged?.Invoke(this, value.GetValueOrDefault());
                }
            }
        }
        /// <summary>
        /// The interface view collapses the pending state (null) to false.
        /// </summary>
        bool SymeBex.Communicators.Interfaces.IMiniCommunicator<CommunicatorAddress, CommunicationData, string>.IsConnected => IsConnected.GetValueOrDefault();
        public bool IsSending { get; }
        public string Prepend { get; set; }
        public string Status { get; }

        public virtual Task<bool> ConnectAsync() => ConnectAsync(Address);
        public virtual async Task<bool> ConnectAsync(CommunicatorAddress address)
        {
            // One attempt at a time: a connect while one is pending, or while the timer is due, runs no second one
            if (address != null && IsConnected != null)
            {
                // Stopping first keeps a timer tick from starting another attempt while this one
                // is in flight.
                autoConnector.Stop();
                IsConnected = null;
                IsConnected = await CommunicatorFactory.Instance.Connect(address, typeof(T));
                if (IsConnected.GetValueOrDefault())
                {
                    autoConnector.Stop();
                    // The communicator is fetched from the factory with the same address and type
                    // that were used to connect.
                    Communicator = (T)CommunicatorFactory.Instance.GetCommunicator(address, typeof(T));
                    // The flag is replaced with the communicator's own state, and its events are
                    // then forwarded.
                    IsConnected = Communicator.IsConnected;
                    Communicator.DataReceived += Communicator_DataReceived;
                    Communicator.Notify += Communicator_Notify;
                    Communicator.IsConnectedChanged += Communicator_IsConnectedChanged;
                }
                else
                {
                    // Failure schedules a single retry in five seconds.
                    autoConnector.Start();
                }
                return IsConnected.GetValueOrDefault();
            }
            return false;
        }
        public async Task DisconnectAsync()
        {
            // Stopping the timer cancels any pending retry before the factory disconnects the
            // address.
            autoConnector.Stop();
            await CommunicatorFactory.Instance.Disconnect(Address);
            IsConnected = false;
            Communicator.DataReceived -= Communicator_DataReceived;
            Communicator.Notify -= Communicator_Notify;
            Communicator.IsConnectedChanged -= Communicator_IsConnectedChanged;
            // After the handlers are removed and Communicator is reset, events from the old
            // instance no longer reach this object.
            Communicator = default(T);
        }
        /// <summary>
        /// Both send methods forward to the communicator from the last successful connect.
        /// </summary>
        public Task SendAsync(CommunicationData data) => Communicator.SendAsync(data);
        public Task<string> SendSync(CommunicationData data) => Communicator.SendSync(data);

        private void Communicator_DataReceived(object sender, string e)
        {
            // The inner communicator stays the sender, and the text passes through unchanged.
            DataReceived?.Invoke(sender, e);
        }

        private void Communicator_IsConnectedChanged(object sender, bool e)
        {
            IsConnected = e;
        }

        private void Communicator_Notify(object sender, NotifyEventArgs e)
        {
            // Unlike data, notifications are re-raised with this object as sender, and their
            // message is passed through Output.
            Notify?.Invoke(this, new NotifyEventArgs(Output(e.Message), e.MessageType));
        }
    }
}
