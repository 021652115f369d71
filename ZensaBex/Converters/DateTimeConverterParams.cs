using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZensaBex.Converters
{
    /// <summary>
    /// Declared in ParametersPage's resources but bound nowhere; it passes values through.
    /// </summary>
    public class DateTimeConverterParams : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
