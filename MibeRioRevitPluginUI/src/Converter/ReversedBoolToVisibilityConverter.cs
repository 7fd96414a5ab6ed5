/*
 * Inverts a bool into visibility: true collapses, while false, null or any non-bool value shows.
 * ConvertBack returns true only for Collapsed, so Hidden maps back to false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MibeRio.Revit.Plugin.UI.Converter
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    internal class ReversedBoolToVisibilityConverter : IValueConverter
    {
        public object Convert(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = value is true ? Visibility.Collapsed : Visibility.Visible;
            return result;
        }

        public object ConvertBack(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility && (Visibility)value == Visibility.Collapsed;
        }
    }
}
