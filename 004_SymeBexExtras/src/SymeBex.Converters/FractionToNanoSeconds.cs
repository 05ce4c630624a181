using System;
using System.Globalization;
using SoldeNia.Core.Models;
using SymeBex.Interfaces;

namespace SymeBex.Converters
{
    /// <summary>
    /// Turns a shutter time in nanoseconds into the shutter speed 1/n s.
    /// </summary>
    public sealed class FractionToNanoSeconds : IConvert
    {
        public bool TryConvert(string value, out object result)
        {
            result = null;
            if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long nanoSeconds) || nanoSeconds <= 0)
                return false;

            result = new Fraction(1, (int)Math.Max(1, Math.Round(1e9 / nanoSeconds)));
            return true;
        }
    }
}
