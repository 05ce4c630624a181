// Stand-in for the Rayfin camera (an Android device): its mDNS service, _SoldeNiaRayfin._tcp, with the camera's details from build.prop in the TXT record.
using System.Net;
using Makaretu.Dns;

namespace RayfinCamera
{
    public static class MdnsAnnouncer
    {
        public static void Start(CameraState state, IPAddress address)
        {
            string serial = state.Property("ro.serialno");
            var profile = new ServiceProfile("SoldeNia Rayfin " + serial, "_SoldeNiaRayfin._tcp", ControlPort.Port, new[] { address });
            profile.AddProperty("Name", "Rayfin_" + serial);
            profile.AddProperty("CameraType", state.Property("ro.product.model"));
            profile.AddProperty("RomVersion", state.Property("ro.build.display.id"));

            var discovery = new ServiceDiscovery();
            discovery.Advertise(profile);
            discovery.Announce(profile);
        }
    }
}
