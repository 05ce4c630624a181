/*
 * Wraps a SoldeNiaSerial in an MvvmLight ObservableObject so that its settings and connection
 * state can be bound and serialized. Each mirrored setting keeps a local copy, and its setter
 * pushes the new value to the inner serial only when Set reports a change. The constructor seeds
 * several of those copies from the serial's own defaults. It then forwards DataReceived and Notify
 * and mirrors IsConnected and IsSending through private setters. Connection and send calls pass
 * straight through to the inner serial.
 */
using GalaSoft.MvvmLight;
using SymeBex.Communicators;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Models;
using System;
using System.Threading.Tasks;

namespace SymeBex.Extras.Communicators
{
    public class SoldeNiaObservableSerial : ObservableObject, ICommunicator
    {
        /// <summary>
        /// The inner serial instance, created once in the constructor. It does the real I/O and
        /// stays the source of Output, SleepAfterSend and Status.
        /// </summary>
        private readonly SoldeNiaSerial serial;
        private string append = string.Empty;
        private SerialAddress address;
        private TimeSpan dataTimeout;
        private bool dtrEnable;
        private bool isConnected;
        private bool isSending;
        private TimeSpan masterTimeout;
        private string prepend = string.Empty;
        private bool rtsEnable;
        private string terminator;
        private bool waitForNewLine;
        public SoldeNiaObservableSerial() : this(new DataAppender())
        {
        }

        /// <summary>
        /// Copying the serial's defaults through the public setters makes the local copies match
        /// the inner serial. Address, DTREnable and RTSEnable are not seeded and start at their
        /// field defaults.
        /// </summary>
        public SoldeNiaObservableSerial(DataAppender appender)
        {
            this.serial = new SoldeNiaSerial(appender);
            this.MasterTimeout = this.serial.MasterTimeout;
            this.DataTimeout = this.serial.DataTimeout;
            this.WaitForNewLine = this.serial.WaitForNewLine;
            this.Terminator = this.serial.Terminator;
            this.Append = this.serial.Append;
            // DataReceived and Notify are re-raised with the inner serial as sender, not this
            // wrapper.
            this.serial.DataReceived += (s, e) => this.DataReceived?.Invoke(s, e);
            // The connection and sending flags update through private setters. Those setters raise
            // PropertyChanged and then this wrapper's own IsConnectedChanged or IsSendingChanged
            // with this as sender.
            this.serial.IsConnectedChanged += (s, e) => this.IsConnected = e;
            this.serial.IsSendingChanged += (s, e) => this.IsSending = e;
            this.serial.Notify += (s, e) => this.Notify?.Invoke(s, e);
        }

        public event EventHandler<string> DataReceived;

        public event EventHandler<bool> IsConnectedChanged;

        public event EventHandler<bool> IsSendingChanged;

        public event EventHandler<SymeBex.Messaging.Models.NotifyEventArgs> Notify;

        public SerialAddress Address
        {
            get
            {
                return this.address;
            }

            set
            {
                // Set returns true only when the value differs. Only then is the inner serial
                // updated and BaudRate notified, because BaudRate is read from Address.
                if (Set<SerialAddress>(nameof(Address), ref this.address, value))
                {
                    this.serial.Address = value;
                    RaisePropertyChanged(nameof(BaudRate));
                }
            }
        }

        /// <summary>
        /// The explicit interface setter uses an as-cast, so any address that is not a
        /// SerialAddress stores null.
        /// </summary>
        CommunicatorAddress IMiniCommunicator<CommunicatorAddress, CommunicationData, string>.Address
        {
            get
            {
                return this.Address;
            }

            set
            {
                this.Address = value as SerialAddress;
            }
        }

        public string Append
        {
            get
            {
                return this.append;
            }

            set
            {
                if (Set<string>(nameof(Append), ref this.append, value))
                {
                    this.serial.Append = this.append;
                }
            }
        }

