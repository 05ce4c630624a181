/*
 * Declares a sealed Ethernet endpoint type created from an IP address.
 */
using System.Net;

public sealed class EthernetEndpoint
{
    public EthernetEndpoint(IPAddress address)
    {
    }
}
