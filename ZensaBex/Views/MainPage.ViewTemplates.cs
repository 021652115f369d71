/*
 * Builds the two item templates that MainPage's lists use, creating the views in code instead of
 * in XAML. The favorite template makes a tappable frame that shows the item through a converter.
 * The info template makes a grid with an icon beside a two-line label. GetConverter finds
 * converters by key, looking in the page's resources before the application's.
 */
using ZensaBex.Helpers;
using ZensaBex.Models;
using ZensaBex.ViewModels;
using System;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    public partial class MainPage : ContentPage
    {
        private DataTemplate CreateFavoriteItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var favoriteFrame = new Frame
                {
                    Padding = new Thickness(5),
                    CornerRadius = 10f
                };
                TouchEffect.SetNativeAnimation(favoriteFrame, true);
                // The lambda runs each time an item is created, so "mapPage" is looked up then.
                // The tap goes to that element's binding context.
                favoriteFrame.SetBinding(TouchEffect.CommandProperty,
                    new Binding("BindingContext.FavoriteItemTappedCommand", source: this.FindByName<Element>("mapPage")));
                // "." binds the whole item, so the tapped favorite itself becomes the command
                // parameter.
                favoriteFrame.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

                var favoriteImage = new Image();
                // If no converter is found, the null converter makes the binding pass the item to
                // Source unchanged.
                favoriteImage.SetBinding(Image.SourceProperty, new Binding(".", converter: GetConverter("favConverter")));
                favoriteFrame.Content = favoriteImage;

                return favoriteFrame;
            });
        }

        private DataTemplate CreateInfoItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var infoGrid = new Grid
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    ColumnSpacing = 18
                };
                // The icon gets a fixed 32-unit column and the label takes all the remaining
                // width.
                infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(32) });
                infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var iconImage = new Image
                {
                    HorizontalOptions = LayoutOptions.Center
                };
                iconImage.SetBinding(Image.SourceProperty, "Icon");
                infoGrid.Children.Add(iconImage);

                var infoLabel = new Label();
                Grid.SetColumn(infoLabel, 1);

                var formattedText = new FormattedString();

                var mainSpan = new Span();
                mainSpan.SetBinding(Span.TextColorProperty, "TextColor");
                mainSpan.SetBinding(Span.TextProperty, "Main");
                formattedText.Spans.Add(mainSpan);

                // This newline span puts the bound description on its own smaller, grey second
                // line inside the same label.
                formattedText.Spans.Add(new Span { Text = Environment.NewLine });

                var descriptionSpan = new Span
                {
                    FontSize = 12,
                    TextColor = Color.FromHex("#828282")
                };
                descriptionSpan.SetBinding(Span.TextProperty, "Description");
                formattedText.Spans.Add(descriptionSpan);

                infoLabel.FormattedText = formattedText;
                infoGrid.Children.Add(infoLabel);

                return infoGrid;
            });
        }

        private IValueConverter GetConverter(string key)
        {
            // If the page has the key but its value is not a converter, `as` gives null and the
            // application resources are never checked.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
