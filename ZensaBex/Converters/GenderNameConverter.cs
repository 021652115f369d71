using System;
using System.Globalization;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using ZensaBex.Models;

namespace ZensaBex.Converters
{
    /// <summary>
    /// A Gender to its name in the chosen language (the Male, Female and Other texts); null
    /// (a list item's template before its item is set) to null.
    /// </summary>
    public class GenderNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Gender gender ? LocalizationResourceManager.Current[gender.ToString()] : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
