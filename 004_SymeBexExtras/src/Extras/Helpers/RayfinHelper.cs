/*
 * Drives Android devices from a Windows host by running adb and fastboot command lines through
 * cmd.exe, with the ADB folder under the current directory as the working directory. Every device
 * command goes through ShellOut, which collects standard output lines, or one of the Shell
 * overloads, which only wait. All of them take their process settings from ConfigureProcessInfo.
 * Several public methods first pass the serial through SanitizeArgument, restart the adb server
 * and run adb connect for serials beginning with "192" before issuing commands. Other methods
 * flash partition images, edit and push local script and property files, drive app setup screens
 * with timed taps, and inspect APK archives for a target string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;

namespace SymeBex.Extras.Helpers
{
    public static class RayfinHelper
    {
        /// <summary>
        /// Returns the first tab-separated field of each "adb devices" line between the header and
        /// the last line, leaving out lines that start with "192".
        /// </summary>
        public static List<string> Search()
        {
            List<string> IPList = new List<string>();
            // adb prints a header line, one line per device and a trailing blank line, which is
            // why the loop stops one short of Count.
            List<string> adb_devices = ShellOut("adb devices");

            // Start at one so we don't get "List of devices attached"
            for (int i = 1; i < (adb_devices.Count - 1); i++)
            {
                // Take the serial number from the line.
                if(!adb_devices[i].StartsWith("192"))
                {
                    // A line such as "ABC123\tdevice" yields "ABC123".
                    IPList.Add(adb_devices[i].Split('\t')[0]);
                }                
            }

        return IPList;

        }

        /// <summary>
        /// Kills every local adb process, waits, starts a fresh server, waits again, then asks adbd
        /// to restart as root. The half-second pauses give the killed processes and the new server
        /// time to settle before the next command.
        /// </summary>
        public static void RestartADB()
        {
            foreach (Process process in Process.GetProcessesByName("adb"))
            {
                process.Kill();
            }
            System.Threading.Thread.Sleep(500);
            Shell("adb start-server");
            System.Threading.Thread.Sleep(500);
            Shell("adb root");
        }

        private static void RebootRayfin(string serial)
        {
          ShellOut("adb -s " + serial + " reboot");
        }

        /// <summary>
        /// Starts the command, attaches the output handler, begins asynchronous reading, then
        /// waits. Only standard output is captured, so a command that prints only errors returns an
        /// empty list. Callers that read [0] then throw ArgumentOutOfRangeException, and HasNetwork
        /// and GetProperties depend on that.
        /// </summary>
        private static List<string> ShellOut(string command, int? timeout = null)
        {
            List<string> output = new List<string>();
            ProcessStartInfo info = new ProcessStartInfo();

            // Setup how the processes shell will handle the command.
            ConfigureProcessInfo(ref info, command);

            using Process process = Process.Start(info);

            process.OutputDataReceived += (sender, e) =>
            {
                // A null Data marks the end of the stream and is not added.
                if (e.Data != null)
                    output.Add(e.Data);
            };
            // The handler must be attached before this call, or early lines could be missed.
            process.BeginOutputReadLine();


            if (timeout != null)
            {
                // With a timeout the method returns when the wait ends, whether or not the process
                // exited, so the list can be partial.
                process.WaitForExit((int)timeout);
                return output;
            }

            // The parameterless WaitForExit also waits for the asynchronous output to finish, so
            // the list is complete here.
            process.WaitForExit();
            return output;

        }

        /// <summary>
        /// "ADB" is a marker that keeps the working directory set by ConfigureProcessInfo. Any
        /// other value replaces it. Output is redirected but never read.
        /// </summary>
        private static void Shell(string command, string workingDirectory = "ADB", int? timeout = null)
        {
            ProcessStartInfo info = new ProcessStartInfo();

            ConfigureProcessInfo(ref info, command);

            if(workingDirectory != "ADB")
            {
                info.WorkingDirectory = workingDirectory;
            }            

            using Process process = Process.Start(info);
            if (timeout != null)
                process.WaitForExit((int)timeout);
            else
                process.WaitForExit();

        }

        /// <summary>
        /// A call such as Shell(cmd, 5000) binds to this overload, because the int matches the
        /// timeout parameter exactly. It waits at most that many milliseconds and then returns.
        /// </summary>
        private static void Shell(string command, int  timeout, string workingDirectory = "ADB")
        {
            ProcessStartInfo info = new ProcessStartInfo();

            ConfigureProcessInfo(ref info, command);
            if (workingDirectory != "ADB")
            {
                info.WorkingDirectory = workingDirectory;
            }

            using Process process = Process.Start(info);
            process.WaitForExit(timeout);                      

        }
        /// <summary>
        /// The working directory is &lt;current&gt;\ADB, so relative names used in later commands
        /// (tmp, build.prop, smb.conf, the .apk files) resolve there. "/C" makes cmd.exe exit once
        /// the command finishes, which lets the WaitForExit calls return.
        /// </summary>
        private static void ConfigureProcessInfo(ref ProcessStartInfo info, string command)
        {
            info.WorkingDirectory = Directory.GetCurrentDirectory() + "\\ADB";
            info.FileName = "CMD.exe";
            info.Arguments = "/C " + command;
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.CreateNoWindow = true;
            info.RedirectStandardOutput = true;
            info.WindowStyle = ProcessWindowStyle.Hidden;
        }

        /// <summary>
        /// Strips whitespace and the listed shell metacharacters, so "ab c&amp;d" becomes "abcd".
        /// Null passes through unchanged.
        /// </summary>
        private static string SanitizeArgument(string value)
        {
            if (value == null)
            {
                return null;
            }
            return new string(value.Where(c => !char.IsWhiteSpace(c) && "&|<>^\"%;`$'()".IndexOf(c) < 0).ToArray());
        }

        public static bool HasNetwork(string serial)
        {
            serial = SanitizeArgument(serial);
            try
            {
                // Only whether a first output line exists matters. Its text is never examined, and
                // empty output throws on [0], which lands in the catch.
                string ipaddress = ShellOut(@"adb -s " + serial + @" shell ""ifconfig eth0 | grep 'inet addr:' | cut -b 21-33""")[0];
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Kills every process named "vysor" and reports whether any were found.
        /// </summary>
        public static bool CheckForVysor()
        {
            if (Process.GetProcessesByName("vysor").Count() > 0)
            {
                foreach (Process process in Process.GetProcessesByName("vysor"))
                {
                    process.Kill();
                }
                return true;
            }
            else
                return false;
        }
        
        /// <summary>
        /// Every path assigns all six out parameters. Failures inside the try fall back to
        /// placeholder values. The serial is used before the try, so a null serial throws from
        /// StartsWith.
        /// </summary>
        public static void GetProperties(string serial, out string ipAddress, out string name, out string macAddress, out string boardVersion, out bool isLocked, out bool isRayfin)
        {
            serial = SanitizeArgument(serial);
            isRayfin = false;
            RestartADB();

            // A serial starting with "192" is taken to be a network address, which must be
            // connected before adb -s can reach it.
            if(serial.StartsWith("192"))
            {
                ShellOut("adb connect " + serial);
            }
            try
            {              
                // Each property is read as the first output line. An empty reply throws and sends
                // control to the catch.
                name = ShellOut(@"adb -s " + serial + @" shell ""getprop net.hostname""")[0];
                try
                {
                    // A missing eth0 address does not fail the whole call. It falls back to the
                    // loopback string instead.
                    ipAddress = ShellOut(@"adb -s " + serial + @" shell ""ifconfig eth0 | grep 'inet addr:' | cut -b 21-33""")[0];
                }
                catch
                {
                    ipAddress = "127.0.0.1";
                }
                
                macAddress = ShellOut(@"adb -s " + serial + @" shell ""cat /sys/class/net/eth0/address""")[0];
                string bluetoothName = ShellOut(@"adb -s " + serial + " shell getprop net.bt.name")[0];
                // ToUpper makes the prefix test case-insensitive, so "rayfin-01" and "Sub3" both
                // count.
                if (name.ToUpper().StartsWith("RAYFIN") || name.ToUpper().StartsWith("SUB"))
                {
                    isRayfin = true;
                }
                // GetProperties prefixes "Hardware " (nine characters) here, and SetSettings
                // strips exactly nine characters from the version it receives.
                boardVersion = "Hardware " + ShellOut(@"adb -s " + serial + @" shell ""getprop ro.build.version.incremental""")[0];
                // The device is reported as locked when CheckPort finds nothing for port 5555.
                isLocked = !CheckPort(serial, ipAddress, 5555);
                
            }
            catch (Exception ex)
            {
                // Any failure in the sequence sets these marker values instead of throwing.
                name = "ERROR";
                macAddress = "?";
                boardVersion = "?";
                isRayfin = false;
                isLocked = false;
                ipAddress = "?";
            }
        }


        private static bool CheckPort(string serial, string IPAddress, int port)
        {
            // Any line of the device's netstat output that contains the port digits counts as a
            // match.
            List<string> netstat = ShellOut(string.Format(@"adb -s {0} shell ""netstat -anp | grep {1}""", serial, port));
            if (netstat.Count > 0)
            {
                // Port is open.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the rom you give it to make sure it's the right files.  Nothing else!
        /// </summary>
        /// <param name="imageLocation">Rom Location.</param>
        /// <returns>True if all files are good and exist.</returns>
        public static bool CheckROM(Uri imageLocation)
        {
            // The six image names checked here are the same six that FlashDevice erases and
            // flashes, so a true result means every flash step has its file.
            if(File.Exists(imageLocation.LocalPath + "\\boot.img") &&
                File.Exists(imageLocation.LocalPath + "\\cache.img") &&
                File.Exists(imageLocation.LocalPath + "\\persist.img") &&
                File.Exists(imageLocation.LocalPath + "\\system.img") &&
                File.Exists(imageLocation.LocalPath + "\\userdata.img") &&
                File.Exists(imageLocation.LocalPath + "\\splash.img"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Validates the images, reboots the device into the bootloader, waits, then erases and
        /// flashes each partition in turn. The order is splash, boot, cache, persist, system,
        /// userdata, then reboot. The fastboot commands carry no serial, so they act on whichever
        /// single device fastboot sees.
        /// </summary>
        public static void FlashDevice(string serial, string imageLocation)
        {
            if (!CheckROM(new Uri(imageLocation)))
            {
                // The images are checked before anything touches the device, so a bad folder
                // leaves it running normally.
                throw new Exception("INVALID ROM");
            }
            serial = SanitizeArgument(serial);
            RestartADB();
            ShellOut("adb -s " + serial + @" reboot bootloader");
            // Five seconds allows the device to come up in bootloader mode before fastboot looks
            // for it.
            System.Threading.Thread.Sleep(5000);
            // fastboot devices prints one line per device. Exactly one line is required because
            // the later commands name no serial.
            if (ShellOut("fastboot devices").Count == 1)
            {
                Shell("fastboot erase splash");
                // The path is wrapped in quotes so a folder with spaces reaches fastboot as a
                // single argument.
                Shell(@"fastboot flash splash " + '"' + imageLocation + @"\splash.img" + '"');

                Shell("fastboot erase boot");
                Shell(@"fastboot flash boot " + '"' + imageLocation + @"\boot.img" + '"');

                Shell("fastboot erase cache");
                Shell(@"fastboot flash cache " + '"' + imageLocation + @"\cache.img" + '"');

                Shell("fastboot erase persist");
                Shell(@"fastboot flash persist " + '"' + imageLocation + @"\persist.img" + '"');

                Shell("fastboot erase system");
                Shell(@"fastboot flash system " + '"' + imageLocation + @"\system.img" + '"');

                Shell("fastboot erase userdata");
                Shell(@"fastboot flash userdata " + '"' + imageLocation + @"\userdata.img" + '"');

                Shell("fastboot reboot");
            }
            else
            {
                throw new Exception("Fastboot could not detect any devices in bootloader mode(Or possibly too many).");
            }

        }

        /// <summary>
        /// Rewrites line-numbered entries in local copies of rootme.sh and build.prop, pushes them,
        /// along with a camera config and optional APKs, to the device, then reboots it. It returns
        /// quietly when any argument is null or the name, MAC or version fails the checks.
        /// </summary>
        public static void SetSettings(string serial, string name, string mac, string version, bool installSoftware = false)
        {
            if (serial == null || name == null || mac == null || version == null)
            {
                return;
            }

            serial = SanitizeArgument(serial);
            name = SanitizeArgument(name);
            RestartADB();
            if (serial.StartsWith("192"))
            {
                ShellOut("adb connect " + serial);
            }
            // Drops the first nine characters, matching the "Hardware " prefix added by
            // GetProperties, so "Hardware 1234" becomes "1234". A version shorter than nine
            // characters throws ArgumentOutOfRangeException.
            string buildVersion = SanitizeArgument(version.Remove(0, 9));

            // PhysicalAddress.Parse accepts dash-separated hex, so "aa:bb:cc:dd:ee:ff" becomes
            // "AA-BB-CC-DD-EE-FF". A malformed MAC throws FormatException instead of returning.
            string macString = mac.Replace(':', '-');
            System.Net.NetworkInformation.PhysicalAddress physicalAddress = PhysicalAddress.Parse(macString.ToUpper());
            // Limits are a name of at most 15 characters and a build version of at most 10.
            if (name.Length > 15 || PhysicalAddress.None == physicalAddress || buildVersion.Length > 10)
            {
                return;
            }

            // Reset properties
            string rootMeFile = Directory.GetCurrentDirectory() + @"\ADB\tmp\rootme.sh";
            string buildFile = Directory.GetCurrentDirectory() + @"\ADB\build.prop";
            ChangeLine("ifconfig eth0 hw ether " + mac.ToLower(), rootMeFile, 8);
            ChangeLine("setprop net.hostname " + name, rootMeFile, 10);
            ChangeLine("setprop ro.build.version.incremental " + buildVersion, rootMeFile, 12);
            ChangeLine("ro.build.version.incremental=" + buildVersion, buildFile, 6);
            // File.WriteAllLines in ChangeLine wrote Windows line endings, and the script runs in
            // the device's shell, so CR bytes are stripped before the push.
            ConvertToUnixEOL(rootMeFile);


            // pushPropFiles
            ShellOut("adb -s " + serial + @" push tmp /data/local");

            // add root
            ShellOut("adb -s " + serial + @" root");
            // /system is read-only until remounted, and the build.prop push below needs it
            // writable.
            ShellOut("adb -s " + serial + @" shell mount -o rw,remount /system");
            ShellOut("adb -s " + serial + @" push build.prop /system");

            // Put Rayfin Camera Config file inside android camera.
            ShellOut("adb -s " + serial + @" push camera_config.xml /system/etc/camera");

            // Optional install of required software on Rayfin
            if(installSoftware)
            {
                // These install commands use bare file names, which resolve in the ADB working
                // directory.
                ShellOut("adb -s " + serial + @" install samba.apk");
                ShellOut("adb -s " + serial + @" install Mono25.apk");
                ShellOut("adb -s " + serial + @" install mono.apk");
                ShellOut("adb -s " + serial + @" install supersu.apk");
            }

            // The 3000 ms overload returns even if adb does not exit once the device drops off.
            Shell(@"adb -s " + serial + @" reboot", 3000, "ADB");

        }

        /// <summary>
        /// Replaces one 1-based line and rewrites the whole file. A line number past the end throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static void ChangeLine(string newText, string fileName, int line_to_edit)
        {
            string[] arrLine = File.ReadAllLines(fileName);
            arrLine[line_to_edit - 1] = newText;
            File.WriteAllLines(fileName, arrLine);
        }

        public static void Reboot(string serial)
        {
            serial = SanitizeArgument(serial);
            // The one-second timeout means the call returns without waiting for the reboot to
            // finish.
            ShellOut("adb -s " + serial + @" reboot", 1000);
        }

        /// <summary>
        /// Uninstalls the existing package first, then installs the given file from a quoted path.
        /// </summary>
        public static void UpdateRayfinSoftware(string serial, string filename)
        {
            serial = SanitizeArgument(serial);
            RestartADB();
            if (serial.StartsWith("192"))
            {
                ShellOut("adb connect " + serial);
            }
            Shell("adb -s " + serial + " shell pm uninstall SoldeNiaRayfin.SoldeNiaRayfin");
            Shell("adb -s " + serial + " install " + '"' + filename + '"');
        }

        /// <summary>
        /// Same sequence as UpdateRayfinSoftware, applied to the startup service package.
        /// </summary>
        public static void UpdateRayfinService(string serial, string filename)
        {
            serial = SanitizeArgument(serial);
            RestartADB();
            if (serial.StartsWith("192"))
            {
                ShellOut("adb connect " + serial);
            }
            Shell("adb -s " + serial + " shell pm uninstall RayfinStartupService.RayfinStartupService");
            Shell("adb -s " + serial + " install " + '"' + filename + '"');
        }

        /// <summary>
        /// Reads the whole file and writes it back, dropping each CR that is directly followed by
        /// LF. Tracing "a\r\nb": the CR sits at index 1 and index 2 is LF, so "a" is written and
        /// start moves to 2. No further CR is found, so the remainder "\nb" is written, giving
        /// "a\nb".
        /// </summary>
        private static void ConvertToUnixEOL(string fileName)
        {
            byte[] contents = File.ReadAllBytes(fileName);
            using (var fs = File.OpenWrite(fileName))
            {
                var bw = new BinaryWriter(fs);
                int start = 0;
                for (; ; )
                {
                    // Get position of next CR.
                    int index = Array.IndexOf(contents, (byte)13, start);
                    // Last CR in file
                    if (index < 0)
                        break;
                    // Only CR+LF pairs are collapsed, and the LF stays as the start of the next
                    // chunk.
                    if (contents[index + 1] == 10)
                    {
                        bw.Write(contents, start, index - start);
                        // Start writing right after CR
                        start = index + 1;
                    }
                }
                // Writes whatever follows the last removed CR.
                bw.Write(contents, start, contents.Length - start);
                // Shrink file to new length.
                fs.SetLength(fs.Position);
            }

        }
        
        // Password the samba setup gives the camera's file share
        public static string SambaPassword { get; set; } = "password";

        /// <summary>
        /// Scripts the Samba app's setup screens with taps at fixed screen coordinates and key
        /// events, then rewrites its config through UpdateSambaMounts. The fixed pauses exist
        /// because each input command returns before the UI reacts, so the taps only line up with
        /// one screen layout and timing. bypassInstall skips the uninstall and reinstall but keeps
        /// the whole UI sequence.
        /// </summary>
        public static void UpdateSamba(string serial, string filename, string deviceName, bool bypassInstall = false)
        {
            serial = SanitizeArgument(serial);
            deviceName = SanitizeArgument(deviceName);
            
            // Waking the screen first lets the taps that follow reach the app instead of a
            // sleeping display.
            ShellOut("adb -s " + serial + " shell input keyevent KEYCODE_WAKEUP");
            ShellOut("adb -s " + serial + " shell settings put global policy_control immersive.full=");
            if (!bypassInstall)
            {
                // Remove current Samba
                ShellOut("adb -s " + serial + " shell pm uninstall com.funkyfresh.samba");

                // The path is quoted, so file names with spaces reach adb install as one argument.
                ShellOut("adb -s " + serial + " install " + '"' + filename + '"');
            }

            //Click through EULA
            ShellOut("adb -s " + serial + " shell monkey -p com.funkyfresh.samba -c android.intent.category.LAUNCHER 1");
            // The longer pause gives the app time to launch from the monkey event before the first
            // tap.
            System.Threading.Thread.Sleep(6000);
            Shell("adb -s " + serial + " shell input tap 540 1775");
            System.Threading.Thread.Sleep(750);
            Shell("adb -s " + serial + " shell input tap 1040 1880");
            System.Threading.Thread.Sleep(750);

            // Click on edit text field.
            Shell("adb -s " + serial + " shell input tap 274 1800");
            System.Threading.Thread.Sleep(750);
            // Replaceable password control
            Shell("adb -s " + serial + " shell input tap 200 200");
            System.Threading.Thread.Sleep(750);
            // type password
            Shell("adb -s " + serial + " shell input text " + SanitizeArgument(SambaPassword));
            System.Threading.Thread.Sleep(750);
            Shell("adb -s " + serial + " shell input keyevent 66");
            System.Threading.Thread.Sleep(750);
            Shell("adb -s " + serial + " shell input keyevent 66");
            System.Threading.Thread.Sleep(750);
            // Click on edit workgroup
            Shell("adb -s " + serial + " shell input tap 150 300");
            System.Threading.Thread.Sleep(750);
            Shell("adb -s " + serial + " shell input text soldenia");
            System.Threading.Thread.Sleep(750);
            Shell("adb -s " + serial + " shell input keyevent 66");
            System.Threading.Thread.Sleep(750);
            Shell("adb -s " + serial + " shell input keyevent 66");
            System.Threading.Thread.Sleep(750);
            // Click on SoldeNia Rayfin Name
            Shell("adb -s " + serial + " shell input tap 250 500");
            System.Threading.Thread.Sleep(750);
            Shell("adb -s " + serial + " shell input text " + deviceName);
            System.Threading.Thread.Sleep(750);
            Shell("adb -s " + serial + " shell input keyevent 66");
            System.Threading.Thread.Sleep(750);
            Shell("adb -s " + serial + " shell input keyevent 66");
            System.Threading.Thread.Sleep(750);


            // Click "Next" - Subnet Mask
            Shell("adb -s " + serial + " shell input tap 958 730");
            System.Threading.Thread.Sleep(750);

            // Click wifi
            Shell("adb -s " + serial + " shell input tap 320 900");
            System.Threading.Thread.Sleep(750);

            // Click WiFi icon to put Samba into "wait for internal storage mode"
            Shell("adb -s " + serial + " shell input tap 1330 518");
            System.Threading.Thread.Sleep(1500);
            // Together with the next loop this sends the same key fifteen times, 300 ms apart, to
            // move focus before the submit key below.
            for (int i = 0; i < 9; i++)
            {
                Shell("adb -s " + serial + " shell input keyevent 20");
                System.Threading.Thread.Sleep(300);
            }

            for (int i = 0; i < 6; i++)
            {
                Shell("adb -s " + serial + " shell input keyevent 20");
                System.Threading.Thread.Sleep(300);
            }

            // Click Submit to continue re-run Samba
            Shell("adb -s " + serial + " shell input keyevent 62");
            System.Threading.Thread.Sleep(300);

            // Restart Samba
            Shell("adb -s " + serial + " shell am force-stop com.funkyfresh.samba");
            // Waits after the force-stop so the relaunch below starts a fresh instance.
            System.Threading.Thread.Sleep(1500);
            ShellOut("adb -s " + serial + " shell monkey -p com.funkyfresh.samba -c android.intent.category.LAUNCHER 1");
            System.Threading.Thread.Sleep(4000);

            // Stop Samba
            Shell("adb -s " + serial + " shell input tap 970 200");
            System.Threading.Thread.Sleep(2500);

            // Revert back to original samba mounts.
            Shell("adb -s " + serial + " shell input tap 950 800");
            System.Threading.Thread.Sleep(2500);

            // Send app to background and then close completly.
            Shell("adb -s " + serial + " shell input keyevent 3");
            System.Threading.Thread.Sleep(2500);
            Shell("adb -s " + serial + " shell keyevent 3");

            // The config rewrite runs last, after the UI steps have left the app stopped and in
            // the background.
            UpdateSambaMounts(serial);

        }
        /// <summary>
        /// Stops the Samba service, builds smb.conf from smbTemplate.conf by substituting the
        /// device hostname for CHANGENAME and the first /mnt/expand entry for CHANGEME, pushes the
        /// result and starts the service again. It also creates the Stills and Videos folders under
        /// that storage entry.
        /// </summary>
        private static void UpdateSambaMounts(string serial)
        {
            Shell("adb -s " + serial + " shell su -c ./data/data/com.funkyfresh.samba/files/samba-rc stop");
            string sambaConfig = Directory.GetCurrentDirectory() + @"\ADB\smbTemplate.conf";
            string hostName = ShellOut("adb -s " + serial + " shell getprop net.hostname")[0];
            // Only the first listed volume is used. An empty listing throws on [0].
            string sdCard = ShellOut("adb -s " + serial + " shell ls /mnt/expand")[0];
            string stillsPath = @"mnt/expand/" + sdCard + "/Stills";
            string videosPath = @"mnt/expand/" + sdCard + "/Videos";
            Shell("adb -s " + serial + " shell mkdir " + stillsPath);
            Shell("adb -s " + serial + " shell mkdir " + videosPath);
            string[] smb = File.ReadAllLines(sambaConfig);
            for (int i = 0; i < smb.Length; i++)
            {
                smb[i] = smb[i].Replace("CHANGENAME", hostName);
                smb[i] = smb[i].Replace("CHANGEME", sdCard);
            }
            // The result is written inside the ADB folder so the relative "push smb.conf" on the
            // next line finds it.
            File.WriteAllLines(Directory.GetCurrentDirectory() + @"\ADB\smb.conf", smb);
            ShellOut("adb -s " + serial + " push smb.conf /data/data/com.funkyfresh.samba/files");
            Shell("adb -s " + serial + " shell su  -c ./data/data/com.funkyfresh.samba/files/samba-rc start");
        }


        /// <summary>
        /// Follows the same pattern as UpdateSamba: wake, optional reinstall, launch, two taps,
        /// force-stop, relaunch, then seven timed taps at fixed coordinates and a final home key.
        /// The first launch and stop come before the second run of taps.
        /// </summary>
        public static void UpdateSuperSU(string serial, string filename, bool bypassInstall = false)
        {
            serial = SanitizeArgument(serial);

            ShellOut("adb -s " + serial + " shell input keyevent KEYCODE_WAKEUP");
            ShellOut("adb -s " + serial + " shell settings put global policy_control immersive.full=");
            if (!bypassInstall)
            {
                // Remove current SuperSU
                ShellOut("adb -s " + serial + " shell pm uninstall eu.chainfire.supersu");

                ShellOut("adb -s " + serial + " install " + '"' + filename + '"');
            }

            // Enable super since to display by issuing a first time start of supersu
            ShellOut("adb -s " + serial + " shell monkey -p eu.chainfire.supersu -c android.intent.category.LAUNCHER 1");
            // Each pause gives the previous launch or tap time to update the screen before the
            // next coordinate is sent.
            System.Threading.Thread.Sleep(1500);
            Shell("adb -s " + serial + " shell input tap 535 1670");
            System.Threading.Thread.Sleep(750);
            Shell("adb -s " + serial + " shell input tap 1245 595");
            System.Threading.Thread.Sleep(750);
            // Close the application
            Shell("adb -s " + serial + " shell am force-stop eu.chainfire.supersu");
            System.Threading.Thread.Sleep(750);

            //Do work
            ShellOut("adb -s " + serial + " shell monkey -p eu.chainfire.supersu -c android.intent.category.LAUNCHER 1");
            System.Threading.Thread.Sleep(1500);
            Shell("adb -s " + serial + " shell input tap 1245 595");
            System.Threading.Thread.Sleep(500);
            Shell("adb -s " + serial + " shell input tap 530 610");
            System.Threading.Thread.Sleep(500);
            Shell("adb -s " + serial + " shell input tap 589 81");
            System.Threading.Thread.Sleep(500);
            Shell("adb -s " + serial + " shell input tap 94 813");
            System.Threading.Thread.Sleep(500);
            Shell("adb -s " + serial + " shell input tap 515 522");
            System.Threading.Thread.Sleep(500);
            Shell("adb -s " + serial + " shell input tap 1080 997");
            System.Threading.Thread.Sleep(500);
            Shell("adb -s " + serial + " shell input tap 250 650");
            System.Threading.Thread.Sleep(500);
            // Go back home to finish.
            Shell("adb -s " + serial + " shell input keyevent 3");
        }

        /// <summary>
        /// Remounts /system writable, deletes the Launcher3 folder under /system/app, launches the
        /// Samba app, installs software.apk from the ADB folder, then reboots after five seconds.
        /// </summary>
        public static void RemoveLauncher3(string serial)
        {
            serial = SanitizeArgument(serial);
            Shell("adb -s " + serial + " shell mount -o rw,remount /system");
            Shell("adb -s " + serial + " shell rm -r /system/app/Launcher3");
            ShellOut("adb -s " + serial + " shell monkey -p com.funkyfresh.samba -c android.intent.category.LAUNCHER 1");
            ShellOut("adb -s " + serial + " install software.apk");
            System.Threading.Thread.Sleep(5000);
            Shell("adb -s " + serial + " shell reboot");
        }

        /// <summary>
        /// Connects with a five-second cap, then reports success if any "adb devices" line starts
        /// with the address text, such as "&lt;ip&gt;:5555\tdevice".
        /// </summary>
        public static bool ConnectToIP(IPAddress ip)
        {
            Shell("adb connect " + ip.ToString(), 5000);
            System.Threading.Thread.Sleep(500);
            List<string> results = ShellOut("adb devices");


            foreach (string line in results)
            {
                if (line.StartsWith(ip.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the file to Temp\&lt;guid&gt;.zip under the current directory, then searches that
        /// copy's manifest for target. The .zip name satisfies CheckApkName's extension test
        /// whatever the source was called. A failed copy returns false.
        /// </summary>
        public static bool CheckApp(string target, Uri location, string name = "")
        {
            Guid unique = Guid.NewGuid();
            String tempFolder = System.IO.Directory.GetCurrentDirectory() + @"\Temp";
            DirectoryInfo directory = Directory.CreateDirectory(tempFolder);
            try
            {
                File.Copy(location.LocalPath, tempFolder + string.Format(@"\{0}.zip", unique));
            }
            catch
            {
                Console.WriteLine("APK missing?  Could not copy an empty file?");
                return false;
            }
            if (CheckApkName(new Uri(tempFolder + string.Format(@"\{0}.zip", unique)), target) && directory.Exists)
            {
                return true;
            }
            else
                return false;
        }

        #region "PRIVATE METHODS"
       
        /// <summary>
        /// Requires a .zip or .apk name, extracts the archive's AndroidManifest.xml (matched
        /// case-insensitively) to a new GUID-named file beside the archive, and reports whether its
        /// text contains target. Archives without a manifest, or data that is not a zip, give
        /// false. Other I/O errors propagate.
        /// </summary>
        private static bool CheckApkName(Uri location, string target)
        {
            Uri manifestlocation = null;
            Guid unique = Guid.NewGuid();

            if (!location.ToString().EndsWith(".zip") && !location.ToString().EndsWith(".apk"))
            {
                throw new Exception("NOT A VALID RSU File");
            }

            // This will throw an exception if the file copied over is empty!
            try
            {
                // ZipFile.OpenRead throws InvalidDataException for empty or non-zip data, which
                // the catch below turns into false.
                using (ZipArchive archive = ZipFile.OpenRead(location.LocalPath))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // Find manifest file for .apk

                        if (entry.FullName.Equals("AndroidManifest.xml", StringComparison.OrdinalIgnoreCase))
                        {
                            manifestlocation = new Uri(Path.Combine(Directory.GetParent(location.LocalPath).ToString(), unique.ToString()));
                            entry.ExtractToFile(manifestlocation.LocalPath);
                            break;
                        }
                    }
                    if (manifestlocation == null)
                    {
                        return false;
                    }
                }
            }
            catch (InvalidDataException ide)
            {
                return false;
            }

            // Encoding.Unicode reads each byte pair as one character. The target is therefore
            // found only where it is stored as UTF-16 little-endian text starting on an even byte
            // offset.
            string manifesttext = FileToString(manifestlocation, Encoding.Unicode);

            // Does this apk have the names we are looking for?
            if (manifesttext.Contains(target))
            {
                return true;
            }
            else
                return false;
        }

        private static string FileToString(Uri filename, Encoding encoding)
        {
            // Opens the file read-only and decodes it with the given encoding. Both the stream and
            // the reader are disposed before returning.
            using (FileStream fsSource = new FileStream(filename.LocalPath,
                            FileMode.Open, FileAccess.Read))
            using (StreamReader reader = new StreamReader(fsSource, encoding))
            {
                return reader.ReadToEnd();
            }
        }

        #endregion

        /// <summary>
        /// True when "sm list-disks" prints at least one line. No output, including an adb failure
        /// that only writes errors, gives false.
        /// </summary>
        public static bool CheckForSD(string serial)
        {
            serial = SanitizeArgument(serial);
            if (ShellOut("adb -s " + serial + " shell sm list-disks").Count < 1)
            {
                return false;
            }
            return true;
        }
    }
}
