/*
 * Tests three parts: CommunicatorFactory's per-address registry with counted connections,
 * CompositeCommunicator's fan-out of sends and joined replies, and SimpleIoc's registrations and
 * construction. The factory test works on the process-wide CommunicatorFactory.Instance and
 * SerialLibrary.Instance, using a real loopback TCP listener from CommunicatorNetworkTests.Listen.
 * The composite test points two UDP members at local UdpClients that play the far ends.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CommonServiceLocator;
using SymeBex.Communicators;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Communicators.Serial;
using SymeBex.Extras.Communicators;
using SymeBex.Extras.IOC;
using SymeBex.Models;
using Xunit;

namespace RayfinControl.Tests
{
    public class CommunicatorFactoryTests
    {
        [Fact]
        public async Task FactoryHandsOutOneCommunicatorPerAddressAndCountsItsConnections()
        {
            TcpListener listener = CommunicatorNetworkTests.Listen(out EthernetAddress address);
            CommunicatorFactory factory = CommunicatorFactory.Instance;

            var tcp = factory.GetCommunicator<SubCTCPClient>(address);
            // A new EthernetAddress with the same IP and port returns the same instance, so lookup
            // is by address value, not by object identity.
            Assert.Same(tcp, factory.GetCommunicator(new EthernetAddress(IPAddress.Loopback, address.Port)));
            Assert.Contains(tcp, factory.GetCommunicators<SubCTCPClient>());

            // Two Connect calls need two Disconnect calls before the communicator closes: after
            // the first Disconnect it is still connected, and after the second it is not.
            Assert.True(await factory.Connect<SubCTCPClient>(address));
            Assert.True(await factory.Connect<SubCTCPClient>(address));
            await factory.Disconnect(address);
            Assert.True(tcp.IsConnected);
            await factory.Disconnect(address);
            Assert.False(tcp.IsConnected);
            listener.Stop();

            // FreePort returns a port that nothing listens on, so the connection is refused, yet
            // the communicator for that address stays registered and disconnected.
            var refused = new EthernetAddress(IPAddress.Loopback, CommunicatorNetworkTests.FreePort());
            Assert.False(await factory.Connect<SubCTCPClient>(refused));
            Assert.False(factory.GetCommunicator(refused).IsConnected);

            // A serial port that comes and goes leaves the other communicators in place
            var port = new SoldeNiaObservableSerial { Address = new SerialAddress("/dev/ttyRF0", 9600) };
            SerialLibrary.Instance.AvailableSerial.Add(port);
            SerialLibrary.Instance.AvailableSerial.Remove(port);
            Assert.Same(tcp, factory.GetCommunicator(address));
            // The removed serial port is gone from the factory's communicators, while the TCP one
            // is unchanged.
            Assert.DoesNotContain(port, factory.GetCommunicators());

            // With a null second argument, Connect is expected to return false rather than throw.
            Assert.False(await factory.Connect(new EthernetAddress(IPAddress.Loopback, CommunicatorNetworkTests.FreePort()), null));
        }

        [Fact]
        public async Task CompositeFansEachSendOutToItsMembersAndJoinsTheirReplies()
        {
            // Binding to port 0 lets the system pick free ports, which the members then target.
            using var first = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            using var second = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            var members = new[] { new SubCUDP(), new SubCUDP() };
            members[0].Address = new EthernetAddress(IPAddress.Loopback, ((IPEndPoint)first.Client.LocalEndPoint).Port);
            members[1].Address = new EthernetAddress(IPAddress.Loopback, ((IPEndPoint)second.Client.LocalEndPoint).Port);
            // Append is set on the composite; each member's datagram is expected to carry the
            // trailing newline.
            var composite = new CompositeCommunicator(members) { Append = "\n" };

            Assert.True(await composite.ConnectAsync());
            await composite.SendAsync("Go");
            Assert.Equal("Go\n", Encoding.UTF8.GetString((await first.ReceiveAsync()).Buffer));
            Assert.Equal("Go\n", Encoding.UTF8.GetString((await second.ReceiveAsync()).Buffer));

            // The answers are started before SendSync, and each replies to whichever endpoint sent
            // it the query.
            _ = Answer(first, "Zoom 1");
            _ = Answer(second, "Zoom 2");
            // The joined reply lists the members' answers in member order, each followed by
            // Environment.NewLine.
            Assert.Equal($"Zoom 1{Environment.NewLine}Zoom 2{Environment.NewLine}", await composite.SendSync(new CommunicationData("?Zoom", "Zoom")));

            await composite.DisconnectAsync();
        }

        private static async Task Answer(UdpClient peer, string reply)
        {
            UdpReceiveResult query = await peer.ReceiveAsync();
            await peer.SendAsync(Encoding.UTF8.GetBytes(reply), query.RemoteEndPoint);
        }

        /// <summary>
        /// Its constructor lets SimpleIoc fill the ICommunicator from its registrations while the
        /// int comes from the caller.
        /// </summary>
        public class Watcher
        {
            public Watcher(ICommunicator communicator, int id)
            {
                Communicator = communicator;
                Id = id;
            }

            public ICommunicator Communicator { get; }

            public int Id { get; }
        }

        [Fact]
        public void SimpleIocServesOneInstancePerKeyAndCreatesWithGivenArgumentsAndItsOwn()
        {
            var ioc = new SimpleIoc();
            var tcp = new SubCTCPClient();
            ioc.Register<SubCUDP>(() => new SubCUDP());
            ioc.Register(() => tcp, "_tcp");

            // Only concrete types were registered, yet IsRegistered for the interface is expected
            // to be true.
            Assert.True(ioc.IsRegistered<ICommunicator>());
            Assert.Same(tcp, ioc.GetInstance<SubCTCPClient>("_tcp"));
            // Repeated lookups of one key give the same instance.
            Assert.Same(ioc.GetInstance<SubCUDP>(), ioc.GetInstance<SubCUDP>());

            // The 7 fills Id, and the communicator is expected to be the keyless SubCUDP
            // registration, not the keyed TCP client.
            var watcher = ioc.CreateInstance<Watcher>(7);
            Assert.Same(ioc.GetInstance<SubCUDP>(), watcher.Communicator);
            Assert.Equal(7, watcher.Id);
            // An argument passed to CreateInstance takes the place of the registered communicator.
            Assert.Same(tcp, ((Watcher)ioc.CreateInstance(typeof(Watcher), 8, tcp)).Communicator);

            ioc.Unregister<SubCUDP>();
            Assert.False(ioc.IsRegistered<SubCUDP>());
            // After Unregister, the lookup throws CommonServiceLocator's ActivationException.
            Assert.Throws<ActivationException>(() => ioc.GetInstance<SubCUDP>());
        }
    }
}
