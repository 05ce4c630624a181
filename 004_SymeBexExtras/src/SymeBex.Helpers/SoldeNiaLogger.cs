using System;
using System.IO;

namespace SymeBex.Helpers
{
    /// <summary>
    /// Writes lines to the log files in the Logs folder beside the program.
    /// </summary>
    public class SoldeNiaLogger
    {
        private static readonly Lazy<SoldeNiaLogger> instance = new Lazy<SoldeNiaLogger>(() => new SoldeNiaLogger());
        private readonly object fileLock = new object();

        private SoldeNiaLogger()
        {
        }

        public static SoldeNiaLogger Instance => instance.Value;

        /// <summary>
        /// Adds a line with the time, the prefix and the message to the log file of that name (.log).
        /// </summary>
        public void Write(string message, string prefix, string fileName)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Logs");
            lock (fileLock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, fileName + ".log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {prefix}{message}{Environment.NewLine}");
            }
        }
    }
}
