using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZensaBex.Converters
{
    /// <summary>
    /// A bottom panel's Height to a bottom-only Thickness, so the map's padding (and the
    /// views over the map) keep clear of the panel.
    /// </summary>
    public class ThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new Thickness(0, 0, 0, (double)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
