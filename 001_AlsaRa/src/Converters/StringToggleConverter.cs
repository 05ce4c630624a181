/*
 * Swaps one fixed string for another in a binding and back again, and passes every other value
 * through unchanged.
 */
using System;
using System.Windows.Data;

namespace Views
{
    public sealed class StringToggleConverter : IValueConverter
    {
        public StringToggleConverter()
            : base()
        {
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string co = value is null ? null : value.ToString();

            // A non-null value is compared by its ToString text and null as an empty string. Only
            // an exact, case-sensitive match is replaced.
            if ((co ?? string.Empty) != ResourceKeyDecoder.Get(-126154355))
                return value;
            else
                return ResourceKeyDecoder.Get(-126154308);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string co = value is null ? null : value.ToString();

            // Reverses Convert, so a round trip restores the matched string.
            if ((co ?? string.Empty) != ResourceKeyDecoder.Get(-126154308))
                return value;
            else
                return ResourceKeyDecoder.Get(-126154355);
        }
    }
}
