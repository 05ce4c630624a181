/*
 * Discovers network services over DNS-SD through one NetServiceBrowser that serves two paths.
 * Search raises DeviceFound for each resolved service. GetDevices instead collects resolved TXT
 * records for a bounded time and returns them, and GetCamerasAsync maps those records to
 * CameraInfo. On Windows, StartServer must launch a local mDNSResponder process before either
 * search runs, or the search throws. StopServer and the finalizer end that process.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Newtonsoft.Json;
using SymeBex.Droid;
using SymeBex.Extensions;
using SymeBex.Interfaces;
using SymeBex.Models;
using ZeroconfService;

namespace SymeBex.Zeroconf
{
    public class Browser : IZeroConfDetector
    {
        /// <summary>
        /// Shared by both search paths. Its DidFindService event holds the constructor's handler
        /// for the object's whole life, plus one temporary handler during each GetDevices call.
        /// </summary>
        private readonly NetServiceBrowser nsBrowser = new NetServiceBrowser();
        public Browser()
        {
            nsBrowser.AllowApplicationForms = true;
            nsBrowser.AllowMultithreadedCallbacks = true;
            // Because this handler stays subscribed, DeviceFound also fires for services that
            // GetDevices finds.
            nsBrowser.DidFindService += NsBrowserDidFindService;
        }

        public async Task<IEnumerable<CameraInfo>> GetCamerasAsync()
        {
            // The JSON round trip binds TXT keys, including the added "IP", onto CameraInfo
            // members by name, as Json.NET matches them.
            IEnumerable<Dictionary<string, string>> devices = await GetDevices();
            string json = JsonConvert.SerializeObject(devices);
            IEnumerable<CameraInfo> cameras = JsonConvert.DeserializeObject<IEnumerable<CameraInfo>>(json);
            return new List<CameraInfo>(cameras);
        }

        /// <summary>
        /// Null means no responder process is running, which makes searches throw on Windows.
        /// </summary>
        private Process server;

        ~Browser()
        {
            StopServer();
            nsBrowser.Dispose();
        }

        public event EventHandler<Dictionary<string, string>> DeviceFound;

        public Task<IEnumerable<Dictionary<string, string>>> GetDevices()
        {
            return GetDevices("_SoldeNiaRayfin._tcp");
        }

        public async Task<IEnumerable<Dictionary<string, string>>> GetDevices(string type)
        {
            if (server == null && OperatingSystem.IsWindows())
            {
                throw new Exception("Start server before trying to find devices");
            }

            ConcurrentBag<Dictionary<string, string>> devices = new ConcurrentBag<Dictionary<string, string>>();
            bool isFinal = false;
            // pending counts services that have been found but not yet resolved. isFinal holds the
            // negation of the latest moreComing flag, and completion needs both pending at zero
            // and isFinal set.
            int pending = 0;

            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // A one-shot quiet timer that each found service restarts. If a resolve stalls, the
            // wait ends 3 s after the last discovery: with finds at 0.5 s and 1.2 s and one
            // service never resolving, the call returns at about 4.2 s.
            System.Timers.Timer timer = new System.Timers.Timer(3000) { AutoReset = false };
            timer.Elapsed += (sender, e) => tcs.TrySetResult(true);

            NetServiceBrowser.ServiceFound serviceFoundHandler = (browser, service, moreComing) =>
            {
                Interlocked.Increment(ref pending);
                // Volatile access is used because callbacks may arrive on other threads
                // (AllowMultithreadedCallbacks).
                Volatile.Write(ref isFinal, !moreComing);
                timer.Stop();
                timer.Start();
                service.DidResolveService += s =>
                {
                    s.StartMonitoring();
                    Dictionary<string, string> camera = ParseTXT(s.TXTRecordData);
                    if (s.Addresses.Count > 0)
                    {
                        string address = s.Addresses[0].ToString();
                        camera.Update("IP", address);
                    }
                    devices.Add(camera);
                    // Example: two services are found, the second with moreComing false, so
                    // pending is 2 and isFinal is true. The first resolve drops pending to 1; the
                    // second drops it to 0 and completes the wait early.
                    if (Interlocked.Decrement(ref pending) == 0 && Volatile.Read(ref isFinal))
                    {
                        tcs.TrySetResult(true);
                    }
                };

                service.ResolveWithTimeout(2);
            };

            nsBrowser.DidFindService += serviceFoundHandler;

            try
            {
                nsBrowser.SearchForService(type, "");
            }
            catch 
            {
                // Removes the temporary handler so it does not outlive a call whose search failed
                // to start.
                nsBrowser.DidFindService -= serviceFoundHandler;
                throw;
            }

            // The timer starts only after the search begins. A search that finds nothing therefore
            // returns an empty bag after 3 s.
            timer.Start();

            try
            {
                await tcs.Task;
            }
            catch (TaskCanceledException)
            {
                
            }

            // Removes the handler and clears foundServices so the next call does not see services
            // from this one.
            nsBrowser.foundServices.ForEach(s => s.StopMonitoring());
            nsBrowser.DidFindService -= serviceFoundHandler;
            nsBrowser.foundServices.Clear();
            timer.Dispose();

            return devices;
        }

        /// <summary>
        /// Values are decoded as UTF-8. If a key repeats, the last value wins.
        /// </summary>
        private static Dictionary<string, string> ParseTXT(byte[] data)
        {
            System.Collections.IDictionary entries = NetService.DictionaryFromTXTRecordData(data);
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (System.Collections.DictionaryEntry entry in entries)
            {
                string k = (string)entry.Key;
                byte[] v = (byte[])entry.Value;
                string val = Encoding.UTF8.GetString(v);
                if (result.ContainsKey(k))
                {
                    result[k] = val;
                }
                else
                {
                    result.Add(k, val);
                }
            }

            return result;
        }

        /// <summary>
        /// This is the event path, where each resolved service is reported immediately and nothing
        /// is collected.
        /// </summary>
        private void NsBrowserDidFindService(NetServiceBrowser browser, NetService service, bool moreComing)
        {
            service.StartMonitoring();
            service.DidResolveService += s => DeviceFound?.Invoke(this, ParseTXT(s.TXTRecordData));
            service.ResolveWithTimeout(2);
        }

        public void Search()
        {
            Search("_SoldeNiaRayfin._tcp");
        }

        public void Search(string type)
        {
            if (server == null && OperatingSystem.IsWindows())
            {
                throw new Exception("Start server before trying to find devices");
            }
            nsBrowser.SearchForService(type,"");
        }

        public void StartServer()
        {
            StartServer("mDNSResponder.exe");
        }

        public void StartServer(string mdnsResponderPath)
        {
            // Does nothing outside Windows, so the server field stays null there. That does not
            // block searches, because the guards check for Windows.
            if (!OperatingSystem.IsWindows()) return;
            ProcessStartInfo procStartInfo = new ProcessStartInfo(mdnsResponderPath);
            procStartInfo.CreateNoWindow = true;
            procStartInfo.UseShellExecute = false;
            // Launches the responder in server mode without a console window.
            procStartInfo.Arguments = "-server ";
            server = Process.Start(procStartInfo);
        }

        /// <summary>
        /// Safe to call repeatedly: after the first call the field is null and the method returns
        /// at once.
        /// </summary>
        public void StopServer()
        {
            if (server == null)
            {
                return;
            }

            if (!server.HasExited)
            {
                server?.Kill();
            }

            server.Dispose();
            server = null;
        }
    }
}
