/*
 * Covers device command tables, the settings document, and NMEA filtering. RetrieveCommand yields
 * pairs of command text and wait in milliseconds, resolving sequences, default waits and
 * per-device alternatives from the XML. SubCXDoc saves settings that a second instance reads back
 * from disk. FilteredCommunicator passes only lines whose header matches, rewriting their fields
 * as named pairs.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using SymeBex.Communicators;
using SymeBex.DiveLog;
using SymeBex.Extras.Communicators;
using SymeBex.Extras.Underwater;
using SymeBex.Extras.Underwater.Cameras;
using SymeBex.Extras.ViewModels;
using SymeBex.Models;
using SymeBex.Settings;
using Xunit;

namespace RayfinControl.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void DeviceFromTheFactoryAnswersFromItsShippedCommandTable()
        {
            // An argument such as "1" is appended to the command text, giving "Temp?1".
            SoldeNiaDevice device = DeviceFactory.GetDevice("1Cam Mk6");

            Assert.Equal(Tuple.Create("Temp?1", 100), device.RetrieveCommand("Temperature", "1").Single());
            Assert.Equal(Tuple.Create("Focus not implemented.", 100), device.RetrieveCommand("Focus").Single());
            Assert.Equal(Tuple.Create("Temp?", 100), DeviceFactory.GetDevice("Skate").RetrieveCommand("Temperature").Single());
        }

        [Fact]
        public void DeviceCommandsResolveWaitsSequencesAndTheDevicesAlternative()
        {
            // DefaultWait 50 applies wherever no wait is given. In a seq, a plain name refers to
            // another entry, and "(command)" marks literal text with an optional ":wait". altCmd
            // picks by the device name in brackets.
            string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "commands.xml");
            File.WriteAllText(file, "<Commands><DefaultWait>50</DefaultWait><Group>" +
                "<Stop cmd=\"S\" wait=\"10\" />" +
                "<Start seq=\"Stop,(command)G:20,(command)H\" />" +
                "<Zoom cmd=\"Z\" altCmd=\"[1CamMk6]ZM:5,[Sculpin]ZS\" />" +
                "</Group></Commands>");

            Gen2 mk6 = new Gen2(new SubCXDoc(file, false), "1CamMk6");

            // Stop resolves to S with its own wait of 10, G carries 20, and H falls back to the
            // default 50.
            Assert.Equal(new[] { Tuple.Create("S", 10), Tuple.Create("G", 20), Tuple.Create("H", 50) }, mk6.RetrieveCommand("Start"));
            // The argument goes only to the named step S, not to the literal steps.
            Assert.Equal(new[] { Tuple.Create("S1", 10), Tuple.Create("G", 20), Tuple.Create("H", 50) }, mk6.RetrieveCommand("Start", "1"));
            Assert.Equal(Tuple.Create("ZM", 5), mk6.RetrieveCommand("Zoom").Single());
            // Chimaera has no alternative, so cmd Z is used with the default wait.
            mk6.DeviceName = "Chimaera";
            Assert.Equal(Tuple.Create("Z", 50), mk6.RetrieveCommand("Zoom").Single());
            Assert.Equal(new[] { Tuple.Create("S2", 10), Tuple.Create("G", 20), Tuple.Create("H", 50) }, mk6.RetrieveCommand("Start", "2"));
        }

        [Fact]
        public void SettingsSavedByOneDocumentAreReadBackByAnother()
        {
            // The Settings subfolder does not exist yet, and saving still succeeds, since a second
            // document reads the file back.
            string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Settings", "Rayfin.xml");
            SubCXDoc saved = new SubCXDoc(file);
            saved.Update(@"COM3\BaudRate", 115200);
            saved.Update(@"Port 4\Enabled", true);
            // The attribute dictionary is stored with the entry and read back through Attributes.
            saved.Update(@"DataInputs\Input0", "{}", new System.Collections.Generic.Dictionary<string, string> { { "Desc", "0: COM3" } });
            saved.Update(@"DataInputs\Input1", "{ }");
            // After the removal, LoadAll finds only Input0, so Single succeeds.
            saved.Remove(@"DataInputs\Input1");

            // A separate instance, so every value below comes from the file on disk.
            SubCXDoc read = new SubCXDoc(file);
            int baudRate = 0;
            bool enabled = false;
            string missing = "kept";

            Assert.True(read.TryLoad(@"COM3\BaudRate", ref baudRate));
            Assert.Equal(115200, baudRate);
            Assert.True(read.TryLoad(@"Port 4\Enabled", ref enabled) && enabled);
            // A failed TryLoad leaves the ref value unchanged.
            Assert.False(read.TryLoad(@"COM4\BaudRate", ref missing));
            Assert.Equal("kept", missing);
            Assert.Equal("0: COM3", read.LoadAll("DataInputs").Single().Attributes["Desc"]);
            // With the flag set, the bare key "BaudRate" still finds the value stored under COM3.
            Assert.Equal(115200, read.Load<int>("BaudRate", true));
        }

        [Fact]
        public async Task FilteredCommunicatorPassesOnlyMatchedLinesWithTheirNmeaFieldsNamed()
        {
            TcpListener listener = CommunicatorNetworkTests.Listen(out EthernetAddress address);
            SubCTCPClient gps = new SubCTCPClient();
            // Names the comma-separated fields that follow the header, in order.
            NmeaDefinition gga = new NmeaDefinition("$GPGGA", new[] { "time", "lat" });
            FilteredCommunicator input = new FilteredCommunicator(gps, new Matcher { HeaderToMatch = "$GPGGA" }, new[] { gga }, 0);
            BlockingCollection<string> passed = new BlockingCollection<string>();
            input.Notify += (_, e) => passed.Add(e.Message);

            Assert.True(await gps.ConnectAsync(address));
            using TcpClient peer = await listener.AcceptTcpClientAsync();
            using StreamWriter writer = new StreamWriter(peer.GetStream()) { AutoFlush = true };
            // The GPRMC line is dropped, and the GPGGA fields are passed as "time=1,lat=2".
            await writer.WriteAsync("$GPRMC,3,4\n$GPGGA,1,2\n");

            Assert.True(passed.TryTake(out string data, 5000));
            Assert.Equal("time=1,lat=2", data);
            // Waiting 500 ms more shows that nothing else was passed.
            Assert.False(passed.TryTake(out _, 500));
            // The header is the text before the first comma.
            Assert.Equal("$GPGGA", new DataEntry { Data = "$GPGGA,1,2" }.GetHeader());
            await gps.DisconnectAsync();
            listener.Stop();
        }
    }
}
