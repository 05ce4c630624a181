using System.Linq;

namespace SoldeNia.Standard.Helpers
{
    public static class Paths
    {
        public enum FileSystem
        {
            Windows
        }

        private static readonly char[] IllegalPathCharacters = "<>\"|?*".ToCharArray();

        /// <summary>
        /// The path without the characters a Windows path may not hold (&lt; &gt; " | ? * and control characters).
        /// </summary>
        public static string RemoveIllegalPathCharacters(string path) => RemoveIllegalPathCharacters(path, FileSystem.Windows);

        public static string RemoveIllegalPathCharacters(string path, FileSystem fileSystem)
            => new string(path.Where(c => c >= ' ' && !IllegalPathCharacters.Contains(c)).ToArray());

        /// <summary>
        /// The name without the characters a Windows file or folder name may not hold (also : / \).
        /// </summary>
        public static string RemoveIllegalFileOrFolderCharacters(string name)
            => new string(RemoveIllegalPathCharacters(name).Where(c => c != ':' && c != '/' && c != '\\').ToArray());
    }
}
