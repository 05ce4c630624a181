// Replacement for the OnvifDiscovery package (ONVIF WS-Discovery probing), written for its caller in RayfinUpdater.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using OnvifDiscovery.Models;

namespace OnvifDiscovery
{
    public class Discovery
    {
        private const string Probe =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://schemas.xmlsoap.org/ws/2004/08/addressing\" " +
            "xmlns:d=\"http://schemas.xmlsoap.org/ws/2005/04/discovery\" xmlns:dn=\"http://www.onvif.org/ver10/network/wsdl\">" +
            "<s:Header>" +
            "<a:MessageID>{0}</a:MessageID>" +
            "<a:To s:mustUnderstand=\"1\">urn:schemas-xmlsoap-org:ws:2005:04:discovery</a:To>" +
            "<a:Action s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/04/discovery/Probe</a:Action>" +
            "</s:Header>" +
            "<s:Body><d:Probe><d:Types>dn:NetworkVideoTransmitter</d:Types></d:Probe></s:Body>" +
            "</s:Envelope>";

        private static readonly IPEndPoint MulticastEndPoint = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 3702);

        public async Task<IEnumerable<DiscoveryDevice>> Discover(int timeoutSeconds, CancellationToken cancellationToken)
        {
            string messageId = "uuid:" + Guid.NewGuid();
            byte[] probe = Encoding.UTF8.GetBytes(string.Format(Probe, messageId));
            List<DiscoveryDevice> devices = new List<DiscoveryDevice>();
            using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                timeout.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                IEnumerable<IPAddress> addresses = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus != OperationalStatus.Down)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address)
                    .Where(a => a.AddressFamily == AddressFamily.InterNetwork);
                await Task.WhenAll(addresses.Select(a => ProbeAsync(a, probe, messageId, devices, timeout.Token)));
            }

            return devices;
        }

        private static async Task ProbeAsync(IPAddress address, byte[] probe, string messageId, List<DiscoveryDevice> devices, CancellationToken cancellationToken)
        {
            try
            {
                using (UdpClient client = new UdpClient(new IPEndPoint(address, 0)))
                {
                    client.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, address.GetAddressBytes());
                    await client.SendAsync(probe, probe.Length, MulticastEndPoint);
                    while (true)
                    {
                        UdpReceiveResult result = await client.ReceiveAsync(cancellationToken);
                        DiscoveryDevice device = ReadProbeMatch(result.Buffer, messageId);
                        if (device != null)
                        {
                            device.Address = result.RemoteEndPoint.Address.ToString();
                            lock (devices)
                            {
                                if (!devices.Any(d => d.Address == device.Address))
                                {
                                    devices.Add(device);
                                }
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (SocketException)
            {
            }
        }

        private static DiscoveryDevice ReadProbeMatch(byte[] message, string messageId)
        {
            try
            {
                XDocument document = XDocument.Parse(Encoding.UTF8.GetString(message));
                XElement relatesTo = document.Descendants().FirstOrDefault(e => e.Name.LocalName == "RelatesTo");
                XElement scopes = document.Descendants().FirstOrDefault(e => e.Name.LocalName == "Scopes");
                if (relatesTo == null || relatesTo.Value.Trim() != messageId || scopes == null)
                {
                    return null;
                }

                string[] values = scopes.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                return new DiscoveryDevice
                {
                    Mfr = Scope(values, "mfr") ?? Scope(values, "name")?.Split(' ')[0],
                    Model = Scope(values, "hardware")
                };
            }
            catch (XmlException)
            {
                return null;
            }
        }

        private static string Scope(string[] scopes, string kind)
        {
            string prefix = "onvif://www.onvif.org/" + kind + "/";
            string scope = scopes.FirstOrDefault(s => s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
            return scope == null ? null : Uri.UnescapeDataString(scope.Substring(prefix.Length));
        }
    }
}
