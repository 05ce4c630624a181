/*
 * Holds one entry parsed from the adb device list: the device's IP address and whether adb
 * reported it as offline.
 */
using System.Net;

namespace SymeBex.Extras.Communicators
{
    public class Device
    {
        #region Constructors

        public Device(IPAddress address, bool offline)
        {
            Address = address;
            Offline = offline;
        }

        #endregion Constructors

        #region Properties

        public IPAddress Address { get; set; }

        public bool Offline { get; set; }

        #endregion Properties
    }
}
