/*
 * Shows a value as text and parses text back to double; null shows as empty, and non-string or
 * unparsable text such as "abc" becomes NaN.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MibeRio.Revit.Plugin.UI.Converter
{
    [ValueConversion(typeof(double), typeof(string))]
    internal class DoubleToStringConverter : IValueConverter
    {
        public object? Convert(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? String.Empty : value.ToString();
        }

        public object? ConvertBack(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not string) return double.NaN;

            // Parses with the thread's current culture, not the culture argument.
            if (double.TryParse(value as string, out var val))
            {
                return val;
            }

            return double.NaN;
        }
    }
}
