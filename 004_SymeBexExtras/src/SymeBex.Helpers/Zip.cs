/*
 * Extracts a zip archive into a folder; existing files are replaced only when overwrite is true.
 */
using System.IO;
using System.IO.Compression;

namespace SymeBex.Helpers
{
    public static class Zip
    {
        public static void UnzipFile(FileInfo file, DirectoryInfo destination, bool overwrite)
            => ZipFile.ExtractToDirectory(file.FullName, destination.FullName, overwrite);
    }
}
