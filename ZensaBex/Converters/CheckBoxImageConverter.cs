using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZensaBex.Converters
{
    /// <summary>
    /// The bonus choice (bool?) to its check box image: checked only when true.
    /// </summary>
    public class CheckBoxImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSource.FromFile((bool?)value == true ? "check.png" : "circle_empty.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
