using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SymeBex.Extras.Models
{
    /// <summary>
    /// Reads a data file whose lines are "time,value,value...".
    /// </summary>
    public class DataFileReader
    {
        public event EventHandler<IEnumerable<FileInfo>> FilesChanged;

        /// <summary>
        /// Raised with the file once all its lines are read.
        /// </summary>
        public event EventHandler<object> Parsed;

        /// <summary>
        /// Takes the files to read from now on.
        /// </summary>
        public void Open(IEnumerable<FileInfo> files) => FilesChanged?.Invoke(this, files);

        /// <summary>
        /// The file's lines in order, each as its time and its values; lines that do not start with a time (a header) are left out.
        /// The file is opened at once; Parsed is raised once the last line has been taken.
        /// </summary>
        public IEnumerable<(DateTime, IList<string>)> Read(FileInfo file) => Parse(File.ReadLines(file.FullName), file);

        private IEnumerable<(DateTime, IList<string>)> Parse(IEnumerable<string> lines, FileInfo file)
        {
            foreach (string line in lines)
            {
                string[] fields = line.Split(',');
                if (DateTime.TryParse(fields[0], CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime time))
                    yield return (time, fields.Skip(1).ToList());
            }

            Parsed?.Invoke(this, file);
        }
    }
}
