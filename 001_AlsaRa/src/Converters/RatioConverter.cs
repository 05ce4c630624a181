/*
 * Turns numeric binding values into a fraction of a range, returned as an invariant-culture
 * string. Convert takes a value, a minimum and a maximum from a multi-binding. ConvertRatio uses a
 * fixed lower end of 5 and takes its upper end from the parameter. Converting back is not
 * supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Views
{
    public sealed class RatioConverter
            : IMultiValueConverter
    {
        public RatioConverter()
            : base()
        {
        }
        public object ConvertRatio(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(ResourceKeyDecoder.Get(-126154607));
            }

            double maxv = double.Parse(parameter.ToString());

            // For value 10 and parameter 25 this gives (10 - 5) / (25 - 5) = 0.25.
            return (((double.Parse(value.ToString()) - 5) / (maxv - 5))
                        .ToString(ResourceKeyDecoder.Get(-126154578), CultureInfo.InvariantCulture));
        }
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double v = double.Parse(values[0].ToString());
            double min = double.Parse(values[1].ToString());
            double max = double.Parse(values[2].ToString());

            // For a clamped v of 15 with min 10 and max 30, dif is 5, the range is 20 and the
            // result is 0.25. Equal bounds divide by zero and give NaN.
            v = SymeBex.Extensions.Numbers.Clamp(v, min, max);
            double dif = v - min;
            max -= min;

            return ((dif / max)
                        .ToString(ResourceKeyDecoder.Get(-126154578), CultureInfo.InvariantCulture));
        }
        public object ConvertBackNotSupported(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        public object[] ConvertBack(object data, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
