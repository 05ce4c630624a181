namespace SoldeNia.Standard.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Replaces oldValue with newValue only between start and end; a negative index or an end of 0 counts from the end of the text.
        /// </summary>
        public static string ReplaceInRange(this string text, string oldValue, string newValue, int start, int end)
        {
            if (start < 0)
                start = System.Math.Max(0, text.Length + start);
            if (end <= 0)
                end = text.Length + end;
            if (start >= end)
                return text;

            return text.Substring(0, start) + text.Substring(start, end - start).Replace(oldValue, newValue) + text.Substring(end);
        }

        /// <summary>
        /// The name, without folder or extension, of the first file the text names ("Executing A.SCRIPT" gives "A").
        /// </summary>
        public static bool TryParseFilename(this string text, out string filename)
        {
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text ?? string.Empty, @"([^\s\\/:;{}\[\]()*]+)\.[A-Za-z]+\b");
            filename = match.Success ? match.Groups[1].Value : null;
            return match.Success;
        }
    }
}
