using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SymeBex.Interfaces;
using SymeBex.Zeroconf;

namespace RayfinControl.DiscoveryProbe
{
    /// <summary>
    /// Runs one of SymeBex.Zeroconf's browsers (OnoBrowser, or Browser with its server started) and prints the cameras it returns as JSON.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            IZeroConfDetector detector = new OnoBrowser();
            if (args[0] == "Browser")
            {
                Browser browser = new Browser();
                browser.StartServer();
                detector = browser;
            }

            Console.WriteLine(JsonConvert.SerializeObject(await detector.GetCamerasAsync()));
        }
    }
}
