// Replacement for the Zeroconf package (mDNS/DNS-SD browsing), written for its callers in SymeBex.Zeroconf.
using System.Collections.Generic;

namespace Zeroconf
{
    internal class ZeroconfHost : IZeroconfHost
    {
        public ZeroconfHost(string displayName, string ipAddress, IReadOnlyDictionary<string, IService> services)
        {
            this.DisplayName = displayName;
            this.IPAddress = ipAddress;
            this.Services = services;
        }

        public string DisplayName { get; }

        public string IPAddress { get; }

        public IReadOnlyDictionary<string, IService> Services { get; }
    }
}
