/*
 * Maps a number to the cube root of its distance from a pivot passed as the converter parameter,
 * and maps back by cubing and adding the pivot, so the two directions invert each other.
 */
using System;
using Views;
using System.Windows.Data;
using System.Globalization;

namespace Views {
    public sealed class CubeRootConverter : IValueConverter {
        public CubeRootConverter() {
        }
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // A missing or non-numeric parameter, like an unparsable value below, throws instead
            // of returning a fallback.
            if (parameter == null || !double.TryParse(parameter.ToString(), out double pivot))
                throw new ArgumentNullException(ResourceKeyDecoder.Get(-126154332));

            if (!double.TryParse(value.ToString(), out double numericValue))
                throw new ArgumentException(ResourceKeyDecoder.Get(-126154392));

            // Math.Cbrt keeps the sign, so values below the pivot come out negative: with pivot
            // 10, value 37 gives 3 and value 2 gives -2.
            return Math.Cbrt(numericValue - pivot);
        }


        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (parameter == null || !double.TryParse(parameter.ToString(), out double pivot))
                throw new ArgumentNullException(ResourceKeyDecoder.Get(-126154332));

            if (!double.TryParse(value.ToString(), out double numericValue))
                throw new ArgumentException(ResourceKeyDecoder.Get(-126154392));


            // Inverse of Convert: 3 with pivot 10 gives 27 + 10 = 37.
            return Math.Pow(numericValue, 3.0) + pivot;
        }
    }
}
