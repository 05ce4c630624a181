/*
 * Colours a two-input binding by thresholds. values[0] is a percentage checked against the first
 * limits and values[1] against the second ones. Red wins if either is over its alarm limit, then
 * yellow if either is over its warning limit, otherwise the "AnalyticsSectionBackGround" resource.
 * Defaults are 60/80 and 40/50.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Views
{
    public sealed class ThresholdBrushConverter : IMultiValueConverter
    {
        public double FirstWarningLimit { get; set; } = 60;
        public double FirstAlarmLimit { get; set; } = 80;

        private double jobUsageLimitYellowKByte = 40;
        public double GetSecondWarningLimit() => jobUsageLimitYellowKByte;
        public void SetSecondWarningLimit(double value) => jobUsageLimitYellowKByte = value;

        private double jobUsageLimitRedKByte = 50;
        public double GetSecondAlarmLimit() => jobUsageLimitRedKByte;
        public void SetSecondAlarmLimit(double value) => jobUsageLimitRedKByte = value;


        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values throw; any beyond the second are ignored.
            if (values.Length < 2) throw new ArgumentException("Convertion from 2 Values");

            // Null or unparsable inputs become 0, which is below every default limit.
            double.TryParse(values[0]?.ToString(), out double channelUsageInPercent);
            double.TryParse(values[1]?.ToString(), out double jobUsage);
            // Comparisons are strict: 70% with 45 gives yellow since only 70 > 60 holds, and
            // exactly 80% stays yellow.
            if (jobUsage > GetSecondAlarmLimit() || channelUsageInPercent > FirstAlarmLimit) return Brushes.Red;
            else if (jobUsage > GetSecondWarningLimit() || channelUsageInPercent > FirstWarningLimit) return Brushes.Yellow;
            return Application.Current.FindResource("AnalyticsSectionBackGround") as System.Windows.Media.Brush;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
