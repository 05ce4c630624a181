using System;
using SymeBex.Enums;
using SymeBex.Interfaces;

namespace SymeBex.Converters
{
    /// <summary>
    /// Turns the clock mode the camera reports (SDI, NTP) into a RayfinClockMode.
    /// </summary>
    public sealed class StringToRayfinClockMode : IConvert
    {
        public bool TryConvert(string value, out object result)
        {
            result = null;
            if (!Enum.TryParse(value?.Trim(), true, out RayfinClockMode mode) || !Enum.IsDefined(typeof(RayfinClockMode), mode))
                return false;

            result = mode;
            return true;
        }
    }
}
