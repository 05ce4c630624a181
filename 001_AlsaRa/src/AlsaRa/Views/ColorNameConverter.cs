/*
 * Picks a brush for a connection-state value in a one-way WPF binding. The value's string form
 * selects yellow, lime or red. Anything else, including null, falls back to the application
 * resource "AnalyticsSectionBackGround", and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Views
{
    public sealed class ColorNameConverter : IValueConverter
    {
        public ColorNameConverter()
        {
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return Application.Current.FindResource("AnalyticsSectionBackGround") as System.Windows.Media.Brush;
            // Matching uses ToString(), so an enum member and a plain string with the same text
            // give the same brush; "Connecting" and "Disconnected" share yellow.
            switch (value.ToString())
            {
                case "Unknown":
                case "Disabled":
                    return Application.Current.FindResource("AnalyticsSectionBackGround") as System.Windows.Media.Brush;
                case "Connecting":
                case "Disconnected":
                    return Brushes.Yellow;
                case "Connected":
                    return Brushes.Lime;
                case "ConnectionFailed":
                    return Brushes.Red;

            }

            // Names not listed in the switch land here, e.g. "Busy" gives the same background
            // brush as "Unknown".
            return Application.Current.FindResource("AnalyticsSectionBackGround") as System.Windows.Media.Brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
