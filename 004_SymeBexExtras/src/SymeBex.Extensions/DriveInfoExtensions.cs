using System.IO;
using System.Linq;

namespace SymeBex.Extensions
{
    public static class DriveInfoExtensions
    {
        /// <summary>
        /// True when the drive is one of this machine's drives.
        /// </summary>
        public static bool Exists(this DriveInfo drive)
            => DriveInfo.GetDrives().Any(d => d.Name == drive.Name);
    }
}
