using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace RayfinControl.Tests
{
    /// <summary>
    /// The camera stand-in (stubs/RayfinCamera) run on a seeded folder at its own loopback address.
    /// </summary>
    public sealed class CameraStandIn : IDisposable
    {
        /// <summary>
        /// PEM text that the constructor stores as testkey.x509.pem inside
        /// /system/etc/security/otacerts.zip.
        /// </summary>
        public const string Certificate = "-----BEGIN CERTIFICATE-----\nMIIEqDCCA5CgAwIBAgIJAJNurL4H8gHfMA0GCSqGSIb3DQEBBQUAMIGUMQswCQYD\n-----END CERTIFICATE-----\n";

        private static int nextHost = 20;

        private readonly Process process;

        public CameraStandIn(string model) : this(model, "127.0.0." + nextHost++)
        {
        }

        /// <param name="launcher">The words that run it elsewhere, such as ip netns exec NAME.</param>
        public CameraStandIn(string model, string address, params string[] launcher)
        {
            Address = address;
            Root = Directory.CreateTempSubdirectory("camera").FullName;
            // The file holds 23 lines of "#" followed by a last line reading R7.
            Write("/usr/www/bin/ewbms", string.Concat(System.Linq.Enumerable.Repeat("#\n", 23)) + "R7\n");
            Write("/system/build.prop", $"ro.product.model={model}\nro.serialno=0042\nro.build.display.id=R7-4.1.2\n");
            Zip("/system/etc/security/otacerts.zip", ("testkey.x509.pem", Certificate));
            Write("/system/priv-app/Rayfin/old.apk", "old");
            Write("/system/priv-app/Viperfish/old.apk", "old");
            // With no /.camera/disk file, this volume folder makes CameraState.Disk report
            // "public" and VolumeId report "1234-ABCD".
            Directory.CreateDirectory(Path("/mnt/media_rw/1234-ABCD"));
            Directory.CreateDirectory(Path("/cache/recovery"));
            Directory.CreateDirectory(Path("/data/local/tmp"));

            string[] words = launcher.Concat(new[] { "dotnet", System.IO.Path.Combine(AppContext.BaseDirectory, "RayfinCamera.dll"), Root, Address }).ToArray();
            // Standard output must be redirected to read the ready line, and redirection requires
            // UseShellExecute to be false.
            ProcessStartInfo info = new ProcessStartInfo(words[0]) { RedirectStandardOutput = true, UseShellExecute = false };
            foreach (string arg in words.Skip(1))
                info.ArgumentList.Add(arg);
            process = Process.Start(info);
            process.StandardOutput.ReadLine();
        }

        public string Address { get; }

        public string Root { get; }

        /// <summary>
        /// Gives an empty string before any reboot, and otherwise one line per reboot, "reboot" or
        /// "reboot ARG".
        /// </summary>
        public string Reboots => File.Exists(Path("/.camera/reboots")) ? File.ReadAllText(Path("/.camera/reboots")) : string.Empty;

        /// <summary>
        /// The leading slash is trimmed because Path.Combine would otherwise treat the device path
        /// as rooted and drop Root.
        /// </summary>
        public string Path(string devicePath) => System.IO.Path.Combine(Root, devicePath.TrimStart('/'));

        public void Write(string devicePath, string text)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path(devicePath)));
            File.WriteAllText(Path(devicePath), text);
        }

        public void Zip(string devicePath, params (string Name, string Text)[] entries)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path(devicePath)));
            MakeZip(Path(devicePath), entries);
        }

        /// <summary>
        /// ZipArchiveMode.Create opens the file as new, so the path must not already exist; the
        /// entry text is written as UTF-8 without a byte order mark.
        /// </summary>
        public static void MakeZip(string path, params (string Name, string Text)[] entries)
        {
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach ((string name, string text) in entries)
                {
                    using (Stream stream = zip.CreateEntry(name).Open())
                        stream.Write(Encoding.UTF8.GetBytes(text));
                }
            }
        }

        public void Dispose()
        {
            // Kill(true) ends the whole process tree, which also reaches the dotnet process when a
            // launcher started it.
            process.Kill(true);
            process.WaitForExit();
        }
    }
}
