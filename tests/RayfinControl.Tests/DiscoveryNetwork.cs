using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace RayfinControl.Tests
{
    /// <summary>
    /// Two network namespaces joined by a veth pair: the camera stand-in in one, behind the camera maker's MAC prefix,
    /// and in the other the programs that look for it.
    /// </summary>
    public sealed class DiscoveryNetwork : IDisposable
    {
        public const string CameraAddress = "10.47.0.2";

        /// <summary>
        /// Combined with the process id, this makes namespace names unique across tests running in
        /// parallel and across test processes.
        /// </summary>
        private static int next;

        private readonly string host;
        private readonly string camera;

        public DiscoveryNetwork()
        {
            string id = Environment.ProcessId + "-" + Interlocked.Increment(ref next);
            host = "rfhost-" + id;
            camera = "rfcamera-" + id;
            Ip("netns", "add", host);
            Ip("netns", "add", camera);
            // The veth pair is made in the host namespace, and its peer end is moved straight into
            // the camera namespace.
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

            // CameraStandIn runs its process under "ip netns exec" in the camera namespace.
            Camera = new CameraStandIn("IvoryR7", CameraAddress, "ip", "netns", "exec", camera);
        }

        public CameraStandIn Camera { get; }

        /// <summary>
        /// Runs a program of the tests' folder (its .dll, then its arguments) on a terminal in the searching namespace; each answer is typed once its prompt is printed.
        /// </summary>
        public UpdaterProcess Run(string[] command, params (string Prompt, string Answer)[] answers)
            => UpdaterProcess.Run(new[] { "ip", "netns", "exec", host }, command, answers);

        /// <summary>
        /// Runs a program of the tests' folder in the searching namespace with its input redirected, as a windowed program has it.
        /// </summary>
        public string Exec(params string[] command)
        {
            // command[0] is a .dll in the test output folder, run with dotnet. The rest of command
            // are its arguments.
            using (Process process = Start(new[] { "netns", "exec", host, "dotnet", System.IO.Path.Combine(AppContext.BaseDirectory, command[0]) }.Concat(command.Skip(1)).ToArray()))
            {
                // The output is read to the end before waiting, because waiting first can block
                // once the child fills the pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public void Dispose()
        {
            // The stand-in, and the adb server that the updater started, run inside the namespaces
            Camera.Dispose();
            foreach (string ns in new[] { host, camera })
            {
                // "ip netns pids" prints one pid per line. Every process left in the namespace is
                // killed before the namespace is deleted.
                using (Process pids = Start("netns", "pids", ns))
                {
                    foreach (string pid in pids.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries))
                        Process.GetProcessById(int.Parse(pid)).Kill();
                }

                Ip("netns", "delete", ns);
            }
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
            // Standard input is redirected, so the children started here see no terminal. Exec
            // depends on this.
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
