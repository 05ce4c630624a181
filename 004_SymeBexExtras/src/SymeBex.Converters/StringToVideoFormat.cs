using System;
using SymeBex.Enums;
using SymeBex.Interfaces;

namespace SymeBex.Converters
{
    /// <summary>
    /// Turns a video format's name (UHD, HD, SD, in any case) into the VideoFormat.
    /// </summary>
    public sealed class StringToVideoFormat : IConvert, IPropertyConverter
    {
        public bool TryConvert(string value, out object result)
        {
            result = null;
            if (!Enum.TryParse(value?.Trim(), true, out VideoFormat format) || !Enum.IsDefined(format))
                return false;

            result = format;
            return true;
        }

        public bool TryConvert(object value, out object result) => TryConvert(value?.ToString(), out result);
    }
}
