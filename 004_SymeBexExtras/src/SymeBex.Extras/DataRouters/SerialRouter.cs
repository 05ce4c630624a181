/*
 * Wraps a serial communicator as a router: connection calls go straight to Serial, and the
 * messages of incoming Data notifications are sent out through it.
 */
using System.Threading.Tasks;
using SymeBex.Extras.Communicators;
using SymeBex.Messaging.Models;

namespace SymeBex.Extras.DataRouters
{
    /// <summary>
    /// Sends the data it receives out of a serial port.
    /// </summary>
    public class SerialRouter : ObservableObject, IDataRouter
    {
        private int id;

        public int Id
        {
            get => this.id;
            set => this.Set(nameof(this.Id), ref this.id, value);
        }

        public SoldeNiaObservableSerial Serial { get; set; } = new SoldeNiaObservableSerial();

        public bool IsConnected => this.Serial.IsConnected;

        public Task<bool> ConnectAsync() => this.Serial.ConnectAsync();

        public Task DisconnectAsync() => this.Serial.DisconnectAsync();

        public void Receive(object sender, NotifyEventArgs e)
        {
            // Only Data messages go out, and only while connected. The send is started but not
            // awaited, so Receive returns before the write finishes.
            if (e.MessageType == MessageTypes.Data && this.IsConnected)
                this.Serial.SendAsync(e.Message);
        }

        public override string ToString() => $"{this.Id}: {this.Serial}";
    }
}
