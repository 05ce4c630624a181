using SymeBex.Models;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SymeBex.Communicators
{
    /// <summary>
    /// Sends datagrams to an EthernetAddress and raises the lines of the datagrams that come back.
    /// </summary>
    public class SubCUDP : LineCommunicator
    {
        private UdpClient client;

        public SubCUDP() : base(new DataAppender())
        {
        }

        protected override Task OpenAsync()
        {
            var address = (EthernetAddress)Address;
            var client = new UdpClient(address.Address.AddressFamily);
            client.Connect(address.Address, address.Port);
            this.client = client;
            _ = ReadAsync(client);
            return Task.CompletedTask;
        }

        protected override void Close()
        {
            client?.Dispose();
            client = null;
        }

        protected override Task WriteAsync(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return client.SendAsync(bytes, bytes.Length);
        }

        private async Task ReadAsync(UdpClient client)
        {
            while (this.client == client)
            {
                try
                {
                    // A datagram ends its last line.
                    Received(Encoding.UTF8.GetString((await client.ReceiveAsync()).Buffer) + "\n");
                }
                catch (System.Exception)
                {
                    // The far port refused a datagram, or the client was closed.
                }
            }
        }
    }
}
