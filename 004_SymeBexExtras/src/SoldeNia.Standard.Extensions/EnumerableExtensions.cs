using System;
using System.Collections.Generic;
using System.Linq;

namespace SoldeNia.Standard.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The value in the list closest to the given one (the first of two as close).
        /// </summary>
        public static int Nearest(this IEnumerable<int> values, int value) => values.OrderBy(v => Math.Abs((long)v - value)).First();
    }
}
