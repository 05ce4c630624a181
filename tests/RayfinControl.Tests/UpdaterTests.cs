using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SymeBex.Extras.Communicators;
using Xunit;

namespace RayfinControl.Tests
{
    [Collection("adb")]
    public class UpdaterTests
    {
        /// <summary>
        /// Builds a ROM zip that holds an OTA certificate, a firmware.txt describing release R7
        /// with a post-script sed command, and a media data partition image. The certificate is a
        /// parameter so that RomRefusals can pass in an altered copy.
        /// </summary>
        private static string Rom(string certificate)
        {
            string rom = Path.Combine(Directory.CreateTempSubdirectory().FullName, "rayfin-R7.rayfin");
            CameraStandIn.MakeZip(rom,
                ("META-INF/com/android/otacert", certificate),
                ("firmware/firmware.txt", "{\n\"description\": \"R7\",\n\"deviceType\": \"rayfin-android-4.1.2\"\n}\n[post_script_commands]\nsed -i s/ISTA/R7_NO_ANATOMY/ /usr/www/bin/ewbms\n"),
                ("firmware/mediad.yaffs", "media data partition image"));
            return rom;
        }

        [Fact]
        public void RomIsPushedCheckedCachedAndTheCameraRebootsToRecovery()
        {
            using (CameraStandIn camera = new CameraStandIn("IvoryR7"))
            {
                string rom = Rom(CameraStandIn.Certificate);

                UpdaterProcess run = UpdaterProcess.Run(string.Empty, rom, camera.Address);

                Assert.Contains("Correct filesystem type detected, no format is required.", run.Output);
                Assert.Contains("validating checksum... matched", run.Output);
                Assert.Contains("Certificate validated", run.Output);
                Assert.Contains("Commands sent successfully", run.Output);
                // The package pushed to the card's update.zip must match the local ROM byte for
                // byte.
                Assert.Equal(File.ReadAllBytes(rom), File.ReadAllBytes(camera.Path("/mnt/media_rw/1234-ABCD/update.zip")));
                // The recovery command file must name the sdcard copy of the package and end with
                // a reboot line.
                Assert.Equal("--update_package=/sdcard/update.zip\nreboot\n", File.ReadAllText(camera.Path("/cache/recovery/command")));
                // Neither priv-app app folder may remain after a ROM install.
                Assert.False(Directory.Exists(camera.Path("/system/priv-app/Rayfin")));
                Assert.False(Directory.Exists(camera.Path("/system/priv-app/Viperfish")));
                Assert.Equal("reboot recovery\n", camera.Reboots);
                Assert.Equal(0, run.ExitCode);
            }
        }

        [Fact]
        public void RomFormatsAPrivateCardAsThePublicVolumeFirst()
        {
            using (CameraStandIn camera = new CameraStandIn("IvoryR7"))
            {
                // Removes the public volume's folder and marks the disk private, so the updater
                // has to format the card before it can push anything.
                Directory.Delete(camera.Path("/mnt/media_rw/1234-ABCD"));
                camera.Write("/.camera/disk", "private\n");

                UpdaterProcess run = UpdaterProcess.Run(string.Empty, Rom(CameraStandIn.Certificate), camera.Address);

                Assert.Contains("Formatting media", run.Output);
                Assert.Equal("public", File.ReadAllText(camera.Path("/.camera/disk")).Trim());
                // The search covers every subfolder of media_rw, so the test does not depend on
                // which volume folder the package lands in.
                Assert.Single(Directory.GetFiles(camera.Path("/mnt/media_rw"), "update.zip", SearchOption.AllDirectories));
                Assert.Equal("reboot recovery\n", camera.Reboots);
                Assert.Equal(0, run.ExitCode);
            }
        }

        [Fact]
        public void RomWithAMediaDataPartitionFlashesItOnACameraWithOtherIstaIds()
        {
            using (CameraStandIn camera = new CameraStandIn("IvoryR7"))
            {
                // Twenty-three newlines put ISTA on the 24th line of ewbms, the word that the
                // ROM's post-script sed command replaces.
                camera.Write("/usr/www/bin/ewbms", new string('\n', 23) + "ISTA\n");

                UpdaterProcess run = UpdaterProcess.Run(string.Empty, Rom(CameraStandIn.Certificate), camera.Address);

                Assert.Equal("media data partition image", File.ReadAllText(camera.Path("/.camera/mediad")));
                Assert.Contains("Your camera is updating its firmware now.", run.Output);
                Assert.Contains("Commands sent successfully", run.Output);
                Assert.Equal("reboot recovery\n", camera.Reboots);
                Assert.Equal(0, run.ExitCode);
            }
        }

        [Fact]
        public void RomRefusals()
        {
            using (CameraStandIn r1 = new CameraStandIn("IvoryR1"))
            {
                UpdaterProcess run = UpdaterProcess.Run(string.Empty, Rom(CameraStandIn.Certificate), r1.Address);

                Assert.Contains("This ROM is not intended for the detected camera IvoryR1", run.Output);
                Assert.Equal(1, run.ExitCode);
            }

            using (CameraStandIn camera = new CameraStandIn("IvoryR7"))
            {
                // Replacing every 'M' in the certificate makes signature verification fail, and
                // the empty Reboots value shows the camera was never rebooted.
                UpdaterProcess run = UpdaterProcess.Run(string.Empty, Rom(CameraStandIn.Certificate.Replace('M', 'N')), camera.Address);

                Assert.Contains("Update package failed signature verification.", run.Output);
                Assert.Contains("Could not install, the update package is corrupt", run.Output);
                Assert.Equal(string.Empty, camera.Reboots);
                Assert.Equal(1, run.ExitCode);
            }

            using (CameraStandIn camera = new CameraStandIn("IvoryR7"))
            {
                // A folder where the package should land: the pushed file goes into it and update.zip has no checksum
                Directory.CreateDirectory(camera.Path("/mnt/media_rw/1234-ABCD/update.zip"));

                UpdaterProcess run = UpdaterProcess.Run(string.Empty, Rom(CameraStandIn.Certificate), camera.Address);

                // Because update.zip is a directory here, its checksum cannot match the local
                // file, and the update stops before any reboot.
                Assert.Contains("ADB file transfer failed, checksums did not match", run.Output);
                Assert.Equal(string.Empty, camera.Reboots);
                Assert.Equal(1, run.ExitCode);
            }
        }

