// Replacement for the Zeroconf package (mDNS/DNS-SD browsing), written for its callers in SymeBex.Zeroconf.
using System.Collections.Generic;

namespace Zeroconf
{
    public interface IZeroconfHost
    {
        string DisplayName { get; }

        string IPAddress { get; }

        IReadOnlyDictionary<string, IService> Services { get; }
    }
}
