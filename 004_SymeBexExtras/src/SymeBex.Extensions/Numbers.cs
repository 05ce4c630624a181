using System;

namespace SymeBex.Extensions
{
    public static class Numbers
    {
        /// <summary>
        /// The value, or the nearer bound when it lies outside min..max.
        /// </summary>
        public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
            => value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value;
    }
}
