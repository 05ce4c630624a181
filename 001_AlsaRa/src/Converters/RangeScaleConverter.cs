/*
 * Linearly maps a 0–100 percentage onto the fixed range 5–31 and maps it back the same way.
 */
using System;
using Views;
using System.Globalization;

namespace Views {
    public sealed class RangeScaleConverter : System.Windows.Data.IValueConverter {
        public RangeScaleConverter() {
        }
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            
            // standard ranges
            float rangeMin = 5f;
            float rangeMax = 31f;
            
            // For example, 50 gives 50 * 26 / 100 + 5 = 18; nothing is clamped, so 120 gives 36.2.
            return float.Parse(value.ToString()) * (rangeMax - rangeMin) / 100 + rangeMin;
        }
        
        
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            float rangeMin =5f;
            float rangeMax = 31f;
            // Inverse of Convert, so 18 gives (18 - 5) * 100 / 26 = 50; both methods must keep the
            // same bounds.
            return (float.Parse(value.ToString()) - rangeMin) * 100 / (rangeMax - rangeMin);
        }
    }
}
