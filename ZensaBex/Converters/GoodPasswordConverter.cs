using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZensaBex.Converters
{
    /// <summary>
    /// A password entry's Text.Length to whether it is long enough: six characters or more.
    /// </summary>
    public class GoodPasswordConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int length && length >= 6;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
