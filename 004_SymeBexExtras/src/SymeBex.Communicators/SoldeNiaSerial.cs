using SymeBex.Models;
using System;
using System.IO.Ports;
using System.Threading.Tasks;

namespace SymeBex.Communicators
{
    /// <summary>
    /// A serial port at a SerialAddress.
    /// </summary>
    public class SoldeNiaSerial : LineCommunicator
    {
        private SerialPort port;

        public SoldeNiaSerial(DataAppender appender) : base(appender)
        {
        }

        /// <summary>
        /// How long SendSync waits for a reply when the data does not say.
        /// </summary>
        public TimeSpan MasterTimeout { get; set; } = TimeSpan.FromSeconds(2);

        /// <summary>
        /// How long a write may wait for the port.
        /// </summary>
        public TimeSpan DataTimeout { get; set; } = TimeSpan.FromMilliseconds(500);

        public TimeSpan SleepAfterSend { get; set; }

        /// <summary>
        /// Raise DataReceived per line ending with Terminator; otherwise per piece read.
        /// </summary>
        public bool WaitForNewLine { get; set; } = true;

        public string Terminator
        {
            get => Appender.Terminator;
            set => Appender.Terminator = value;
        }

        public bool DTREnable { get; set; }

        public bool RTSEnable { get; set; }

        protected override TimeSpan ReplyTimeout => MasterTimeout;

        public override string ToString() => (Address as SerialAddress)?.PortDescription ?? "Serial";

        protected override Task OpenAsync()
        {
            var address = (SerialAddress)Address;
            var port = new SerialPort(address.PortDescription, address.BaudRate)
            {
                DtrEnable = DTREnable,
                RtsEnable = RTSEnable,
                WriteTimeout = (int)DataTimeout.TotalMilliseconds
            };
            port.DataReceived += (s, e) =>
            {
                try
                {
                    string text = port.ReadExisting();
                    if (WaitForNewLine)
                        Received(text);
                    else
                        OnDataReceived(text);
                }
                catch (InvalidOperationException)
                {
                    // The port was closed meanwhile.
                }
            };
            port.Open();
            this.port = port;
            return Task.CompletedTask;
        }

        protected override void Close()
        {
            port?.Dispose();
            port = null;
        }

        protected override async Task WriteAsync(string text)
        {
            port.Write(text);
            await Task.Delay(SleepAfterSend);
        }
    }
}
