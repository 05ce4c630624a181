/*
 * Parses dotted version text into non-negative integers and orders versions part by part. TryParse
 * strips surrounding spaces and leading v characters, so v4.1 parses. Any empty, non-numeric or
 * negative part fails the parse. CompareTo pads the shorter version with zeros, so 4.1 and 4.1.0
 * compare as equal.
 */
using System;
using System.Linq;

namespace SoldeNia.Core.Models
{
    /// <summary>
    /// A dotted version number (4, 4.1, 4.1.2 ...); missing parts count as 0 when compared.
    /// </summary>
    public sealed class SoldeNiaVersion : IComparable<SoldeNiaVersion>
    {
        private readonly int[] parts;

        private SoldeNiaVersion(int[] parts)
        {
            this.parts = parts;
        }

        public static bool TryParse(string text, out SoldeNiaVersion? version)
        {
            version = null;
            if (string.IsNullOrWhiteSpace(text))
                return false;

            // TrimStart removes every leading v or V, so vv4 parses as 4.
            string[] items = text.Trim().TrimStart('v', 'V').Split('.');
            int[] parts = new int[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                // An empty part, as in 4..1, fails here. A signed part such as -1 parses as an int
                // and is then rejected by the check.
                if (!int.TryParse(items[i], out parts[i]) || parts[i] < 0)
                    return false;
            }

            version = new SoldeNiaVersion(parts);
            return true;
        }

        public int CompareTo(SoldeNiaVersion other)
        {
            for (int i = 0; i < Math.Max(parts.Length, other.parts.Length); i++)
            {
                // Example: 4.1 against 4.1.2 gives 0, then 0, then 0 - 2, so -2 and 4.1 is older.
                int difference = (i < parts.Length ? parts[i] : 0) - (i < other.parts.Length ? other.parts[i] : 0);
                if (difference != 0)
                    return difference;
            }
            return 0;
        }

        /// <summary>
        /// False when either version is missing.
        /// </summary>
        public static bool operator >(SoldeNiaVersion? left, SoldeNiaVersion? right) => left != null && right != null && left.CompareTo(right) > 0;

        public static bool operator <(SoldeNiaVersion? left, SoldeNiaVersion? right) => left != null && right != null && left.CompareTo(right) < 0;

        /// <summary>
        /// Prints only the parsed parts, so v4.1 prints as 4.1 and no zero padding is added.
        /// </summary>
        public override string ToString() => string.Join(".", parts.Select(p => p.ToString()));
    }
}
