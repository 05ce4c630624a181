using System;
using System.IO;

namespace SymeBex
{
    /// <summary>
    /// The camera versions the program ships with: RomVersion is the ROM the updater beside the program installs
    /// (its latest.rayfin); the app version and the old cameras' version are not shipped, so they are empty.
    /// </summary>
    public static class MainApplication
    {
        /// <summary>
        /// This is read once, on first use of the class; later changes to latest.rayfin are not
        /// seen.
        /// </summary>
        public static string RomVersion { get; } = ReadLatest();

        public static string GetAppVersion() => string.Empty;

        public static string GetGen1Version() => string.Empty;

        private static string ReadLatest()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "latest.rayfin");
            // A missing file gives an empty version. Surrounding whitespace and line breaks are
            // trimmed.
            return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
        }
    }
}
