/*
 * Drives the serial communicators over a pseudo-terminal pair. The communicator under test opens
 * one end and a plain SerialPort opens the other, so every write on one side is read back at the
 * far end. The first test takes a single connection through sending, line splitting, a SendSync
 * request and reply, raw mode and disconnect, in that order, because each step relies on the state
 * the earlier steps left behind. The Teensy test checks how each send is prefixed, split on
 * newlines and framed in 64-character chunks.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Threading.Tasks;
using SymeBex.Communicators;
using SymeBex.Communicators.DataTypes;
using SymeBex.Extras.Communicators;
using SymeBex.Models;
using Xunit;

namespace RayfinControl.Tests
{
    public class CommunicatorSerialTests
    {
        /// <summary>
        /// The far end reads up to "\r", which is the terminator the communicator appends. The 5 s
        /// ReadTimeout makes a missing write fail the test instead of hanging it.
        /// </summary>
        private static SerialPort FarEnd(string path)
        {
            var port = new SerialPort(path, 115200) { ReadTimeout = 5000, NewLine = "\r" };
            port.Open();
            return port;
        }

        /// <summary>
        /// Returns null when no line arrives within 5 s, so the Assert.Equal that follows fails
        /// instead of blocking.
        /// </summary>
        internal static string Take(BlockingCollection<string> lines)
            => lines.TryTake(out string line, 5000) ? line : null;

        [Fact]
        public async Task SerialSendsLinesRaisesTheLinesReceivedAndAnswersSendSync()
        {
            using var pty = new PtyPair();
            using SerialPort far = FarEnd(pty.B);
            var serial = new SoldeNiaObservableSerial { Address = new SerialAddress(pty.A, 115200), Append = "\r" };
            var lines = new BlockingCollection<string>();
            serial.DataReceived += (s, e) => lines.Add(e);

            Assert.True(await serial.ConnectAsync());
            Assert.True(serial.IsConnected);
            await serial.SendAsync("Hello");
            Assert.Equal("Hello", far.ReadLine());

            // "two" is split across two writes, and the line endings mix "\r\n" with "\n". Getting
            // exactly "one" and "two" back shows that partial input is buffered and that either
            // ending closes one line.
            far.Write("one\r\ntw");
            far.Write("o\n");
            Assert.Equal(new[] { "one", "two" }, new[] { Take(lines), Take(lines) });

            // The reply is awaited only after the far end writes. "Focus 3" does not start with
            // "Zoom", so SendSync resolves with "Zoom 2". Both lines still reach DataReceived, as
            // the later Take calls show.
            Task<string> reply = serial.SendSync(new CommunicationData("?Zoom", "Zoom"));
            Assert.Equal("?Zoom", far.ReadLine());
            far.Write("Focus 3\nZoom 2\n");
            Assert.Equal("Zoom 2", await reply);

            // With WaitForNewLine off, "raw" is raised even though it has no terminator.
            serial.WaitForNewLine = false;
            far.Write("raw");
            Assert.Equal(new[] { "Focus 3", "Zoom 2", "raw" }, new[] { Take(lines), Take(lines), Take(lines) });

            await serial.DisconnectAsync();
            Assert.False(serial.IsConnected);
            // Once disconnected, SendSync resolves with an empty string and does not throw.
            Assert.Equal(string.Empty, await serial.SendSync("?Zoom"));
        }

        [Fact]
        public void SerialKeepsABaudRateChosenBeforeItsPort()
        {
            var serial = new SoldeNiaObservableSerial { BaudRate = 115200 };
            Assert.Equal(115200, serial.BaudRate);
        }

        [Fact]
        public async Task TeensySerialPingsEachSendAndFramesTheChunksOfLongLines()
        {
            using var pty = new PtyPair();
            using SerialPort far = FarEnd(pty.B);
            var teensy = new SoldeNiaTeensySerial(new SerialAppender())
            {
                Prepend = "ping",
                Append = "\r",
                Output = s => s.EndsWith("\r") ? s : s + "\r",
                Address = new SerialAddress(pty.A, 115200)
            };
            Assert.True(await teensy.ConnectAsync());

            await teensy.SendAsync("Zoom 2\nFocus 3");
            Assert.Equal("pingZoom 2", far.ReadLine());
            Assert.Equal("pingFocus 3", far.ReadLine());

            // 100 characters in total, so the line needs two 64-character chunks: 64 x's, then 36
            // y's.
            string longLine = new string('x', 64) + new string('y', 36);
            await teensy.SendAsync(longLine);
            Assert.Equal("ping\u0001\u0002" + new string('x', 64) + "\u0003", far.ReadLine());
            Assert.Equal("ping\u0002" + new string('y', 36) + "\u0003\u0004", far.ReadLine());

            // With a leading ">", the line is only split at 64 characters, with no framing: ">"
            // plus 63 x's, then the remaining x plus 36 y's.
            await teensy.SendAsync(">" + longLine);
            Assert.Equal("ping>" + new string('x', 63), far.ReadLine());
            Assert.Equal("pingx" + new string('y', 36), far.ReadLine());
        }
    }
}
