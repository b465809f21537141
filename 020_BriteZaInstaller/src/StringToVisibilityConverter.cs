/*
 * One-way binding converter that shows an element only when it is bound to a non-empty string.
 * ConvertBack always throws.
 */
using System;
using System.Windows.Data;

namespace BriteZa.Installer
{
    /// <summary>
    /// Определяет, является ли переданная строка пустой или нулевой
    /// </summary>
    public class StringToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            // The "as" cast gives null for any value that is not a string, so an int such as 5
            // also returns Collapsed.
            if (string.IsNullOrEmpty(value as string))
            {
                return System.Windows.Visibility.Collapsed;
            }
            return System.Windows.Visibility.Visible;
        }
        public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("Method ConvertBack not implemented in GetType");
        }
    }
}
