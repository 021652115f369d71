using System;
using System.Globalization;
using Xamarin.Forms;
using ZensaBex.Models;

namespace ZensaBex.Converters
{
    /// <summary>
    /// Whether an order's HistoryItemStatus is the one whose number is the parameter ("0" can
    /// repeat, "1" can cancel, "2" can go to the order), to show that status's button.
    /// </summary>
    public class StatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)(HistoryItemStatus)value == int.Parse((string)parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
