using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace SymeBex.Helpers
{
    public static class Ethernet
    {
        /// <summary>
        /// The public server whose answer shows that the machine is online (Google's DNS).
        /// </summary>
        private static readonly IPAddress PublicServer = IPAddress.Parse("8.8.8.8");

        /// <summary>
        /// Whether the address answers a ping within the timeout, in milliseconds.
        /// </summary>
        public static async Task<bool> IsPresentAsync(IPAddress address, int timeout)
        {
            try
            {
                using (var ping = new Ping())
                {
                    // ConfigureAwait(false) lets IsOnline block on Result without waiting for a UI
                    // thread's context.
                    return (await ping.SendPingAsync(address, timeout).ConfigureAwait(false)).Status == IPStatus.Success;
                }
            }
            catch (PingException)
            {
                // Only PingException gives false; other exceptions, such as one for a null
                // address, still propagate.
                return false;
            }
        }

        /// <summary>
        /// Whether the public server answers one of as many pings as tries, a second each.
        /// </summary>
        public static bool IsOnline(int tries)
        {
            // This blocks for up to about a second per try. A zero or negative tries count returns
            // false without pinging.
            for (int i = 0; i < tries; i++)
            {
                if (IsPresentAsync(PublicServer, 1000).Result)
                    return true;
            }
            return false;
        }
    }
}
