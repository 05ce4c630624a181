/*
 * Drives the adb command-line tool to manage network-connected Android devices: connecting,
 * installing packages, pushing and pulling files, reading and repartitioning SD storage, and
 * streaming the screen. Each command runs as a short-lived child process started from binaryPath.
 * The Execute helpers hold ProcessLock, so those processes run one after another. Most public
 * methods first call EstablishConnection. It reads the 'adb devices' list through GetDevices,
 * restarts the adb server when the target shows as offline, and runs 'adb connect' on port 5555
 * until the device appears or the retries run out. Commands then target the device with '-s <ip>',
 * and the secure pushes compare a local MD5 with the device's md5sum output.
 */
using SymeBex.Enums;
using SymeBex.Extras.Helpers;
using SymeBex.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace SymeBex.Extras.Communicators
{
    public static class ADB
    {
        /// <summary>
        /// Number of data bytes sent in each echo command by SendBytes; every byte becomes a '\x'
        /// escape followed by its hex text.
        /// </summary>
        private const int BufferSize = 256;

        /// <summary>
        /// TCP port added to the address in 'adb connect'. Entries in 'adb devices' show it after
        /// the colon, and GetDevices strips it.
        /// </summary>
        private const int Port = 5555;

        private static readonly string BinaryName = OperatingSystem.IsWindows() ? "adb.exe" : "adb";

        /// <summary>
        /// Binary run by every helper; FindBinary replaces it when a candidate directory holds
        /// BinaryName. Off Windows the bare name is handed to Process, which then searches the
        /// PATH.
        /// </summary>
        private static string binaryPath = OperatingSystem.IsWindows() ? @"C:\SoldeNia Rayfin Control\SoldeNiaSoftwareUpdate\adb.exe" : BinaryName;

        /// <summary>
        /// Number of connection attempts made when no retry count is given
        /// </summary>
        private static readonly int MaxRetry = 3;

        private static Process adb = new Process();

        /// <summary>
        /// Shared by Execute, ExecuteAndReturn, ExecuteRawAndReturn and ExecuteAndOutputToConsole,
        /// so their adb processes never overlap. SendBytes and StartStream start their processes
        /// without it.
        /// </summary>
        private static object ProcessLock = new object();

        public static void Disconnect()
            => Execute("disconnect");

        public static void Disconnect(string address)
            => Execute("disconnect " + address);

        /// <summary>
        /// Sets the local file location of the ADB binary used by this API.
        /// </summary>
        /// <param name="locations">Directories to search for the ADB binary. (file named "adb.exe")</param>
        public static void FindBinary(IEnumerable<string> locations)
        {
            // The first directory in enumeration order that contains the binary wins. If none
            // does, binaryPath keeps its previous value.
            foreach(var location in locations)
            { 
                if (File.Exists(Path.Combine(location, BinaryName)))
                {
                    binaryPath =  Path.Combine(location, BinaryName);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns true once adb lists the device as online. A maxRetries of 0 means the default of
        /// three attempts. The timeout is given in milliseconds to each 'adb connect', and 0 waits
        /// for it to finish.
        /// </summary>
        public static bool EstablishConnection(IPAddress ip, int maxRetries = 0, int timeout = 0)
        {
            // Fast path: a device already listed online needs no connect. If it is listed offline,
            // Preconnection restarts the adb server and returns false, so control falls into the
            // retry loop.
            if (Preconnection(ip))
                return true;

            var result = false;
            var retries = 0;

            if (maxRetries == 0)
                maxRetries = MaxRetry;

            // Each round re-reads the device list before connecting, so a connect made in the
            // previous round is picked up here. Only connect attempts are counted; with the
            // default of 3, at most three 'adb connect' runs happen.
            while (!result && retries < maxRetries)
            {
                result = Preconnection(ip);
                if (!result)
                {
                    Connect(ip, timeout);
                    retries++;
                }
            }

            return result;
        }

        /// <summary>
        /// Repartitions the SD card through Android's storage manager. Only Mixed and exFAT are
        /// accepted, and any other type throws before the device is touched. The result is read
        /// back with GetStorageType and must equal the requested type, otherwise
        /// InvalidDataException is thrown.
        /// </summary>
        public static void FormatMedia(IPAddress address, RayfinExternalStorageType type)
        {
            if (!type.Equals(RayfinExternalStorageType.Mixed) && !type.Equals(RayfinExternalStorageType.exFAT))
                throw new NotImplementedException("Not yet implemented, currently only mixed type is supported");

            // The first line of 'sm list-disks' is used as the disk id; no output means no card.
            var disks = Shell(address, "sm list-disks").FirstOrDefault();
            if (string.IsNullOrEmpty(disks))
                throw new InvalidOperationException("Camera doesn't contain a SD card.");

            // exFAT is requested as a 'public' partition and Mixed as its lowercased enum name;
            // the last argument is passed through unchanged.
            Shell(address, $"sm partition {disks} {(type == RayfinExternalStorageType.exFAT ? "public" : type.ToString().ToLower())} {10}");

            var newType = GetStorageType(address);

            if (newType != type)
                throw new InvalidDataException("There was a problem formatting the storage, please power cycle and try again.");
        }

        /// <summary>
        /// Returns the device path for one storage type. Public is looked up under /mnt/media_rw
        /// and any other non-Mixed type under /mnt/expand, and the base is joined with the first
        /// entry 'ls' lists there. For example, an entry ABCD-1234 gives /mnt/media_rw/ABCD-1234.
        /// </summary>
        public static string GetMountPoint(IPAddress address, RayfinExternalStorageType type)
        {
            if (type == RayfinExternalStorageType.Mixed)
                throw new NotImplementedException("If you want to get both storage types you can call this method twice");

            var basePath = type.Equals(RayfinExternalStorageType.Public) ? @"/mnt/media_rw" : @"/mnt/expand";

            var path = Shell(address, $"ls {basePath}").FirstOrDefault();
            if (string.IsNullOrEmpty(path))
                throw new InvalidDataException("Could not find mount point at " + basePath);

            return $"{basePath}/{path}";

        }

        /// <summary>
        /// Works out the card layout from the volumes Android reports for the first listed disk. It
        /// returns Mixed, exFAT or Private, and never Public.
        /// </summary>
        public static RayfinExternalStorageType GetStorageType(IPAddress address)
        {
            EstablishConnection(address);

            // Matches lines such as 'disk:179,64' and captures the first number, here 179. The
            // volume list is then searched for 'public:179' and 'private:179'.
            var diskRegex = new Regex(@"disk\:(\d+)\,\d+");
            var disks = Shell(address, "sm list-disks").FirstOrDefault();
            // A null first line is matched as an empty string, so the no-card case reaches the
            // exception below.
            var diskMatch = diskRegex.Match(disks ?? string.Empty);

            if (!diskMatch.Success)
                throw new InvalidOperationException("No SD card was detected in camera!");

            var diskId = int.Parse(diskMatch.Groups[1].Value);
            var diskPublic = Shell(address, $"sm list-volumes | grep public:{diskId}").FirstOrDefault();
            var diskPrivate = Shell(address, $"sm list-volumes | grep private:{diskId}").FirstOrDefault();
            bool hasPublic = !string.IsNullOrEmpty(diskPublic);
            bool hasPrivate = !string.IsNullOrEmpty(diskPrivate);

            // Both volume kinds on one disk give Mixed. One kind alone decides the type, and
            // neither kind means a card is present but not mounted.
            if (hasPublic && hasPrivate)
                return RayfinExternalStorageType.Mixed;
            
            // A public volume alone is the exFAT card the ROM update needs
            if (hasPublic)
                return RayfinExternalStorageType.exFAT;

            if (hasPrivate)
                return RayfinExternalStorageType.Private;

            throw new InvalidDataException("Rayfin SD card is not mounted.");
        }

        /// <summary>
        /// Installs a local APK with 'adb install'. forceInstall adds -r, which lets adb replace an
        /// already installed package. EstablishConnection runs here and again inside Execute.
        /// </summary>
        public static void Install(FileInfo apk, IPAddress ip, bool forceInstall = false)
        {
            EstablishConnection(ip);
            if (!forceInstall)
                Execute($"install \"{apk.ToString()}\"", ip);
            else Execute($"install -r \"{apk.ToString()}\"", ip);
        }

        public static void InstallRayfinAPK(IPAddress ip, FileInfo apk)
        {
            EstablishConnection(ip);
            // Installs only when CheckApp returns true for the package name and the file's URI.
            // Otherwise InvalidDataException is thrown and nothing is sent to the device.
            if (RayfinHelper.CheckApp("SoldeNiaRayfin.SoldeNiaRayfin", new Uri(apk.FullName), ""))
                Execute($"install \"{apk.ToString()}\"", ip);
            else
                throw new InvalidDataException("Could not install software, Corrupt Rayfin package");
        }

        public static void KillServer()
            => ExecuteAndReturn("kill-server");

        /// <summary>
        /// Copies a device path into the local directory. This builds the -s option itself and uses
        /// the timeout-only Execute, so the connection step runs once.
        /// </summary>
        public static void Pull(string path, DirectoryInfo destination, IPAddress ip, int timeout = 0)
        {
            EstablishConnection(ip);
            Execute($"-s {ip} pull \"{path}\" \"{destination.FullName}\"", timeout);
        }

        public static List<Device> Devices()
        {
            return GetDevices();
        }

        /// <summary>
        /// Pushes to destination/filename, so destination names a remote directory. PushFull below
        /// treats destination as the full remote file path instead.
        /// </summary>
        [Obsolete("Push is deprecated, please use SecurePush instead.")]
        public static void Push(FileInfo file, string destination, IPAddress ip, int timeout = 0)
        {
            EstablishConnection(ip);
            Execute($"-s {ip} push \"{file.FullName}\" \"{destination}/{file.Name}\"", timeout);
        }

        [Obsolete("Push is deprecated, please use SecurePush instead.")]
        public static void Push(DirectoryInfo dir, string destination, IPAddress ip, int timeout = 0)
        {
            EstablishConnection(ip);
            Execute($"-s {ip} push \"{dir.FullName}\" \"{destination}\"", timeout);
        }

        [Obsolete("PushFull is deprecated, please use SecurePush instead.")]
        public static void PushFull(FileInfo file, string destination, IPAddress ip, int timeout = 0)
        {
            EstablishConnection(ip);
            Execute($"-s {ip} push \"{file.FullName}\" \"{destination}\"", timeout);
        }

        public static void Reboot(IPAddress ip)
            => Execute(@"reboot", ip);

        /// <summary>
        /// Ends every process named adb.exe, then runs kill-server and start-server. Preconnection
        /// calls this when its device is listed offline.
        /// </summary>
        public static void Restart()
        {
            KillAll();
            KillServer();
            StartServer();
        }

        /// <summary>
        /// Waits at most 2500 ms for the adb client to return.
        /// </summary>
        public static void Root(IPAddress ip)
            => Execute(@"root", ip, 2500);

        /// <summary>
        /// The output lines are ignored; the next Preconnection check decides whether the connect
        /// worked.
        /// </summary>
        private static void Connect(IPAddress target, int timeout = 0)
            => ExecuteAndReturn($"connect {target}:{Port}", timeout);   

        private static List<Device> GetDevices()
        {
            var result = ExecuteAndReturn($"devices");
            var list = new List<Device>();

            foreach (var line in result)
            {
                if (line.Contains("::"))
                { 
                    var address = IPAddress.Parse(line.Split('\t')[0]);
                    list.Add(new Device(address, line.Contains("offline")));
                }
                else if (line.Contains(":"))
                {
                    var address = IPAddress.Parse(line.Split(':')[0]);
                    list.Add(new Device(address, line.Contains("offline")));
                }
            }

            return list;
        }

        /// <summary>
        /// Returns true only when ip is in the device list and online. An offline match triggers
        /// Restart and the scan goes on, so the method then returns false unless a later entry for
        /// the same address is online.
        /// </summary>
        private static bool Preconnection(IPAddress ip)
        {
            foreach (var device in GetDevices())
            {
                if (device.Address.Equals(ip))
                {
                    if (device.Offline)
                        Restart();
                    else
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Connects first, then runs the command against that device with -s and returns its stdout
        /// lines.
        /// </summary>
        private static List<string> Execute(string command, IPAddress ip, int timeout = 0)
        {
            EstablishConnection(ip);
            return ExecuteAndReturn($"-s {ip} {command}", timeout);
        }

        private static void Execute(string command)
            => Execute(command, 0);

        /// <summary>
        /// Output is not redirected, so adb prints straight to this process's console. A positive
        /// timeout stops the wait after that many milliseconds but does not end the adb process.
        /// </summary>
        private static void Execute(string command, int timeout)
        {
            lock (ProcessLock)
            {
                using Process adbProcess = new Process();
                adbProcess.StartInfo.FileName = binaryPath;
                adbProcess.StartInfo.Arguments = $"{command}";
                adbProcess.StartInfo.CreateNoWindow = true;
                adbProcess.StartInfo.UseShellExecute = false;
                adbProcess.Start();

                if (timeout > 0)
                    adbProcess.WaitForExit(timeout);
                else
                    adbProcess.WaitForExit();
            }
        }

        /// <summary>
        /// Streams adb's stdout and stderr to the console as lines arrive, and prints a completion
        /// line after adb exits. With useSameLine, each line starts with a carriage return and
        /// three spaces, so each line overwrites the one before it.
        /// </summary>
        private static void ExecuteAndOutputToConsole(string command, bool useSameLine = true)
        {
            lock (ProcessLock)
            {
                using Process adbProcess = new Process();

                adbProcess.StartInfo.FileName = binaryPath;
                adbProcess.StartInfo.Arguments = $"{command}";
                adbProcess.StartInfo.CreateNoWindow = false;
                adbProcess.StartInfo.RedirectStandardOutput = true;
                adbProcess.StartInfo.RedirectStandardError = true;
                adbProcess.StartInfo.UseShellExecute = false;

                StringBuilder output = new StringBuilder();
                StringBuilder error = new StringBuilder();

                using (AutoResetEvent outputWaitHandle = new AutoResetEvent(false))
                using (AutoResetEvent errorWaitHandle = new AutoResetEvent(false))
                {
                    adbProcess.OutputDataReceived += (sender, e) =>
                    {
                        if (e.Data == null)
                        {
                            outputWaitHandle.Set();
                        }
                        else
                        {
                            Console.Write(useSameLine ? "\r   " + e.Data : e.Data + "\n");
                        }
                    };

                    adbProcess.ErrorDataReceived += (sender, e) =>
                    {
                        if (e.Data == null)
                        {
                            errorWaitHandle.Set();
                        }
                        else
                        {
                            Console.Write(useSameLine ? "\r   " + e.Data : e.Data + "\n");
                        }
                    };

                    adbProcess.Start();

                    adbProcess.BeginOutputReadLine();
                    adbProcess.BeginErrorReadLine();

                    adbProcess.WaitForExit();

                    Console.WriteLine("\nTransfer completed");
                }
            }
        }

        /// <summary>
        /// Runs adb and returns its stdout as lines, collected by the async handler. A null Data
        /// marks the end of the stream and is not added. Stderr is not redirected, so error text
        /// goes to the console rather than into the result.
        /// </summary>
        private static List<string> ExecuteAndReturn(string command, int timeout = 0) 
        {
            
            lock (ProcessLock)
            {
                using Process adbProcess = new Process();
                List<string> result = new List<string>();

                adbProcess.StartInfo.FileName = binaryPath;
                adbProcess.StartInfo.Arguments = $"{command}";
                adbProcess.StartInfo.CreateNoWindow = true;
                adbProcess.StartInfo.RedirectStandardOutput = true;
                adbProcess.StartInfo.UseShellExecute = false;
                adbProcess.OutputDataReceived += (sender, e) =>
                {
                    if (e.Data != null)
                        result.Add(e.Data);
                };

                adbProcess.Start();
                adbProcess.BeginOutputReadLine();

                // The parameterless WaitForExit also waits until the async output is fully read.
                // The timed overload does not, so with a timeout the list can still be filling
                // when it is returned.
                if (timeout > 0)
                    adbProcess.WaitForExit(timeout);
                else
                    adbProcess.WaitForExit();

                return result;
            }
        }

        private static byte[] ExecuteRawAndReturn(string command, int timeout = 0)
        {

            lock (ProcessLock)
            {
                using Process adbProcess = new Process();
                MemoryStream result = new MemoryStream();

                adbProcess.StartInfo.FileName = binaryPath;
                adbProcess.StartInfo.Arguments = $"{command}";
                adbProcess.StartInfo.CreateNoWindow = true;
                adbProcess.StartInfo.RedirectStandardOutput = true;
                adbProcess.StartInfo.UseShellExecute = false;


                adbProcess.Start();
                // The read blocks until adb closes its stdout, so the timeout below only limits
                // the wait for exit after the output has ended.
                adbProcess.StandardOutput.BaseStream.CopyTo(result);

                if (timeout > 0)
                    adbProcess.WaitForExit(timeout);
                else
                    adbProcess.WaitForExit();


                return result.ToArray();
            }
        }

        private static void KillAll()
        {
            SystemCommandHelper.CloseAllProcesses("adb.exe");
        }

        private static List<string> Shell(string command)
            => ExecuteAndReturn("shell \"" + command + "\"");

        /// <summary>
        /// Unlike the public overload below, this one does not call EstablishConnection itself.
        /// </summary>
        private static List<string> Shell(IPAddress address, string command)
            => ExecuteAndReturn($" -s {address} shell \"{command}\"");

        /// <summary>
        /// Connects first, wraps the command in double quotes for the device shell, and returns the
        /// output lines.
        /// </summary>
        public static List<string> Shell(string command, IPAddress target, int timeout = 0)
            => Execute("shell \"" + command + "\"", target, timeout);

        public static void StartServer()
            => ExecuteAndReturn("start-server");

        /// <summary>
        /// Starts the caller's process as a long-running screenrecord that writes raw H.264 to
        /// stdout. The caller owns the process and reads its StandardOutput. A failed connection is
        /// only reported on the console, and the process is started anyway.
        /// </summary>
        public static void StartStream(Process process, IPAddress target, int width, int height, int bitrate)
        {
            if (!EstablishConnection(target))
                Console.WriteLine("Could not connect to ADB to start stream.");

            // A time limit of 31536000 seconds is 365 days. The trailing '-' sends the recording
            // to stdout instead of a file.
            var command = $"-s {target} exec-out screenrecord --size={width}x{height} --bit-rate={bitrate} --time-limit=31536000 --output-format=h264 -";

            process.StartInfo.FileName = binaryPath;
            process.StartInfo.Arguments = command;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.UseShellExecute = false;
            process.Start();
        }

        public static void Uninstall(string package, IPAddress ip)
        {
            EstablishConnection(ip);
            Shell($"pm uninstall {package}", ip);
        }

        /// <summary>
        /// Returns the first output line with trailing whitespace removed. First throws
        /// InvalidOperationException when adb prints nothing, and no connection step runs here.
        /// </summary>
        public static string GetProp(string key, IPAddress ip)
            => ExecuteAndReturn($"-s {ip} shell getprop {key}").First().TrimEnd();

        /// <summary>
        /// Uses the Execute overload that captures no output and does not connect first.
        /// </summary>
        public static void SetProp(string key, string value, IPAddress ip)
        {
            Execute($"-s {ip} shell \"setprop {key} {value} \"", 0);
        }

        public static byte[] ShellRaw(IPAddress address, string command)
            => ExecuteRawAndReturn($" -s {address} shell \"{command}\"");

        /// <summary>
        /// Pushes one file and checks it by MD5. The local hash is computed first; after 'adb
        /// push', the device's md5sum is compared with it regardless of case. A mismatch or no
        /// md5sum output throws InvalidDataException. A failed connection, tried with a 1000 ms
        /// limit per connect, throws ApplicationException before anything is sent.
        /// </summary>
        public static void SecurePush(FileInfo file, string destination, IPAddress ip, int timeout = 0, bool printToConsole = true) 
        {
            var originalChecksum = string.Empty;
            var fileInBytes = File.ReadAllBytes(file.FullName);
            using (MD5 md5 = MD5.Create())
            {
                // Spaces are stripped from the hex text so it compares directly with the first
                // field of the md5sum output.
                originalChecksum = Strings.ByteArrayToHexString(md5.ComputeHash(fileInBytes)).Replace(" ", String.Empty);
            }
            if (!EstablishConnection(ip, timeout: 1000))
                throw new ApplicationException("Could not connect to device.");

            // Shared with the console task below. Setting it after the push stops the dot
            // animation at its next check, at most one 300 ms delay later.
            bool transferComplete = false;

            if (printToConsole)
            {

                int waitTime = 300;
                // Background task that is not awaited. It redraws 'Pushing file <destination>'
                // with one to four dots every 300 ms, first blanking the line with 20 plus
                // destination-length spaces.
                Task.Run(async () =>
                {
                    while (!transferComplete)
                    {
                        Console.Write("\r" + new string(' ', 20 + destination.Length));
                        Console.Write("\rPushing file " + destination + " .");
                        await Task.Delay(waitTime);
                        if (transferComplete) break;

                        Console.Write("\rPushing file " + destination + " ..");
                        await Task.Delay(waitTime);
                        if (transferComplete) break;

                        Console.Write("\rPushing file " + destination + " ...");
                        await Task.Delay(waitTime);
                        if (transferComplete) break;

                        Console.Write("\rPushing file " + destination + " ....");
                        await Task.Delay(waitTime);
                    }
                });
            }
            
            // Uses the Execute overload with no capture, so adb's own push output reaches the
            // console; timeout limits only how long this waits.
            Execute($"-s {ip} push \"{file.FullName}\" \"{destination}\"", timeout);

            transferComplete = true;
            if (printToConsole)
                Console.Write("\nFile transfer complete, validating checksum... ");


            var remoteChecksum = ExecuteAndReturn($"-s {ip} shell md5sum \"{destination}\"").FirstOrDefault();
            // md5sum prints the hash, then the path, so the first space-separated field is the
            // hash. With no output, FirstOrDefault gives null, Split throws, and the catch reports
            // it as the same checksum failure.
            try
            {
                remoteChecksum = remoteChecksum.Split(' ').First();
            }
            catch
            {
                throw new InvalidDataException("ADB file transfer failed, checksums did not match");
            }

            if (!originalChecksum.Equals(remoteChecksum, StringComparison.InvariantCultureIgnoreCase))
            {
                if (printToConsole)
                    Console.Write($"did not match -> {remoteChecksum.ToUpper()} -> {originalChecksum.ToUpper()}\n");
                throw new InvalidDataException("ADB file transfer failed, checksums did not match");
            } else
            {
                if (printToConsole)
                    Console.Write("matched\n");
            }
        }

        public static void SecurePush(DirectoryInfo dir, string destination, IPAddress ip, int timeout = 0, bool printToConsole = true)
        {
            // A missing local directory returns without pushing or reporting anything.
            if (!Directory.Exists(dir.FullName))
                return;

            foreach (var file in Directory.GetFiles(dir.FullName))
            {
                var fileInfo = new FileInfo(file);
                // Adds '/' only when needed: for a.bin, both '/sdcard/x' and '/sdcard/x/' give
                // '/sdcard/x/a.bin'.
                var newDest = destination + (destination.EndsWith("/") ? string.Empty : "/") + fileInfo.Name;
                if (printToConsole)
                    Console.WriteLine($"Transferring file: {fileInfo.Name}");

                // Per-file pushes run with printToConsole false, so only the name line is shown. A
                // mismatch still throws and stops the rest of the tree.
                SecurePush(fileInfo, newDest, ip, timeout, false);
            }

            // Subdirectories recurse after the files, each mapped to destination/name with the
            // same console setting.
            foreach (var subDir in Directory.GetDirectories(dir.FullName))
                SecurePush(new DirectoryInfo(subDir), destination + (destination.EndsWith("/") ? string.Empty : "/") + new DirectoryInfo(subDir).Name, ip, timeout, printToConsole);

        }

        /// <summary>
        /// Writes bytes to a device file without 'adb push'. It opens an interactive adb shell,
        /// sends one echo command per 256-byte chunk, then compares the file's md5sum with the
        /// local hash. A timer prints progress every 125 ms, and a match also prints the average
        /// rate. A mismatch prints 'Transfer Failed!' and throws InvalidDataException.
        /// </summary>
        public static void SendBytes(byte[] data, string destination, IPAddress cameraIP)
        {
            EstablishConnection(cameraIP);

            double TransferStatus = 0;


            //Hash Checking
            var originalChecksum = string.Empty;
            using (MD5 md5 = MD5.Create())
            {
                originalChecksum = Strings.ByteArrayToHexString(md5.ComputeHash(data)).Replace(" ", String.Empty);
            }
            if (string.IsNullOrEmpty(originalChecksum))
                throw new InvalidDataException("The file must not be empty");


            // Transferring.
            int writeNum = data.Length / BufferSize + 1;

            // The chunk count above is length / BufferSize + 1, so 600 bytes gives 3 chunks of
            // 256, 256 and 88. For an exact multiple such as 512, the extra last chunk has size 0
            // and appends an empty string, which leaves the file unchanged.
            int dataLen = data.Length;

            // Print the transfer status every 125 milliseconds.
            var systemTimer = new System.Timers.Timer(125);
            // Runs on a thread-pool thread and reads TransferStatus while the loop below updates
            // it.
            systemTimer.Elapsed += (s, e) => Console.Write("\rTransferring {0}%   ", TransferStatus.ToString("0.0"));
            systemTimer.AutoReset = true;
            systemTimer.Start();


            // Calculate Average Transfer Speed.
            var stopwatch = Stopwatch.StartNew();
            using (var process = new Process())
            {
                process.StartInfo.FileName = binaryPath;
                // No command is given, so adb opens an interactive shell that takes the echo lines
                // from stdin; stdout is not redirected.
                process.StartInfo.Arguments = $"-s {cameraIP} shell";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.Start();
                
                StreamWriter s = process.StandardInput;
                for (int i = 0; i < writeNum; i++)
                {
                    int actual_buffer_size = BufferSize;
                    var last_data_size = dataLen - i * BufferSize;
                    //Continue the process until all of the bytes are transferred.
                    if (last_data_size < BufferSize)
                    {
                        actual_buffer_size = last_data_size;
                    }
                    var start = BufferSize * i;
                    // Sized for four characters per byte plus the two quotes.
                    var strBuilder = new StringBuilder((actual_buffer_size * 4) + 2);
                    strBuilder.Append("'");
                    for (int j = 0; j < actual_buffer_size; j++)
                    {
                        var hex = Strings.ToHexString(data[j + start]);
                        strBuilder.Append(@"\x" + hex);
                    }
                    strBuilder.Append("'");

                    // The first chunk uses '>' so any existing file is truncated, and later chunks
                    // append with '>>'. echo -n -e writes the escaped bytes without a trailing
                    // newline.
                    var executeCommand = "echo -n -e " + strBuilder.ToString() + " " + ((i == 0) ? ">" : ">>") + " " + destination;

                    s.WriteLine(executeCommand);

                    // Dividing by writeNum + 1 keeps the value below 100 until the shell exits.
                    // With 3 chunks it reads 0, 25 and 50 after the writes, then jumps to 100.
                    TransferStatus = Math.Round(((double)i / (double)(writeNum + 1)) * 100.0, 2);
                }
                // Closing stdin ends the shell session, which lets WaitForExit return.
                s.Close();
                process.WaitForExit();
                TransferStatus = 100;
            }
            stopwatch.Stop();
            systemTimer.Stop();
            Console.Write("\rTransferring {0}%   ", TransferStatus.ToString("0.0"));


            //Checksum Output
            var remoteChecksum = Shell($"md5sum {destination}", cameraIP).First().Split(' ').First();
            // The remote hash is the first space-separated field of the private Shell overload's
            // first output line. It is compared with the local hash regardless of case.
            var transferPass = remoteChecksum.Equals(originalChecksum, StringComparison.InvariantCultureIgnoreCase);
            if (transferPass)
            {
                // Bytes per second over the whole shell session, with the elapsed time floored at
                // 1 ms. For example, 600 bytes in 2000 ms gives 300 B/s, printed as 0.3 KB/s.
                var averageTransferSpeed = data.Length / (Math.Max(stopwatch.ElapsedMilliseconds, 1) / 1000.0);
                Console.WriteLine("\tAverage Transfer Rate:  " + ((averageTransferSpeed / 1024.0).ToString("0.0")) + "KB/s");
            }
            Console.WriteLine(transferPass ? "Transfer success!" : "Transfer Failed!");
            if (!transferPass)
                throw new InvalidDataException("ADB file transfer failed, checksums did not match");
        }
    }
}
