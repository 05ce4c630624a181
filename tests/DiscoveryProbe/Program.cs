using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SymeBex.Interfaces;
using SymeBex.Zeroconf;

namespace RayfinControl.DiscoveryProbe
{
    /// <summary>
    /// Runs one of SymeBex.Zeroconf's browsers (OnoBrowser, or Browser with its server started) and prints the cameras it returns as JSON; Search prints the first device that Browser's search reports.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // Search prints the first device only: TrySetResult ignores later reports, and if
            // DeviceFound never fires the await never returns.
            if (args[0] == "Search")
            {
                TaskCompletionSource<Dictionary<string, string>> found = new TaskCompletionSource<Dictionary<string, string>>();
                Browser searcher = new Browser();
                searcher.DeviceFound += (sender, device) => found.TrySetResult(device);
                searcher.Search();
                Console.WriteLine(JsonConvert.SerializeObject(await found.Task));
                return;
            }

            // Any first argument other than Search or Browser runs OnoBrowser.
            IZeroConfDetector detector = new OnoBrowser();
            if (args[0] == "Browser")
            {
                Browser browser = new Browser();
                // Browser's server is started before GetCamerasAsync is awaited on it; OnoBrowser
                // is used without such a step.
                browser.StartServer();
                detector = browser;
            }

            Console.WriteLine(JsonConvert.SerializeObject(await detector.GetCamerasAsync()));
        }
    }
}
