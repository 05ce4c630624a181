// Stand-in for the Rayfin camera (an Android device): its file system folder and the state kept under ROOT/.camera (disk, reboots).
using System;
using System.IO;
using System.Linq;

namespace RayfinCamera
{
    public class CameraState
    {
        private readonly object gate = new object();

        public CameraState(string root)
        {
            this.Root = root;
        }

        public string Root { get; }

        public string MediaFolder => this.Map("/mnt/media_rw");

        public string Disk
        {
            get
            {
                string file = this.Map("/.camera/disk");
                if (File.Exists(file))
                {
                    return File.ReadAllText(file).Trim();
                }

                return Directory.Exists(this.MediaFolder) && Directory.GetDirectories(this.MediaFolder).Length > 0 ? "public" : "none";
            }

            set
            {
                Directory.CreateDirectory(this.Map("/.camera"));
                File.WriteAllText(this.Map("/.camera/disk"), value + "\n");
            }
        }

        public string VolumeId
        {
            get
            {
                string first = Directory.Exists(this.MediaFolder)
                    ? Directory.GetDirectories(this.MediaFolder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).FirstOrDefault()
                    : null;
                return first ?? "1234-ABCD";
            }
        }

        public string Map(string path)
        {
            return Path.GetFullPath(Path.Combine(this.Root, path.TrimStart('/')));
        }

        public string Property(string name)
        {
            string file = this.Map("/system/build.prop");
            string[] property = File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).LastOrDefault(p => p.Length == 2 && p[0].Trim() == name)
                : null;
            return property == null ? string.Empty : property[1].Trim();
        }

        public void RecordReboot(string argument)
        {
            lock (this.gate)
            {
                Directory.CreateDirectory(this.Map("/.camera"));
                File.AppendAllText(this.Map("/.camera/reboots"), (argument.Length > 0 ? "reboot " + argument : "reboot") + "\n");
            }
        }
    }
}
