// Replacement for the Zeroconf package (mDNS/DNS-SD browsing), written for its callers in SymeBex.Zeroconf.
using System.Collections.Generic;
using System.Text;

namespace Zeroconf
{
    internal class Service : IService
    {
        private readonly string name;
        private readonly int port;
        private readonly IEnumerable<string> properties;

        public Service(string name, int port, IEnumerable<string> properties)
        {
            this.name = name;
            this.port = port;
            this.properties = properties;
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("Service: " + this.name + " Port: " + this.port);
            foreach (string property in this.properties)
            {
                int equals = property.IndexOf('=');
                text.AppendLine(equals < 0 ? property + " = " : property.Substring(0, equals) + " = " + property.Substring(equals + 1));
            }

            return text.ToString();
        }
    }
}
