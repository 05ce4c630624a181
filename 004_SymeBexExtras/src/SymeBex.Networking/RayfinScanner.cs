/*
 * Probes each IPv4 host address on the subnets of the machine's interfaces that are not down,
 * looking for a TCP listener on port 8888. It returns those that accept within a second. Unicast
 * IPv4 addresses are expanded by Subnet, duplicates are dropped, and all probes run concurrently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace SymeBex.Networking
{
    /// <summary>
    /// Finds Rayfin cameras by their open control port on the subnets of this machine's network interfaces.
    /// </summary>
    public static class RayfinScanner
    {
        private const int ControlPort = 8888;

        private const int ConnectTimeout = 1000;

        public static async Task<IEnumerable<IPAddress>> GetRayfins()
        {
            IEnumerable<IPAddress> candidates = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus != OperationalStatus.Down)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .SelectMany(a => Subnet(a.Address, a.PrefixLength))
                .Distinct();

            // A failed probe maps to null and is filtered out; the order follows the candidates.
            IPAddress[] open = await Task.WhenAll(candidates.Select(async ip => await IsListening(ip) ? ip : null));
            return open.Where(ip => ip != null).ToList();
        }

        private static IEnumerable<IPAddress> Subnet(IPAddress address, int prefixLength)
        {
            // Scan at most the /24 around the address
            int hostBits = 32 - Math.Max(prefixLength, 24);
            uint mask = uint.MaxValue << hostBits;
            byte[] bytes = address.GetAddressBytes();
            // The address bytes are in network order, so the first byte becomes the top eight
            // bits.
            uint network = (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]) & mask;

            for (uint host = 1; host < (1u << hostBits) - 1; host++)
            {
                uint ip = network | host;
                yield return new IPAddress(new[] { (byte)(ip >> 24), (byte)(ip >> 16), (byte)(ip >> 8), (byte)ip });
            }
        }

        private static async Task<bool> IsListening(IPAddress ip)
        {
            using (TcpClient client = new TcpClient())
            {
                try
                {
                    // A timeout or a refused connection both throw and count as not listening.
                    await client.ConnectAsync(ip, ControlPort).WaitAsync(TimeSpan.FromMilliseconds(ConnectTimeout));
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
