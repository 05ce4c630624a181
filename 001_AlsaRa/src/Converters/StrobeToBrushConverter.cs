/*
 * Maps a StrobeStates value to a brush for a WPF binding: lime while imaging is active, yellow for
 * TIME_FOR_TP or HCODE_AVAILABLE, and red otherwise. Converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SymeBex.Enums;

namespace Views
{
    public sealed class StrobeToBrushConverter : System.Windows.Data.IValueConverter
    {
        public StrobeToBrushConverter()
            : base()
        {
        }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a StrobeStates, including null, falls through to red, as does
            // any enum member without a case in the switch below.
            if (value is SymeBex.Enums.StrobeStates)
            {
                switch ((StrobeStates)value)
                {
                    case StrobeStates.IMAGING_ACTIVE:
                        return Brushes.Lime;

                    case StrobeStates.TIME_FOR_TP:
                    case StrobeStates.HCODE_AVAILABLE:
                        return Brushes.Yellow;
                }
            }
            return Brushes.Red;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
