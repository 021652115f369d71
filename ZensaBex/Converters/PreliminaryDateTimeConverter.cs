using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZensaBex.Converters
{
    /// <summary>
    /// The preliminary order's chosen time of day (TimeSpan) as "HH:mm" and its date
    /// (DateTime) as "dd.MM.yyyy".
    /// </summary>
    public class PreliminaryDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TimeSpan time)
            {
                return time.ToString(@"hh\:mm");
            }
            return ((DateTime)value).ToString("dd.MM.yyyy");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
