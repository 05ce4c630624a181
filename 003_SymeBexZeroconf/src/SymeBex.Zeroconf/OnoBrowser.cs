/*
 * Finds cameras with the Zeroconf library. It browses every advertised domain, resolves them, and
 * keeps hosts whose display name contains a fixed text. The browse runs on a background task while
 * the caller polls every 100 ms. When console input is interactive, pressing Escape abandons the
 * wait and returns a single placeholder named "Skipped". Each kept host's first service text is
 * parsed into key/value pairs, mapped to CameraInfo through JSON, and given the host IP at port
 * 8888. The camera is kept only if IsRayfin matches its MAC, found through ping and the ARP table,
 * against a fixed prefix.
 */
using SymeBex.Droid;
using SymeBex.Extensions;
using SymeBex.Interfaces;
using SymeBex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Zeroconf;
using System.Text.RegularExpressions;

namespace SymeBex.Zeroconf
{
    public class OnoBrowser : IZeroConfDetector
    {
        /// <summary>
        /// Maps IP strings to dash-separated MAC strings and is re-read after every successful
        /// ping.
        /// </summary>
        private Dictionary<string, string> MacAddressTable = new Dictionary<string, string>();
        public async Task<IEnumerable<CameraInfo>> GetCamerasAsync()
        {

            bool browseStarted = false;
            bool finished = false;
            bool cancelled = false;
            // KeyAvailable throws when input is redirected, so key polling is disabled in that
            // case.
            bool keys = !Console.IsInputRedirected;
            
            List<CameraInfo> newCameras = new List<CameraInfo>();
            IEnumerable<IZeroconfHost> cameras = Enumerable.Empty<IZeroconfHost>();
            Task browse = Task.CompletedTask;
            // The inner loop polls until the browse finishes or a key arrives. A key other than
            // Escape is consumed and polling resumes.
            do
            {
                while (!finished && !(keys && Console.KeyAvailable))
                {
                    if (!browseStarted)
                    {
                        // The flag keeps the browse from starting more than once, since the outer
                        // loop can re-enter the inner one.
                        browseStarted = true;
                        browse = Task.Run(async () =>
                        {
                            try
                            {
                                IReadOnlyList<IZeroconfHost> results = await ZeroconfResolver.ResolveAsync(
                                    (await ZeroconfResolver.BrowseDomainsAsync()).Select(g => g.Key));

                                cameras = results.Where(s => s.DisplayName.Contains("SoldeNia"));
                            }
                            finally
                            {
                                // The flag is set in finally so the wait ends even on failure; the
                                // exception then surfaces at await browse.
                                finished = true;
                            }
                        });

                    }
                    await Task.Delay(100);
                }

                if (keys && Console.KeyAvailable)
                {
                    if (Console.ReadKey(true).Key == ConsoleKey.Escape)
                    {
                        cancelled = true;
                    }
                }
            }
            while (!finished && !cancelled);

            if (cancelled)
            {
                return new List<CameraInfo>()
                {
                  new CameraInfo(){Name="Skipped"}
                };
            }

            if (!finished)
            {
                return new List<CameraInfo>();
            }

            // A browse that failed throws here, instead of reading as no camera found
            await browse;

            foreach (var camera in cameras)
            {
                string value = camera.Services.First().ToString();

                // Each match is a "word = rest" pair ending at a line break. For example, a line
                // "Name = Cam1" yields key Name and value "Cam1".
                MatchCollection matches = Regex.Matches(value, @"(\w+) = (.+)");
                Dictionary<string, string> result = new Dictionary<string, string>();
                foreach (Match item in matches)
                {
                    result.Update(item.Groups[1].Value,
                        item.Groups[2].Value.Trim());
                }

                // A host that fails any step, whether JSON, IP parsing or ping, is left out and
                // the rest continue.
                try
                {
                    var json = JsonConvert.SerializeObject(result);
                    CameraInfo newCamera = JsonConvert.DeserializeObject<CameraInfo>(json);
                    newCamera.TCPAddress = new EthernetAddress(IPAddress.Parse(camera.IPAddress), 8888);
                    if (await IsRayfin(newCamera.TCPAddress.Address.ToString()))
                    {
                        newCameras.Add(newCamera);
                    }

                }
                catch (Exception)
                {

                }

            }

            return newCameras;
        }

        public async Task<bool> IsRayfin(string ip)
        {
            // Fills the table on first use only; the lookup below re-reads it anyway after a
            // successful ping.
            if (!MacAddressTable.Any())
            {
                MacAddressTable = GetAllMacAddressesAndIpPairs();
            }
            Ping ping = new Ping();
            // Uses a 100 ms timeout. A reply means the host now has an ARP cache entry, which is
            // why the table is refreshed next.
            var pingReply = await ping.SendPingAsync(ip, 100);
            if (pingReply.Status == IPStatus.Success)
            {
                MacAddressTable = GetAllMacAddressesAndIpPairs();
                string mac = GetMacByIp(ip);
                // The prefix match ignores case and relies on the dash form produced by the ARP
                // parser.
                if (mac!=null && mac.StartsWith("58-FC-DB", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private Dictionary<string, string> GetAllMacAddressesAndIpPairs()
        {
            var ret = new Dictionary<string, string>();
            using var pProcess = new System.Diagnostics.Process
            {
                StartInfo =
                    {
                        FileName = "arp",
                        Arguments = "-a ",
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        CreateNoWindow = true,
                    }
            };

            pProcess.Start();
            // All output is read before WaitForExit so a full output pipe cannot stall the child
            // process.
            string cmdOutput = pProcess.StandardOutput.ReadToEnd();
            pProcess.WaitForExit();
            string pattern = @"(?<ip>([0-9]{1,3}\.?){4})\)?\s*(at\s+)?(?<mac>([a-f0-9]{2}[-:]?){6})";

            foreach (Match m in Regex.Matches(cmdOutput, pattern, RegexOptions.IgnoreCase))
            {
                ret[m.Groups["ip"].Value] = m.Groups["mac"].Value.Replace(':', '-');
            }

            return ret;
        }

        /// <summary>
        /// Returns null when the IP has no ARP entry.
        /// </summary>
        private string GetMacByIp(string ip)
        {
            if (MacAddressTable.ContainsKey(ip))
            {
                return MacAddressTable[ip];
            }

            return null;
        }
    }
}
