/*
 * Connects a TCP client to a local listener and sends camera lines through it. PropertySetter sets
 * the matching properties on its registered objects, using Dispatcher.Invoke for each one, so the
 * Invoke count equals the number of properties set.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using SymeBex.Attributes;
using SymeBex.Communicators;
using SymeBex.Helpers;
using SymeBex.Interfaces;
using SymeBex.Models;
using Xunit;

namespace RayfinControl.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Divides the parsed number by 2, so "Gain 5" becomes 2.5.
        /// </summary>
        private sealed class Halves : IConvert
        {
            public bool TryConvert(string value, out object result)
            {
                result = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture) / 2;
                return true;
            }
        }

        public sealed class Panel
        {
            public double Zoom { get; set; }
            public int ZoomSpeed { get; set; }
            public bool IsOn { get; set; }
            public string Mode { get; set; } = "";
            [Converter(typeof(Halves))]
            public double Gain { get; set; }
        }

        [Fact]
        public async Task PropertySetterSetsTheNamedPropertiesFromTheCamerasLinesThroughTheDispatcher()
        {
            TcpListener listener = CommunicatorNetworkTests.Listen(out EthernetAddress address);
            var camera = new SubCTCPClient();
            var dispatcher = new Dispatcher();
            var panel = new Panel();
            var port4 = new Panel();
            var setter = new PropertySetter(camera, dispatcher) { UseBoundary = true, MatchBeginning = true };
            setter.ReactiveObjects.Add(panel);
            setter.ReactiveObjects.Add(port4);
            // A null entry among the objects must be skipped without failing.
            setter.ReactiveObjects.Add(null);
            // port4's property names gain the "Port 4" suffix, so "IsOnPort 4 1" sets only
            // port4.IsOn.
            setter.AppendPropertyName.Add(port4, "Port 4");

            Assert.True(await camera.ConnectAsync(address));
            using TcpClient peer = await listener.AcceptTcpClientAsync();
            var writer = new StreamWriter(peer.GetStream()) { AutoFlush = true, NewLine = "\n" };
            // "=" is accepted as a separator. "Status Mode Fast" does not begin with a property
            // name, so it is ignored. "Zoom high" cannot convert, so Zoom keeps 2.5. "End" matches
            // nothing.
            foreach (string line in new[] { "ZoomSpeed 3", "Zoom=2.5", "IsOnPort 4 1", "Status Mode Fast", "Mode Slow", "Zoom high", "Gain 5", "End" })
                await writer.WriteLineAsync(line);
            // Gain is the last line that sets anything, so the test polls for up to 50 × 100 ms,
            // about 5 s, until it changes.
            for (int i = 0; i < 50 && panel.Gain == 0; i++)
                await Task.Delay(100);

            Assert.Equal(2.5, panel.Zoom);
            Assert.Equal(3, panel.ZoomSpeed);
            Assert.True(port4.IsOn);
            Assert.False(panel.IsOn);
            Assert.Equal("Slow", panel.Mode);
            Assert.Equal(2.5, panel.Gain);
            // "Zoom" lacks the suffix, so port4 is never matched by it.
            Assert.Equal(0, port4.Zoom);
            // Five properties were set: ZoomSpeed, Zoom, port4.IsOn, Mode and Gain. The failed
            // "Zoom high" conversion made no Invoke call.
            Assert.Equal(5, dispatcher.Calls);
            await camera.DisconnectAsync();
        }
    }
}
