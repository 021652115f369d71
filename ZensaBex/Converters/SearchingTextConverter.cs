using System;
using System.Globalization;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.Converters
{
    /// <summary>
    /// The point found under the map's centre to its "main" or "description" line (the
    /// parameter). While none is found yet (null), the main line says the address is being
    /// searched and the description is empty.
    /// </summary>
    public class SearchingTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool main = (string)parameter == "main";
            if (value is Point point)
            {
                return main ? point.Main : point.Description;
            }
            return main ? LocalizationResourceManager.Current["Searching"] : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
