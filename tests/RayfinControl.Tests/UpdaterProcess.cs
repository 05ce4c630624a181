using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace RayfinControl.Tests
{
    /// <summary>
    /// Runs the updater as a process on a terminal (script gives it one, as a user's console would) and keeps what it printed and its exit code.
    /// </summary>
    public sealed class UpdaterProcess
    {
        public string Output { get; private set; }

        public int ExitCode { get; private set; }

        public static UpdaterProcess Run(string input, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("script")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            string command = "dotnet '" + Path.Combine(AppContext.BaseDirectory, "RayfinUpdater.dll") + "'";
            foreach (string arg in args)
                command += " '" + arg + "'";
            foreach (string arg in new[] { "-qec", command, "/dev/null" })
                info.ArgumentList.Add(arg);

            using (Process process = Process.Start(info))
            {
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(120000))
                    process.Kill(true);
                process.WaitForExit();
                return new UpdaterProcess { Output = WithoutTerminalEscapes(output + error.Result), ExitCode = process.ExitCode };
            }
        }

        /// <summary>
        /// The text without the terminal's keypad escapes, which come between the lines a program writes.
        /// </summary>
        public static string WithoutTerminalEscapes(string text) => Regex.Replace(text, @"\x1b(\[[0-9;?]*[A-Za-z]|=)", string.Empty);
    }
}
