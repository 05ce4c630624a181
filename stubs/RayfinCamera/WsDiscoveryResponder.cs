// Stand-in for the Rayfin camera (an Android device): its ONVIF WS-Discovery answer, a ProbeMatch whose scopes name the maker and the model from build.prop.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace RayfinCamera
{
    public static class WsDiscoveryResponder
    {
        private const string ProbeMatches =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://schemas.xmlsoap.org/ws/2004/08/addressing\" " +
            "xmlns:d=\"http://schemas.xmlsoap.org/ws/2005/04/discovery\" xmlns:dn=\"http://www.onvif.org/ver10/network/wsdl\">" +
            "<s:Header>" +
            "<a:MessageID>uuid:{0}</a:MessageID>" +
            "<a:RelatesTo>{1}</a:RelatesTo>" +
            "<a:To s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous</a:To>" +
            "<a:Action s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/04/discovery/ProbeMatches</a:Action>" +
            "</s:Header>" +
            "<s:Body><d:ProbeMatches><d:ProbeMatch>" +
            "<a:EndpointReference><a:Address>urn:uuid:{2}</a:Address></a:EndpointReference>" +
            "<d:Types>dn:NetworkVideoTransmitter</d:Types>" +
            "<d:Scopes>onvif://www.onvif.org/mfr/SoldeNia onvif://www.onvif.org/hardware/{3} onvif://www.onvif.org/name/SoldeNia%20Rayfin</d:Scopes>" +
            "<d:XAddrs>http://{4}/onvif/device_service</d:XAddrs>" +
            "<d:MetadataVersion>1</d:MetadataVersion>" +
            "</d:ProbeMatch></d:ProbeMatches></s:Body>" +
            "</s:Envelope>";

        /// <summary>
        /// Nothing is announced when this starts, whereas a WS-Discovery target multicasts a Hello
        /// when it joins the network and a Bye when it leaves.
        /// </summary>
        public static void Start(CameraState state, IPAddress address)
        {
            Guid endpoint = Guid.NewGuid();
            var client = new UdpClient();
            client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            client.Client.Bind(new IPEndPoint(IPAddress.Any, 3702));
            client.JoinMulticastGroup(IPAddress.Parse("239.255.255.250"), address);
            new Thread(() =>
            {
                while (true)
                {
                    IPEndPoint sender = null;
                    byte[] message = client.Receive(ref sender);
                    string messageId = ProbeMessageId(message);
                    if (messageId == null)
                    {
                        continue;
                    }

                    string model = Uri.EscapeDataString(state.Property("ro.product.model") + "_" + state.Property("ro.build.display.id"));
                    byte[] answer = Encoding.UTF8.GetBytes(string.Format(ProbeMatches, Guid.NewGuid(), SecurityElement.Escape(messageId), endpoint, model, address));
                    client.Send(answer, answer.Length, sender);
                }
            }) { IsBackground = true }.Start();
        }

        private static string ProbeMessageId(byte[] message)
        {
            try
            {
                XDocument document = XDocument.Parse(Encoding.UTF8.GetString(message));
                // Every Probe gets an answer whatever Types and Scopes it asks for, and Resolve
                // gets none, whereas WS-Discovery has a target answer only the probes it matches,
                // and answer Resolve too.
                bool probe = document.Descendants().Any(e => e.Name.LocalName == "Action" && e.Value.Trim().EndsWith("/discovery/Probe"));
                return probe ? document.Descendants().FirstOrDefault(e => e.Name.LocalName == "MessageID")?.Value.Trim() : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
