/*
 * An IP endpoint with an optional name, stored both as properties and as the IP ADDRESS, PORT and
 * NAME values that base equality and text use. JSON goes through EthernetAddressConverter.
 */
using System.Net;
using Newtonsoft.Json;

namespace SymeBex.Models
{
    [JsonConverter(typeof(EthernetAddressConverter))]
    public class EthernetAddress : CommunicatorAddress
    {
        public EthernetAddress(IPAddress address, int port) : this(address, port, string.Empty)
        {
        }

        public EthernetAddress(IPAddress address, int port, string name)
        {
            Address = address;
            Port = port;
            Name = name;
            Values["IP ADDRESS"] = address.ToString();
            Values["PORT"] = port.ToString();
            Values["NAME"] = name;
        }

        public IPAddress Address { get; }

        public int Port { get; }

        public string Name { get; }
    }
}
