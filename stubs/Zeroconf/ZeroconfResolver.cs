// Replacement for the Zeroconf package (mDNS/DNS-SD browsing), written for its callers in SymeBex.Zeroconf.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Makaretu.Dns;

namespace Zeroconf
{
    public static class ZeroconfResolver
    {
        /// <summary>
        /// The scan time is fixed here and each interface is queried once, whereas the package's
        /// BrowseDomainsAsync and ResolveAsync take the scan time, a retry count and a cancellation
        /// token as arguments.
        /// </summary>
        private static readonly TimeSpan ScanTime = TimeSpan.FromSeconds(2);

        public static async Task<ILookup<string, string>> BrowseDomainsAsync()
        {
            DomainName services = new DomainName("_services._dns-sd._udp.local");
            List<Tuple<ResourceRecord, IPAddress>> records = await ScanAsync(new[] { services });
            return records
                .Where(r => r.Item1 is PTRRecord && r.Item1.Name == services)
                .Select(r => Tuple.Create(((PTRRecord)r.Item1).DomainName.ToString(), r.Item2.ToString()))
                .Distinct()
                .ToLookup(r => r.Item1, r => r.Item2);
        }

        public static async Task<IReadOnlyList<IZeroconfHost>> ResolveAsync(IEnumerable<string> protocols)
        {
            List<DomainName> names = protocols.Select(p => new DomainName(p)).ToList();
            List<Tuple<ResourceRecord, IPAddress>> records = await ScanAsync(names);
            List<ResourceRecord> all = records.Select(r => r.Item1).ToList();
            var services = records
                .Where(r => r.Item1 is PTRRecord && names.Contains(r.Item1.Name))
                .GroupBy(r => ((PTRRecord)r.Item1).DomainName)
                .Select(g =>
                {
                    string type = g.First().Item1.Name.ToString();
                    SRVRecord srv = all.OfType<SRVRecord>().LastOrDefault(r => r.Name == g.Key);
                    TXTRecord txt = all.OfType<TXTRecord>().LastOrDefault(r => r.Name == g.Key);
                    ARecord address = srv == null ? null : all.OfType<ARecord>().LastOrDefault(r => r.Name == srv.Target);
                    IService service = new Service(type, srv == null ? 0 : srv.Port, txt == null ? new List<string>() : txt.Strings);
                    return new { DisplayName = g.Key.Labels[0], IPAddress = (address == null ? g.First().Item2 : address.Address).ToString(), Type = type, Service = service };
                });
            return services
                .GroupBy(s => new { s.DisplayName, s.IPAddress })
                .Select(g => (IZeroconfHost)new ZeroconfHost(g.Key.DisplayName, g.Key.IPAddress, g.ToDictionary(s => s.Type, s => s.Service)))
                .ToList();
        }

        private static async Task<List<Tuple<ResourceRecord, IPAddress>>> ScanAsync(IEnumerable<DomainName> names)
        {
            Message query = new Message();
            query.Questions.AddRange(names.Select(n => new Question { Name = n, Type = DnsType.PTR }));
            List<Tuple<ResourceRecord, IPAddress>> records = new List<Tuple<ResourceRecord, IPAddress>>();
            using (MulticastService mdns = new MulticastService())
            {
                mdns.NetworkInterfaceDiscovered += (s, e) => mdns.SendQuery(query);
                mdns.AnswerReceived += (s, e) =>
                {
                    lock (records)
                    {
                        records.AddRange(e.Message.Answers.Concat(e.Message.AdditionalRecords).Select(r => Tuple.Create(r, e.RemoteEndPoint.Address)));
                    }
                };
                mdns.Start();
                await Task.Delay(ScanTime);
            }

            lock (records)
            {
                return records.ToList();
            }
        }
    }
}
