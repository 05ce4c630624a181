namespace SoldeNia.Core.Desktop.Models
{
    /// <summary>
    /// A dive log tag: its name and the command line it logs.
    /// </summary>
    public class Tags
    {
        /// <summary>
        /// What separates the parts of a tag's command line.
        /// </summary>
        public const string CliSpacer = " ";

        public Tags(string name, string command)
        {
            Name = name;
            Command = command;
        }

        public string Name { get; }

        public string Command { get; }

        /// <summary>
        /// The tag's argument as a placeholder that the log fills, in the form of the file names (${hh}); empty when there is none.
        /// </summary>
        public static string GetTag(string tag)
            => string.IsNullOrEmpty(tag) ? string.Empty : "${" + tag + "}";
    }
}
