// Replacement for the ZeroconfService package (Bonjour browsing and resolving), written for its callers in SymeBex.Zeroconf.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Makaretu.Dns;

namespace ZeroconfService
{
    public class NetServiceBrowser : IDisposable
    {
        public List<NetService> foundServices = new List<NetService>();

        private readonly object sync = new object();
        private readonly List<DomainName> types = new List<DomainName>();
        private readonly List<ResourceRecord> records = new List<ResourceRecord>();
        private MulticastService mdns;

        public delegate void ServiceFound(NetServiceBrowser browser, NetService service, bool moreComing);

        public event ServiceFound DidFindService;

        /// <summary>
        /// Both flags are stored but never read, so callbacks run on the mDNS receive thread or a
        /// pool thread, unlike ZeroconfService, which uses these flags to choose the thread its
        /// callbacks run on.
        /// </summary>
        public bool AllowApplicationForms { get; set; }

        public bool AllowMultithreadedCallbacks { get; set; }

        public void SearchForService(string type, string domain)
        {
            DomainName name = new DomainName(type + "." + (domain == "" ? "local" : domain));
            lock (this.sync)
            {
                if (!this.types.Contains(name))
                {
                    this.types.Add(name);
                }

                this.foundServices.Clear();
            }

            if (this.mdns == null)
            {
                this.mdns = new MulticastService { IgnoreDuplicateMessages = false };
                this.mdns.NetworkInterfaceDiscovered += this.OnNetworkInterfaceDiscovered;
                this.mdns.AnswerReceived += this.OnAnswerReceived;
                this.mdns.Start();
            }
            else
            {
                this.Query(new[] { name }, DnsType.PTR);
                this.Refresh();
            }
        }

        public void Dispose()
        {
            this.mdns?.Dispose();
        }

        internal void Query(DomainName[] names, params DnsType[] questionTypes)
        {
            Message query = new Message();
            foreach (DomainName name in names)
            {
                query.Questions.AddRange(questionTypes.Select(t => new Question { Name = name, Type = t }));
            }

            this.mdns.SendQuery(query);
        }

        internal void Refresh()
        {
            Task.Run(() =>
            {
                lock (this.sync)
                {
                    this.Update();
                }
            });
        }

        private void OnNetworkInterfaceDiscovered(object sender, NetworkInterfaceEventArgs e)
        {
            lock (this.sync)
            {
                this.Query(this.types.ToArray(), DnsType.PTR);
            }
        }

        private void OnAnswerReceived(object sender, MessageEventArgs e)
        {
            lock (this.sync)
            {
                this.records.AddRange(e.Message.Answers.Concat(e.Message.AdditionalRecords));
                this.records.RemoveAll(r => r.IsExpired());
                this.Update();
            }
        }

        private void Update()
        {
            List<DomainName> found = this.records
                .OfType<PTRRecord>()
                .Where(r => this.types.Contains(r.Name))
                .Select(r => r.DomainName)
                .Distinct()
                .Where(n => !this.foundServices.Any(s => s.Name == n))
                .ToList();
            for (int i = 0; i < found.Count; i++)
            {
                NetService service = new NetService(this, found[i]);
                this.foundServices.Add(service);
                this.DidFindService?.Invoke(this, service, i < found.Count - 1);
                service.Update(this.records);
            }

            this.foundServices.ToList().ForEach(s => s.Update(this.records));
        }
    }
}
