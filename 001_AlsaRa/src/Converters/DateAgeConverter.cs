/*
 * Converts a DateTime to a bool that is true when it lies further in the past than the number of
 * seconds given as the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SymeBex.Enums;

namespace Views
{
    public sealed class DateAgeConverter : System.Windows.Data.IValueConverter
    {
        public DateAgeConverter()
            : base()
        {
        }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value.GetType() != typeof(System.DateTime))
            {
                throw new System.ArgumentException(ResourceKeyDecoder.Get(-126154473));
            }
            // The parameter must be a boxed int: with 60, a value stamped 90 seconds ago yields
            // true, and one stamped 30 seconds ago yields false.
            int seconds = (int)parameter;
            return (System.DateTime)value < (System.DateTime.Now - System.TimeSpan.FromSeconds(seconds));
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
