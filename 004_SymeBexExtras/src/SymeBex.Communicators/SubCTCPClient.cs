/*
 * Connects a TCP client to the address's IP and port, writes each send as UTF-8 bytes, and reads
 * in the background, passing decoded text to Received. OpenAsync, WriteAsync and Close share the
 * client field, which the reader checks so that only the reader of the current connection closes
 * it and calls OnClosed.
 */
using SymeBex.Models;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SymeBex.Communicators
{
    /// <summary>
    /// A TCP client to an EthernetAddress, such as a camera's command port 8888.
    /// </summary>
    public class SubCTCPClient : LineCommunicator
    {
        private TcpClient client;

        public SubCTCPClient() : base(new DataAppender())
        {
        }

        protected override async Task OpenAsync()
        {
            var address = (EthernetAddress)Address;
            // The socket takes the address's family, so IPv6 addresses connect as well as IPv4.
            var client = new TcpClient(address.Address.AddressFamily);
            try
            {
                await client.ConnectAsync(address.Address, address.Port);
            }
            catch
            {
                // A failed connect disposes the socket before rethrowing, so the field never holds
                // an unconnected client.
                client.Dispose();
                throw;
            }
            this.client = client;
            // Reading is not awaited; it runs until the stream ends or fails.
            _ = ReadAsync(client);
        }

        protected override void Close()
        {
            client?.Dispose();
            client = null;
        }

        protected override Task WriteAsync(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return client.GetStream().WriteAsync(bytes, 0, bytes.Length);
        }

        private async Task ReadAsync(TcpClient client)
        {
            var buffer = new byte[4096];
            var chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
            // The decoder keeps a UTF-8 sequence split between two reads and finishes it on the
            // next, so that character is not garbled.
            var decoder = Encoding.UTF8.GetDecoder();
            try
            {
                int read;
                while ((read = await client.GetStream().ReadAsync(buffer, 0, buffer.Length)) > 0)
                    Received(new string(chars, 0, decoder.GetChars(buffer, 0, read, chars, 0)));
            }
            catch (System.Exception)
            {
            }

            // After a reconnect the field holds a newer client, so the old reader leaves the new
            // connection open.
            if (this.client == client)
            {
                Close();
                OnClosed();
            }
        }
    }
}
