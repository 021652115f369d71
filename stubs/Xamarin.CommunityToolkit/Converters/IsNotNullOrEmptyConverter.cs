// Stand-in for Xamarin.CommunityToolkit's IsNotNullOrEmptyConverter, written for this project.
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.CommunityToolkit.Converters
{
    /// <summary>
    /// false for null and for a blank string, true otherwise; usable as
    /// {xct:IsNotNullOrEmptyConverter}.
    /// </summary>
    public class IsNotNullOrEmptyConverter : IValueConverter, IMarkupExtension<IValueConverter>
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

        public IValueConverter ProvideValue(IServiceProvider serviceProvider) => this;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