        public int BaudRate
        {
            get
            {
                // With no Address set, BaudRate reports 9600.
                return this.Address?.BaudRate ?? 9600;
            }

            set
            {
                if (this.BaudRate != value)
                {
                    // A new SerialAddress keeps the current port description, or null if there is
                    // no address, and takes the new rate. While connected, ConnectAsync is started
                    // again and its Task is not awaited.
                    this.Address = new SerialAddress(this.Address?.PortDescription, value);
                    if (this.isConnected)
                    {
                        this.ConnectAsync();
                    }
                    RaisePropertyChanged(nameof(BaudRate));
                }
            }
        }

        public TimeSpan DataTimeout
        {
            get
            {
                return this.dataTimeout;
            }

            set
            {
                if (Set<TimeSpan>(nameof(DataTimeout), ref this.dataTimeout, value))
                {
                    this.serial.DataTimeout = value;
                }
            }
        }

        public bool DTREnable
        {
            get
            {
                return this.dtrEnable;
            }

            set
            {
                if (Set<bool>(nameof(DTREnable), ref this.dtrEnable, value))
                {
                    this.serial.DTREnable = value;
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                return this.isConnected;
            }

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
            get
            {
                return this.isSending;
            }

            private set
            {
                if (Set<bool>(nameof(IsSending), ref this.isSending, value))
                {
                    this.IsSendingChanged?.Invoke(this, value);
                }
            }
        }

        public TimeSpan MasterTimeout
        {
            get
            {
                return this.masterTimeout;
            }

            set
            {
                if (Set<TimeSpan>(nameof(MasterTimeout), ref this.masterTimeout, value))
                {
                    this.serial.MasterTimeout = value;
                }
            }
        }

        /// <summary>
        /// Json.NET skips this delegate property. Reads and writes go directly to the inner serial,
        /// with no local copy or change notification.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Func<string, string> Output
        {
            get => this.serial.Output;
            set => this.serial.Output = value;
        }

        public string Prepend
        {
            // The getter reads the inner serial. Change detection, however, compares against the
            // local prepend field, which starts empty.
            get => this.serial.Prepend;
            set
            {
                if (Set<string>(nameof(Prepend), ref this.prepend, value))
                {
                    this.serial.Prepend = this.prepend;
                }
            }
        }

        public bool RTSEnable
        {
            get
            {
                return this.rtsEnable;
            }

            set
            {
                if (Set<bool>(nameof(RTSEnable), ref this.rtsEnable, value))
                {
                    this.serial.RTSEnable = value;
                }
            }
        }

        /// <summary>
        /// Passes straight through to the inner serial and raises no PropertyChanged.
        /// </summary>
        public TimeSpan SleepAfterSend
        {
            get => this.serial.SleepAfterSend;
            set => this.serial.SleepAfterSend = value;
        }

        /// <summary>
        /// A read-only value taken from the inner serial. Nothing here raises PropertyChanged for
        /// it.
        /// </summary>
        public string Status
        {
            get => this.serial.Status;
        }

        public string Terminator
        {
            get
            {
                return this.terminator;
            }

            set
            {
                if (Set<string>(nameof(Terminator), ref this.terminator, value))
                {
                    this.serial.Terminator = value;
                }
            }
        }

        public bool WaitForNewLine
        {
            get
            {
                return this.waitForNewLine;
            }

            set
            {
                if (Set<bool>(nameof(WaitForNewLine), ref this.waitForNewLine, value))
                {
                    this.serial.WaitForNewLine = value;
                }
            }
        }

        public Task<bool> ConnectAsync() => this.serial.ConnectAsync();

        public Task<bool> ConnectAsync(CommunicatorAddress address) => this.serial.ConnectAsync(address);

        public Task DisconnectAsync() => this.serial.DisconnectAsync();

        /// <summary>
        /// Virtual so that subclasses can reshape outgoing data before calling the inner serial's
        /// SendAsync, as the framing subclass in this program does.
        /// </summary>
        public virtual Task SendAsync(CommunicationData data) => this.serial.SendAsync(data);

        public Task<string> SendSync(CommunicationData data) => this.serial.SendSync(data);

        public override string ToString() => this.serial.ToString();
    }
}
