using System.IO;

namespace SymeBex.Helpers
{
    public static class FilesFolders
    {
        /// <summary>
        /// True when the path is a well-formed rooted path and, with mustExist, names a file or folder that exists.
        /// </summary>
        public static bool IsPathValid(string path, bool mustExist)
        {
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || !Path.IsPathRooted(path))
                return false;

            return !mustExist || File.Exists(path) || Directory.Exists(path);
        }
    }
}
