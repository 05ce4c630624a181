/*
 * Checks that script names are read from camera log text, and that StringResponseManager, fed over
 * a real TCP connection to a local listener, exposes each reply and signals when a script
 * finishes.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using SoldeNia.Standard.Extensions;
using SymeBex.Communicators;
using SymeBex.Communicators.DataTypes;
using SymeBex.Models;
using Xunit;

namespace RayfinControl.Tests
{
    public class PanelsTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

        /// <summary>
        /// The name before ".SCRIPT" is returned, so the first case gives "Dive". The second case
        /// has no file name, so it gives false and null.
        /// </summary>
        [Theory]
        [InlineData("Fatrat:1: Executing Dive.SCRIPT line 3", true, "Dive")]
        [InlineData("Script execution finished.", false, null)]
        public void TryParseFilenameFindsTheFirstFileNamed(string text, bool found, string filename)
        {
            Assert.Equal(found, text.TryParseFilename(out string parsed));
            Assert.Equal(filename, parsed);
        }

        [Fact]
        public async Task ResponseManagerKeepsEachReplyAndTellsWhenAScriptFinished()
        {
            // Listen returns a started listener and the address to connect to.
            TcpListener listener = CommunicatorNetworkTests.Listen(out EthernetAddress address);
            var camera = new SubCTCPClient { Append = "\n" };
            Assert.True(await camera.ConnectAsync(address));
            using TcpClient peer = await listener.AcceptTcpClientAsync();
            var writer = new StreamWriter(peer.GetStream()) { AutoFlush = true };

            StringResponseManager manager = camera.ResponseManager;
            var reply = new TaskCompletionSource<string>();
            var finished = new TaskCompletionSource<bool>();
            manager.ResponseReceived += (s, e) => reply.TrySetResult(((StringResponseManager)s).ResponseLines);
            manager.ScriptFinished += (s, e) => finished.TrySetResult(true);

            // A script listing line raises ResponseReceived but does not complete ScriptFinished.
            await writer.WriteAsync("Dive.SCRIPT*****Lights.SCRIPT*****\n");
            Assert.Equal("Dive.SCRIPT*****Lights.SCRIPT*****", await reply.Task.WaitAsync(Wait));
            Assert.False(finished.Task.IsCompleted);

            // A "not running" line completes ScriptFinished, and ResponseLines then holds only
            // this latest line.
            await writer.WriteAsync("Script Dive is not running.\n");
            Assert.True(await finished.Task.WaitAsync(Wait));
            Assert.Equal("Script Dive is not running.", manager.ResponseLines);
            listener.Stop();
        }
    }
}
