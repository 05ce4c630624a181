using System;
using System.Collections.Generic;

namespace SymeBex.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text cut into pieces of at most maxChunkSize characters, in order.
        /// </summary>
        public static IEnumerable<string> ChunksUpto(this string text, int maxChunkSize)
        {
            for (int i = 0; i < text.Length; i += maxChunkSize)
                yield return text.Substring(i, Math.Min(maxChunkSize, text.Length - i));
        }
    }
}
