/*
 * Turns a multi-binding into a Visibility by passing the values to ThresholdBrushConverter and
 * showing the element only when the resulting brush is not the application brush found under the
 * decoded resource key.
 */
using System;
using Views;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Views {
    public sealed class BrushVisibilityConverter : IMultiValueConverter {
        private readonly ThresholdBrushConverter colorConverter = new ThresholdBrushConverter();
        public BrushVisibilityConverter() {
        }
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Brush has no overloaded !=, so this compares references rather than colours, and a
            // non-Brush result becomes null and yields Visible.
            return colorConverter.Convert(values,targetType,parameter,culture) as Brush != Application.Current.FindResource(ResourceKeyDecoder.Get(-126154663)) as Brush ? Visibility.Visible: Visibility.Collapsed;
        }
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            throw new System.NotSupportedException();
        }
    }
}
