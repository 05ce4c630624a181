// Replacement for the Zeroconf package (mDNS/DNS-SD browsing), written for its callers in SymeBex.Zeroconf.
namespace Zeroconf
{
    public interface IService
    {
    }
}
