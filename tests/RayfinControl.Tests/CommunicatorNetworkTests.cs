/*
 * Tests the TCP client, observable TCP client, UDP and TCP server communicators against real
 * sockets on loopback, with the test playing the far end. FreePort and Listen are internal so that
 * CommunicatorFactoryTests can use them too. Any await that might never complete is bounded by
 * Wait, so a failing test ends instead of hanging.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SymeBex.Communicators;
using SymeBex.Communicators.DataTypes;
using SymeBex.Extras.Communicators;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Models;
using Xunit;

namespace RayfinControl.Tests
{
    public class CommunicatorNetworkTests
    {
        /// <summary>
        /// The limit on awaits for events or datagrams that might never arrive.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Binds port 0, reads the port the system chose, and stops the listener, so connecting to
        /// that port afterwards is refused.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Returns a started listener on a system-chosen loopback port, with the matching address;
        /// the caller stops it.
        /// </summary>
        internal static TcpListener Listen(out EthernetAddress address)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            address = new EthernetAddress(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            return listener;
        }

        /// <summary>
        /// Completes Received with the first notice only, since TrySetResult ignores any later
        /// ones.
        /// </summary>
        private sealed class Notifiable : INotifiable
        {
            public TaskCompletionSource<NotifyEventArgs> Received { get; } = new TaskCompletionSource<NotifyEventArgs>();

            public void Receive(object sender, NotifyEventArgs e) => Received.TrySetResult(e);
        }

        [Fact]
        public async Task TcpClientSendsWithPrependAndAppendRaisesEachLineAnswersSendSyncAndSeesTheFarEndClose()
        {
            TcpListener listener = Listen(out EthernetAddress address);
            var client = new SubCTCPClient { Prepend = "<", Append = "\n" };
            var lines = new BlockingCollection<string>();
            client.DataReceived += (s, e) => lines.Add(e);

            Assert.True(await client.ConnectAsync(address));
            using TcpClient peer = await listener.AcceptTcpClientAsync();
            var reader = new StreamReader(peer.GetStream());
            var writer = new StreamWriter(peer.GetStream()) { AutoFlush = true };

            await client.SendAsync("Hello");
            // The client wrote "<Hello\n"; ReadLineAsync drops the newline.
            Assert.Equal("<Hello", await reader.ReadLineAsync());
            // One line ends in \r\n and the next is split across two writes; the client is
            // expected to join "tw" with "o" and strip the \r.
            await writer.WriteAsync("one\r\ntw");
            await writer.WriteAsync("o\n");
            Assert.Equal(new[] { "one", "two" }, new[] { CommunicatorSerialTests.Take(lines), CommunicatorSerialTests.Take(lines) });

            Task<string> reply = client.SendSync(new CommunicationData("?Zoom", "Zoom"));
            Assert.Equal("<?Zoom", await reader.ReadLineAsync());
            // The Focus line is expected to be passed over, and the first line starting with Zoom
            // becomes the reply.
            await writer.WriteAsync("Focus 3\nZoom 2\n");
            Assert.Equal("Zoom 2", await reply);

            // Closing the peer is expected to raise IsConnectedChanged with false within Wait.
            var closed = new TaskCompletionSource<bool>();
            client.IsConnectedChanged += (s, e) => closed.TrySetResult(e);
            peer.Close();
            Assert.False(await closed.Task.WaitAsync(Wait));
            listener.Stop();
        }

        [Fact]
        public async Task TcpClientReportsARefusedConnectionAnUnsentSendAndAMissingReply()
        {
            var client = new SubCTCPClient();
            var notes = new List<NotifyEventArgs>();
            client.Notify += (s, e) => notes.Add(e);

            // A refused connection and a SendSync while disconnected each give false or an empty
            // string, and each raises one Alert notice.
            Assert.False(await client.ConnectAsync(new EthernetAddress(IPAddress.Loopback, FreePort())));
            Assert.Equal(string.Empty, await client.SendSync("?Zoom"));
            Assert.Equal(new[] { MessageTypes.Alert, MessageTypes.Alert }, notes.ConvertAll(n => n.MessageType));

            TcpListener listener = Listen(out EthernetAddress address);
            Assert.True(await client.ConnectAsync(address));
            // The listener never accepts or answers, so the reply is expected to be an empty
            // string.
            Assert.Equal(string.Empty, await client.SendSync(new CommunicationData("Zoom", 100, "?Zoom")));
            await client.DisconnectAsync();
            listener.Stop();
        }

        [Fact]
        public async Task ObservableTcpClientFollowsItsClient()
        {
            TcpListener listener = Listen(out EthernetAddress address);
            var observable = new SoldeNiaObservableTCPClient { Append = "\n" };
            var changed = new List<string>();
            observable.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            Assert.True(await observable.ConnectAsync(address));
            using TcpClient peer = await listener.AcceptTcpClientAsync();
            // Connecting sets IsConnected and raises PropertyChanged for it.
            Assert.True(observable.IsConnected);
            Assert.Contains(nameof(observable.IsConnected), changed);

            Task<string> reply = observable.SendSync("?Zoom");
            // Append adds "\n", which lets ReadLineAsync return the command.
            Assert.Equal("?Zoom", await new StreamReader(peer.GetStream()).ReadLineAsync());
            await peer.GetStream().WriteAsync(Encoding.UTF8.GetBytes("Zoom 2\n"));
            Assert.Equal("Zoom 2", await reply);

            await observable.DisconnectAsync();
            Assert.False(observable.IsConnected);
            listener.Stop();
        }

        [Fact]
        public async Task UdpSendsDatagramsAndRaisesTheLinesOfTheDatagramsBack()
        {
            using var peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            var udp = new SubCUDP { Append = "\n" };
            Assert.True(await udp.ConnectAsync(new EthernetAddress(IPAddress.Loopback, ((IPEndPoint)peer.Client.LocalEndPoint).Port)));

            Task<string> reply = udp.SendSync(new CommunicationData("?Zoom", "Zoom"));
            // WaitAsync bounds the receive, which would otherwise wait forever if nothing were
            // sent.
            UdpReceiveResult sent = await peer.ReceiveAsync().WaitAsync(Wait);
            Assert.Equal("?Zoom\n", Encoding.UTF8.GetString(sent.Buffer));
            // The reply holds two lines and no trailing newline; the last line still counts and
            // answers the query.
            await peer.SendAsync(Encoding.UTF8.GetBytes("Focus 3\nZoom 2"), sent.RemoteEndPoint);
            Assert.Equal("Zoom 2", await reply);
            await udp.DisconnectAsync();
        }

        [Fact]
        public async Task TcpServerAcceptsAClientAndItsNoticeIsRoutedToTheNotifiablesOfItsType()
        {
            int port = FreePort();
            // The server listens on a port just confirmed to be free.
            var server = new SubCTCP(port);
            var connected = new TaskCompletionSource<bool>();
            // Records IsConnected at the first property change.
            server.PropertyChanged += (s, e) => connected.TrySetResult(server.IsConnected);
            var information = new Notifiable();
            var alerts = new Notifiable();
            // Registers one notifiable for Information and one for Alert, with the server as their
            // source.
            MessageIOC.Instance.Add(MessageTypes.Information, information, server);
            MessageIOC.Instance.Add(MessageTypes.Alert, alerts, server);

            using var peer = new TcpClient();
            await peer.ConnectAsync(IPAddress.Loopback, port);
            Assert.StartsWith("TCP Connected to 127.0.0.1", (await information.Received.Task.WaitAsync(Wait)).Message);
            Assert.True(await connected.Task.WaitAsync(Wait));
            // A successful connection raises only an Information notice, not an Alert.
            Assert.False(alerts.Received.Task.IsCompleted);
            // MessageIOC.Instance is process-wide, so the registrations are removed at the end.
            MessageIOC.Instance.Remove(MessageTypes.Information, information);
            MessageIOC.Instance.Remove(MessageTypes.Alert, alerts);
        }
    }
}
