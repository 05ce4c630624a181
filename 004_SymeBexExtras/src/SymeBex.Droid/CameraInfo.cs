/*
 * A settable record of a camera's name, addresses, online state, ROM version, generation and type,
 * plus a read-only display name derived from them.
 */
using SymeBex.Enums;
using SymeBex.Models;

namespace SymeBex.Droid
{
    /// <summary>
    /// A Rayfin camera as discovery and the camera itself describe it.
    /// </summary>
    public class CameraInfo
    {
        public string Name { get; set; }

        public EthernetAddress IP { get; set; }

        public EthernetAddress TCPAddress { get; set; }

        public EthernetAddress UDPAddress { get; set; }

        public bool IsOnline { get; set; }

        public string RomVersion { get; set; }

        public string Generation { get; set; }

        public CameraType CameraType { get; set; }

        /// <summary>
        /// Without a Name, this reads the KaliDatabase.IPAddress entry of TCPAddress, or of IP when
        /// TCPAddress is null. It gives empty text when both addresses or the entry are null.
        /// </summary>
        public string PreferredName => string.IsNullOrEmpty(Name) ? (TCPAddress ?? IP)?[KaliDatabase.IPAddress] ?? string.Empty : Name;
    }
}
