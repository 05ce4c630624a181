// Replacement for the ZeroconfService package (Bonjour browsing and resolving), written for its callers in SymeBex.Zeroconf.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Makaretu.Dns;

namespace ZeroconfService
{
    public class NetService
    {
        private readonly NetServiceBrowser browser;
        private DateTime resolveUntil;
        private bool monitoring;
        private bool addressQueried;

        internal NetService(NetServiceBrowser browser, DomainName name)
        {
            this.browser = browser;
            this.Name = name;
        }

        public delegate void ServiceResolved(NetService service);

        public event ServiceResolved DidResolveService;

        public byte[] TXTRecordData { get; private set; }

        public IList Addresses { get; private set; } = new ArrayList();

        internal DomainName Name { get; }

        public static IDictionary DictionaryFromTXTRecordData(byte[] txtRecord)
        {
            Hashtable dictionary = new Hashtable();
            for (int i = 0; i < txtRecord.Length; i += txtRecord[i] + 1)
            {
                int end = i + 1 + txtRecord[i];
                int equals = Array.IndexOf(txtRecord, (byte)'=', i + 1, end - i - 1);
                string key = Encoding.UTF8.GetString(txtRecord, i + 1, (equals < 0 ? end : equals) - i - 1);
                if (key != "" && !dictionary.ContainsKey(key))
                {
                    dictionary.Add(key, equals < 0 ? null : txtRecord[(equals + 1)..end]);
                }
            }

            return dictionary;
        }

        public void ResolveWithTimeout(int seconds)
        {
            this.resolveUntil = DateTime.UtcNow.AddSeconds(seconds);
            this.addressQueried = false;
            this.browser.Query(new[] { this.Name }, DnsType.SRV, DnsType.TXT);
            this.browser.Refresh();
        }

        public void StartMonitoring()
        {
            this.monitoring = true;
            this.browser.Query(new[] { this.Name }, DnsType.TXT);
        }

        public void StopMonitoring()
        {
            this.monitoring = false;
        }

        internal void Update(List<ResourceRecord> records)
        {
            TXTRecord txt = records.OfType<TXTRecord>().LastOrDefault(r => r.Name == this.Name);
            if (this.monitoring && txt != null)
            {
                this.TXTRecordData = ToRecordData(txt);
            }

            SRVRecord srv = records.OfType<SRVRecord>().LastOrDefault(r => r.Name == this.Name);
            if (DateTime.UtcNow > this.resolveUntil || srv == null || txt == null)
            {
                return;
            }

            List<IPAddress> addresses = records.OfType<ARecord>().Cast<AddressRecord>()
                .Concat(records.OfType<AAAARecord>())
                .Where(r => r.Name == srv.Target)
                .Select(r => r.Address)
                .Distinct()
                .ToList();
            if (addresses.Count == 0)
            {
                if (!this.addressQueried)
                {
                    this.addressQueried = true;
                    this.browser.Query(new[] { srv.Target }, DnsType.A, DnsType.AAAA);
                }

                return;
            }

            this.resolveUntil = DateTime.MinValue;
            this.TXTRecordData = ToRecordData(txt);
            this.Addresses = new ArrayList(addresses.Select(a => new IPEndPoint(a, srv.Port)).ToList());
            this.DidResolveService?.Invoke(this);
        }

        private static byte[] ToRecordData(TXTRecord txt)
        {
            List<byte> data = new List<byte>();
            foreach (string text in txt.Strings)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                data.Add((byte)bytes.Length);
                data.AddRange(bytes);
            }

            return data.ToArray();
        }
    }
}
