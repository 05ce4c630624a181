using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SymeBex.Droid;
using SymeBex.Enums;
using Xunit;

namespace RayfinControl.Tests
{
    [Collection("adb")]
    public class DiscoveryTests
    {
        /// <summary>
        /// Must match the updater's printed prompt exactly, because Run types an answer only once
        /// this text appears.
        /// </summary>
        private const string Selection = "Please select the camera to update from the list above";

        private static string App()
        {
            string apk = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Rayfin.apk");
            CameraStandIn.MakeZip(apk, ("classes.dex", "dex"), ("lib/arm64-v8a/libcamera.so", "native"));
            return apk;
        }

        [Fact]
        public void ScanListsTheCameraAndTheOneChosenIsUpdated()
        {
            using (DiscoveryNetwork network = new DiscoveryNetwork())
            {
                string apk = App();

                // Answers are matched to prompts in order: "1" picks the first table row, then
                // Enter quits.
                var run = network.Run(new[] { "RayfinUpdater.dll", apk }, (Selection, "1\n"), ("Press any key to quit", "\n"));

                Assert.Contains("Done searching for cameras", run.Output);
                // Found over mDNS and over WS-Discovery; the subnet scan's find is the same address
                Assert.Matches(@"\|\s+1\s+\|\s+0042\s+\|\s+IvoryR7 HD\s+\|\s+R7-4\.1\.2\s+\|\s+10\.47\.0\.2\s+\|", run.Output);
                // The same address appears in two rows, so the manual-entry choice is numbered 3,
                // one past the row count.
                Assert.Matches(@"\|\s+2\s+\|\s+SoldeNiaIvoryR7\s+\|\s+IvoryR7 HD\s+\|\s+R7-4\.1\.2\s+\|\s+10\.47\.0\.2\s+\|", run.Output);
                Assert.Contains("[1-2, or 3 for manual IP entry]", run.Output);
                Assert.Contains("The update has been installed.", run.Output);
                Assert.Equal(File.ReadAllBytes(apk), File.ReadAllBytes(network.Camera.Path("/system/priv-app/Rayfin/SoldeNia.Rayfin.apk")));
                Assert.Equal(0, run.ExitCode);
            }
        }

        [Fact]
        public void ManualEntryUpdatesTheTypedAddress()
        {
            using (DiscoveryNetwork network = new DiscoveryNetwork())
            {
                string apk = App();

                var run = network.Run(new[] { "RayfinUpdater.dll", apk },
                    (Selection, "3\n"), ("Please enter the IP address of the camera to update", DiscoveryNetwork.CameraAddress + "\n"), ("Press any key to quit", "\n"));

                Assert.Contains("The update has been installed.", run.Output);
                Assert.Equal(File.ReadAllBytes(apk), File.ReadAllBytes(network.Camera.Path("/system/priv-app/Rayfin/SoldeNia.Rayfin.apk")));
                Assert.Equal(0, run.ExitCode);
            }
        }

        [Fact]
        public void SelectionOutOfRangeIsRefused()
        {
            using (DiscoveryNetwork network = new DiscoveryNetwork())
            {
                // "4" is outside 1-3, so the updater installs nothing and exits with 1.
                var run = network.Run(new[] { "RayfinUpdater.dll", App() }, (Selection, "4\n"), ("Press any key to quit", "\n"));

                Assert.Contains("Invalid selection. Expected 1-3", run.Output);
                Assert.False(File.Exists(network.Camera.Path("/system/priv-app/Rayfin/SoldeNia.Rayfin.apk")));
                Assert.Equal(1, run.ExitCode);
            }
        }

        /// <summary>
        /// Runs once for each browser name handed to the probe.
        /// </summary>
        [Theory]
        [InlineData("OnoBrowser")]
        [InlineData("Browser")]
        public void BrowserReturnsTheCamerasInfo(string browser)
        {
            using (DiscoveryNetwork network = new DiscoveryNetwork())
            {
                // Input redirected, as in the desktop program: OnoBrowser reads no keys
                string output = network.Exec("DiscoveryProbe.dll", browser);

                // Without the Singleline option, "." stops at a newline, so the greedy match takes
                // from the first "[" to the last "]" on one line and skips the other text the
                // probe prints. Assert.Single requires exactly one camera.
                CameraInfo camera = Assert.Single(JsonConvert.DeserializeObject<List<CameraInfo>>(Regex.Match(output, @"\[.*\]").Value));
                Assert.Equal("Rayfin_0042", camera.Name);
                Assert.Equal(CameraType.IvoryR7, camera.CameraType);
                Assert.Equal("R7-4.1.2", camera.RomVersion);
                // OnoBrowser gives the control port's address, Browser the address the service resolved to
                Assert.Equal(DiscoveryNetwork.CameraAddress + ":8888", (camera.TCPAddress ?? camera.IP).ToString());
            }
        }

        [Fact]
        public async Task BrowserWithNoCameraReturnsAnEmptyList()
        {
            using (DiscoveryNetwork network = new DiscoveryNetwork())
            {
                network.Camera.Dispose();

                // Bounded: a browse that never ends fails with a TimeoutException
                string output = await Task.Run(() => network.Exec("DiscoveryProbe.dll", "Browser")).WaitAsync(TimeSpan.FromSeconds(30));

                // With no camera, the probe prints only an empty JSON array.
                Assert.Equal("[]", output.Trim());
            }
        }

        [Fact]
        public async Task SearchReportsTheFoundCamera()
        {
            using (DiscoveryNetwork network = new DiscoveryNetwork())
            {
                // Search prints a single JSON object rather than an array.
                string output = await Task.Run(() => network.Exec("DiscoveryProbe.dll", "Search")).WaitAsync(TimeSpan.FromSeconds(30));

                CameraInfo camera = JsonConvert.DeserializeObject<CameraInfo>(output);
                Assert.Equal("Rayfin_0042", camera.Name);
                Assert.Equal("R7-4.1.2", camera.RomVersion);
            }
        }
    }
}
