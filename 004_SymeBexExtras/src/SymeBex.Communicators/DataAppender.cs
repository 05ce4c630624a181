using System;
using System.Collections.Generic;
using System.Text;

namespace SymeBex.Communicators
{
    /// <summary>
    /// Gathers the text a communicator receives in pieces and hands it on a line at a time.
    /// </summary>
    public class DataAppender
    {
        private readonly StringBuilder pending = new StringBuilder();

        /// <summary>
        /// The text that ends a line.
        /// </summary>
        public string Terminator { get; set; } = "\n";

        /// <summary>
        /// Adds the received text and returns the lines it completes, without their line ends; empty lines are dropped.
        /// </summary>
        public IList<string> Append(string text)
        {
            var lines = new List<string>();
            string terminator = string.IsNullOrEmpty(Terminator) ? "\n" : Terminator;
            string all = pending.Append(text).ToString();
            int start = 0, end;
            while ((end = all.IndexOf(terminator, start, StringComparison.Ordinal)) >= 0)
            {
                string line = all.Substring(start, end - start).Trim('\r', '\n');
                if (line.Length > 0)
                    lines.Add(line);
                start = end + terminator.Length;
            }

            pending.Remove(0, start);
            return lines;
        }

        public void Clear() => pending.Clear();
    }
}
