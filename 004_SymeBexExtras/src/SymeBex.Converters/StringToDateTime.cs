using System;
using System.Globalization;
using SymeBex.Interfaces;

namespace SymeBex.Converters
{
    /// <summary>
    /// Turns a date and time as the camera sends it (yyyy-MM-dd HH:mm:ss.fff) into a DateTime.
    /// </summary>
    public sealed class StringToDateTime : IConvert
    {
        public bool TryConvert(string value, out object result)
        {
            result = null;
            if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateTime))
                return false;

            result = dateTime;
            return true;
        }
    }
}
