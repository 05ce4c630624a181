using System;
using System.Globalization;
using SymeBex.Interfaces;

namespace SymeBex.Converters
{
    /// <summary>
    /// Turns a number of seconds or a time of day form (hh:mm:ss) into a TimeSpan.
    /// </summary>
    public sealed class StringToTimeSpan : IConvert
    {
        public bool TryConvert(string value, out object result)
        {
            result = null;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
            {
                result = TimeSpan.FromSeconds(seconds);
                return true;
            }
            if (TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out TimeSpan span))
            {
                result = span;
                return true;
            }
            return false;
        }
    }
}
