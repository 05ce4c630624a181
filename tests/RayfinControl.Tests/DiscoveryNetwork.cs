using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace RayfinControl.Tests
{
    /// <summary>
    /// Two network namespaces joined by a veth pair: the camera stand-in in one, on a seeded folder and behind the camera maker's
    /// MAC prefix, and in the other the programs that look for it, each on a terminal (script) that is typed into as its prompts appear.
    /// </summary>
    public sealed class DiscoveryNetwork : IDisposable
    {
        public const string CameraAddress = "10.47.0.2";

        private static int next;

        private readonly string host;
        private readonly string camera;
        private readonly Process standIn;

        public DiscoveryNetwork()
        {
            string id = Environment.ProcessId + "-" + Interlocked.Increment(ref next);
            host = "rfhost-" + id;
            camera = "rfcamera-" + id;
            Ip("netns", "add", host);
            Ip("netns", "add", camera);
            Ip("-n", host, "link", "add", "rf0", "type", "veth", "peer", "name", "rf1", "netns", camera);
            Ip("-n", camera, "link", "set", "rf1", "address", "58:fc:db:00:00:01");
            Ip("-n", host, "addr", "add", "10.47.0.1/24", "dev", "rf0");
            Ip("-n", camera, "addr", "add", CameraAddress + "/24", "dev", "rf1");
            foreach ((string ns, string link) in new[] { (host, "rf0"), (camera, "rf1") })
            {
                Ip("-n", ns, "link", "set", "lo", "up");
                Ip("-n", ns, "link", "set", link, "up");
                Ip("-n", ns, "route", "add", "224.0.0.0/4", "dev", "lo");
            }

            Root = Directory.CreateTempSubdirectory("camera").FullName;
            Write("/system/build.prop", "ro.product.model=IvoryR7\nro.serialno=0042\nro.build.display.id=4.1.2\n");
            Write("/usr/www/bin/ewbms", string.Concat(Enumerable.Repeat("#\n", 23)) + "R7\n");
            Write("/system/priv-app/Rayfin/old.apk", "old");
            Directory.CreateDirectory(Path("/data/local/tmp"));

            standIn = Start("netns", "exec", camera, "dotnet", System.IO.Path.Combine(AppContext.BaseDirectory, "RayfinCamera.dll"), Root, CameraAddress);
            standIn.StandardOutput.ReadLine();
        }

        public string Root { get; }

        public string Path(string devicePath) => System.IO.Path.Combine(Root, devicePath.TrimStart('/'));

        /// <summary>
        /// Runs a program of the tests' folder (its .dll, then its arguments) in the searching namespace; each answer is typed once its prompt is printed.
        /// </summary>
        public (string Output, int ExitCode) Run(string[] command, params (string Prompt, string Answer)[] answers)
        {
            string line = "dotnet " + string.Join(" ", command.Select((a, i) => "'" + (i == 0 ? System.IO.Path.Combine(AppContext.BaseDirectory, a) : a) + "'"));
            using (Process process = Start("netns", "exec", host, "script", "-qec", line, "/dev/null"))
            using (CancellationTokenSource timeout = new CancellationTokenSource(TimeSpan.FromMinutes(2)))
            using (timeout.Token.Register(() => process.Kill(true)))
            {
                StringBuilder output = new StringBuilder();
                char[] buffer = new char[4096];
                int read, answered = 0, from = 0;
                while ((read = process.StandardOutput.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Append(buffer, 0, read);
                    int at = answered < answers.Length ? output.ToString().IndexOf(answers[answered].Prompt, from, StringComparison.Ordinal) : -1;
                    if (at >= 0)
                    {
                        from = at + answers[answered].Prompt.Length;
                        process.StandardInput.Write(answers[answered++].Answer);
                        process.StandardInput.Flush();
                    }
                }

                process.WaitForExit();
                return (UpdaterProcess.WithoutTerminalEscapes(output.ToString()), process.ExitCode);
            }
        }

        /// <summary>
        /// Runs a program of the tests' folder in the searching namespace with its input redirected, as a windowed program has it.
        /// </summary>
        public string Exec(params string[] command)
        {
            using (Process process = Start(new[] { "netns", "exec", host, "dotnet", System.IO.Path.Combine(AppContext.BaseDirectory, command[0]) }.Concat(command.Skip(1)).ToArray()))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output + process.StandardError.ReadToEnd();
            }
        }

        public void Dispose()
        {
            // The stand-in, and the adb server that the updater started, run inside the namespaces
            foreach (string ns in new[] { host, camera })
            {
                using (Process pids = Start("netns", "pids", ns))
                {
                    foreach (string pid in pids.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries))
                        Process.GetProcessById(int.Parse(pid)).Kill();
                }

                Ip("netns", "delete", ns);
            }

            standIn.WaitForExit();
            standIn.Dispose();
        }

        private void Write(string devicePath, string text)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path(devicePath)));
            File.WriteAllText(Path(devicePath), text);
        }

        private static void Ip(params string[] args)
        {
            using (Process process = Start(args))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("ip " + string.Join(" ", args) + ": " + process.StandardError.ReadToEnd());
            }
        }

        private static Process Start(params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("ip")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            return Process.Start(info);
        }
    }
}
