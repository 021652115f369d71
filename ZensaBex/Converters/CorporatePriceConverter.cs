/*
 * Passes bound values through unchanged on the way to the view, and refuses any conversion from
 * the view back to the source.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZensaBex.Converters
{
	public class CorporatePriceConverter : IValueConverter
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
