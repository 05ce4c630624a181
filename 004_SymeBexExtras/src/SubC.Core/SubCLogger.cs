using System;
using System.Diagnostics;

namespace SubC.Core
{
    /// <summary>
    /// The program's log: each entry is written to the trace listeners with its time.
    /// </summary>
    public class SubCLogger
    {
        static readonly Lazy<SubCLogger> instance = new Lazy<SubCLogger>(() => new SubCLogger());

        public static SubCLogger Instance => instance.Value;

        private SubCLogger()
        {
        }

        public void Log(string message) => Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {message}");
    }
}
