/*
 * Tests DataFileCommunicator, which replays the rows of an opened CSV file through DataReceived as
 * a second counter advances. A second test checks which addresses and operations it refuses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SymeBex.Extras.Communicators;
using SymeBex.Extras.Interfaces;
using SymeBex.Extras.Models;
using SymeBex.Models;
using Xunit;

namespace RayfinControl.Tests
{
    public class CommunicatorDataFileTests
    {
        /// <summary>
        /// A hand-driven ISecondCounter: Tick stores the given seconds and then raises
        /// SecondsChanged with that value.
        /// </summary>
        private sealed class Counter : ISecondCounter
        {
            public double Seconds { get; private set; }

            public event EventHandler<double> SecondsChanged;

            public void Tick(double seconds) => SecondsChanged?.Invoke(this, Seconds = seconds);
        }

        [Fact]
        public async Task DataFileIsReplayedLineByLineAtItsTimestamps()
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "dive.csv");
            // Three data rows one second apart under a header line.
            File.WriteAllText(path, "Time,Depth,Temp\n2024-05-01T10:00:00,1.0,12\n2024-05-01T10:00:01,1.5,12\n2024-05-01T10:00:02,2.0,11\n");
            var reader = new DataFileReader();
            var counter = new Counter();
            var comms = new DataFileCommunicator(reader, counter);
            var rows = new List<string>();
            comms.DataReceived += (s, e) => rows.Add(e);

            // Opening the file through the reader is enough to make the communicator report that
            // it is sending, before any ConnectAsync.
            reader.Open(new[] { new FileInfo(path) });
            Assert.True(comms.IsSending);
            Assert.True(await comms.ConnectAsync());
            // Connecting a second time still reports success.
            Assert.True(await comms.ConnectAsync());

            counter.Tick(1);
            // At 1 s only the row stamped one second after the first is raised, with its time
            // column removed; the row at 0 s is not raised.
            Assert.Equal(new[] { "1.5,12" }, rows);
            counter.Tick(2);
            counter.Tick(3);
            // Tick(3) is past the last row, so it adds nothing after the row at 2 s.
            Assert.Equal(new[] { "1.5,12", "2.0,11" }, rows);
        }

        [Fact]
        public async Task DataFileCommunicatorNeedsAFileThatExistsAndSendsNothing()
        {
            // Built without a second counter.
            var comms = new DataFileCommunicator(new DataFileReader());

            // An Ethernet address and a file that does not exist are both refused.
            Assert.False(await comms.ConnectAsync(new EthernetAddress(System.Net.IPAddress.Loopback, 1)));
            Assert.False(await comms.ConnectAsync(new FileAddress(Path.Combine(Path.GetTempPath(), "missing.csv"))));
            Assert.False(comms.StartSending());
            await Assert.ThrowsAsync<NotSupportedException>(() => comms.SendAsync("Zoom"));
        }
    }
}