        [Fact]
        public void AppAndItsLibrariesLandInPrivAppAndTheCameraReboots()
        {
            using (CameraStandIn camera = new CameraStandIn("IvoryR7"))
            {
                string apk = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Rayfin.apk");
                CameraStandIn.MakeZip(apk, ("classes.dex", "dex"), ("lib/arm64-v8a/libcamera.so", "native"));

                UpdaterProcess run = UpdaterProcess.Run(string.Empty, apk, camera.Address);

                Assert.Equal(File.ReadAllBytes(apk), File.ReadAllBytes(camera.Path("/system/priv-app/Rayfin/SoldeNia.Rayfin.apk")));
                Assert.Equal("native", File.ReadAllText(camera.Path("/system/priv-app/Rayfin/lib/arm64/libcamera.so")));
                // An old.apk must not remain next to the installed app.
                Assert.False(File.Exists(camera.Path("/system/priv-app/Rayfin/old.apk")));
                Assert.Contains("The update has been installed.", run.Output);
                // A plain reboot is expected here, not a reboot into recovery as with a ROM.
                Assert.Equal("reboot\n", camera.Reboots);
            }
        }

        [Fact]
        public void FolderLandsUnderPrivApp()
        {
            using (CameraStandIn camera = new CameraStandIn("IvoryR7"))
            {
                // The folder's own name, RayfinTools, becomes its name under priv-app, and its
                // data subfolder keeps its place.
                string folder = Directory.CreateTempSubdirectory().CreateSubdirectory("RayfinTools").FullName;
                File.WriteAllText(Path.Combine(folder, "tool.txt"), "tool");
                Directory.CreateDirectory(Path.Combine(folder, "data"));
                File.WriteAllText(Path.Combine(folder, "data", "table.csv"), "1,2");

                UpdaterProcess run = UpdaterProcess.Run(string.Empty, folder, camera.Address);

                Assert.Equal("tool", File.ReadAllText(camera.Path("/system/priv-app/RayfinTools/tool.txt")));
                Assert.Equal("1,2", File.ReadAllText(camera.Path("/system/priv-app/RayfinTools/data/table.csv")));
                Assert.Equal("reboot\n", camera.Reboots);
                Assert.Equal(0, run.ExitCode);
            }
        }

        [Fact]
        public void FirmwareIsPushedAndFlashedOrTheTeensyRefusal()
        {
            using (CameraStandIn camera = new CameraStandIn("IvoryR7"))
            {
                camera.Write("/system/subcimaging/python/update_firmware.py", "import shutil, sys\nshutil.copy(sys.argv[1], sys.argv[1] + '.flashed')\nprint('flashing')\n");
                string firmware = Path.Combine(Directory.CreateTempSubdirectory().FullName, "teensy.deb");
                File.WriteAllText(firmware, ":100000000C9434000C9446000C9446000C9446006A\n");

                UpdaterProcess run = UpdaterProcess.Run(string.Empty, firmware, camera.Address);

                Assert.Equal(File.ReadAllText(firmware), File.ReadAllText(camera.Path("/data/local/tmp/firmware.hex.flashed")));
                Assert.Contains("Your camera is updating its firmware now", run.Output);

                // The script now prints only the bootloader message, which the updater must report
                // as a Teensy failure.
                camera.Write("/system/subcimaging/python/update_firmware.py", "print('could not detect teensy in bootloader mode')\n");

                run = UpdaterProcess.Run(string.Empty, firmware, camera.Address);

                Assert.Contains("Teensy failed to start in bootloader mode.  Update aborted.", run.Output);
            }
        }

        [Fact]
        public async Task AdbShellReturnsALongOutputWholeAndRawOutputAsItsBytes()
        {
            using (CameraStandIn camera = new CameraStandIn("IvoryR7"))
            {
                IPAddress ip = IPAddress.Parse(camera.Address);
                camera.Write("/data/local/tmp/log.txt", string.Concat(Enumerable.Range(0, 20000).Select(i => "line " + i + "\n")));
                File.WriteAllBytes(camera.Path("/data/local/tmp/image.raw"), new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x00, 0xFF });

                // Runs on the thread pool so a stalled read cannot block the test. WhenAny returns
                // the shell task only if it finishes within the minute.
                var shell = Task.Run(() => ADB.Shell("cat /data/local/tmp/log.txt", ip));
                Assert.Same(shell, await Task.WhenAny(shell, Task.Delay(TimeSpan.FromMinutes(1))));
                Assert.Equal(20000, (await shell).Count);
                Assert.Equal("line 19999", (await shell).Last());

                Assert.True(ADB.EstablishConnection(ip));
                // The bytes include 0x00 and 0xFF, and ShellRaw must return them unchanged and in
                // order.
                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x00, 0xFF }, ADB.ShellRaw(ip, "cat /data/local/tmp/image.raw"));
            }
        }
    }
}
