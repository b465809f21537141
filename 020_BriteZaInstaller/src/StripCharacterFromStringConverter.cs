using System;
using System.Globalization;
using System.Windows.Data;

namespace BriteZa.Installer
{
    /// <summary>
    /// Удаляет заданный символ из входной строки. Может оказаться полезным для выключения linguisitc-компилятора для конкретных текстовых строк - возможно источника ошибок локализации.
    /// </summary>
    public class StripCharacterFromStringConverter : IValueConverter
    {
        /// <summary>
        /// Values or parameters that are not strings pass through unchanged. Every occurrence of
        /// the parameter string is removed.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string) || !(parameter is string))
            {
                return value;
            }
            return (value as string).Replace((parameter as string), string.Empty);
        }

        /// <summary>
        /// This converter is one-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("Method ConvertBack not implemented in GetType");
        }
    }
}
