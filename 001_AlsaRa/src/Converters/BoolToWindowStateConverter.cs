/*
 * Maps a bool to a WPF WindowState: true gives Maximized, while false, null or a non-bool value
 * gives Normal. ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

public sealed class BoolToWindowStateConverter : IValueConverter
{
    #region converter methods
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return ((value as bool?).GetValueOrDefault()) ? WindowState.Maximized : WindowState.Normal;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return null;
    }
    #endregion
}
