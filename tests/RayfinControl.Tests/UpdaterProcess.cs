using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace RayfinControl.Tests
{
    /// <summary>
    /// Runs the updater as a process on a terminal (script gives it one, as a user's console would) and keeps what it printed and its exit code.
    /// </summary>
    public sealed class UpdaterProcess
    {
        public string Output { get; private set; }

        public int ExitCode { get; private set; }

        /// <summary>
        /// An empty prompt is found at once, so the input is typed after the first output and stdin
        /// is then closed.
        /// </summary>
        public static UpdaterProcess Run(string input, params string[] args) => Run(Array.Empty<string>(), args.Prepend("RayfinUpdater.dll").ToArray(), (string.Empty, input));

        /// <summary>
        /// Runs a program of the tests' folder (its .dll, then its arguments) behind the launcher's words (ip netns exec ...);
        /// each answer is typed once its prompt is printed, and the input ends after the last.
        /// </summary>
        public static UpdaterProcess Run(string[] launcher, string[] command, params (string Prompt, string Answer)[] answers)
        {
            // Each word is single-quoted so a path with spaces stays one word, and the first is
            // resolved against the tests' folder.
            string line = "dotnet " + string.Join(" ", command.Select((a, i) => "'" + (i == 0 ? Path.Combine(AppContext.BaseDirectory, a) : a) + "'"));
            // script -qec runs the line on a pseudo-terminal without its banner and returns the
            // command's exit code.
            string[] words = launcher.Concat(new[] { "script", "-qec", line, "/dev/null" }).ToArray();
            ProcessStartInfo info = new ProcessStartInfo(words[0])
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            // ArgumentList passes each word as it is, with no further quoting.
            foreach (string word in words.Skip(1))
                info.ArgumentList.Add(word);

            // After two minutes the whole process tree is killed, so a hung updater cannot stall
            // the test run.
            using (Process process = Process.Start(info))
            using (CancellationTokenSource timeout = new CancellationTokenSource(TimeSpan.FromMinutes(2)))
            using (timeout.Token.Register(() => process.Kill(true)))
            {
                // stderr is drained alongside stdout, so a full error pipe cannot block the child
                // while stdout is being read.
                var error = process.StandardError.ReadToEndAsync();
                StringBuilder output = new StringBuilder();
                char[] buffer = new char[4096];
                int read, answered = 0, from = 0;
                while ((read = process.StandardOutput.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Append(buffer, 0, read);
                    // The search starts after the last matched prompt, so a prompt already
                    // answered is not matched again.
                    int at = answered < answers.Length ? output.ToString().IndexOf(answers[answered].Prompt, from, StringComparison.Ordinal) : -1;
                    if (at >= 0)
                    {
                        from = at + answers[answered].Prompt.Length;
                        process.StandardInput.Write(answers[answered++].Answer);
                        process.StandardInput.Flush();
                        if (answered == answers.Length)
                            process.StandardInput.Close();
                    }
                }

                // stdout has ended by this point, and waiting for exit makes ExitCode available.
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
