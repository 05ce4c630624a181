// Replacement for the OnvifDiscovery package (ONVIF WS-Discovery probing), written for its caller in RayfinUpdater.
namespace OnvifDiscovery.Models
{
    public class DiscoveryDevice
    {
        public string Mfr { get; set; }

        public string Model { get; set; }

        public string Address { get; set; }
    }
}
