using System.Collections.Generic;

namespace SymeBex.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Adds the value under the key, or replaces the value the key already has.
        /// </summary>
        public static void Update<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
            => dictionary[key] = value;
    }
}
