/*
 * Builds the two row templates used by the main page's lists. Each returns a DataTemplate whose
 * factory creates one ViewCell per row. That cell holds a two-column grid: an icon on the left, a
 * two-line formatted label on the right, and a 1-unit separator line under the label. The place
 * template uses a fixed gray map icon and fixed colors, and binds only Main and Description. The
 * menu template also binds the icon, the main text color and the separator color, so the row's
 * binding context must expose those property names.
 */
using System;
using Xamarin.Forms;

namespace ZensaBex.Views
{
    public partial class MainPage : ContentPage
    {
        static DataTemplate CreatePlaceTemplate()
        {

            // The factory lambda runs for each cell the list creates, so every row gets its own
            // controls instead of sharing one view tree.
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();
                // Row 0 sizes to the label's height and row 1 is exactly 1 unit tall for the
                // separator. Column 0 is a fixed 24-unit slot sized for the 24px icon.
                var content = new Grid()
                {
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = 1 }
                    },
                    RowSpacing = 10,
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = 24 },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    Margin = new Thickness(0, 18, 0, 0)
                };
                content.ColumnSpacing = 16;

                var image = new Image
                {
                    Source = "mapgray_24px.png"
                };
                // The image is never given a row or column, so it falls into row 0, column 0.
                content.Children.Add(image);

                var mainSpan = new Span();
                mainSpan.SetBinding(Span.TextProperty, "Main");
                var descriptionSpan = new Span
                {
                    FontSize = 14,
                    TextColor = Color.FromRgb(130, 130, 130)
                };
                descriptionSpan.SetBinding(Span.TextProperty, "Description");

                // A newline span between Main and Description lets a single label show two lines,
                // with the description in smaller gray text.
                var label = new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans = {
                          mainSpan,
                          new Span()
                            {
                               Text = Environment.NewLine
                            },
                          descriptionSpan
                    }
                    }
                };
                Grid.SetColumn(label, 1);
                content.Children.Add(label);

                var separator = new BoxView
                {
                    Color = Color.FromRgb(224, 224, 224)
                };
                // Putting the separator only in column 1 makes the line start under the text
                // rather than under the icon.
                Grid.SetRow(separator, 1);
                Grid.SetColumn(separator, 1);
                content.Children.Add(separator);

                cell.View = content;
                return cell;
            });
        }

        static DataTemplate CreateMenuItemTemplate()
        {

            return new DataTemplate(() =>
            {
                var cell = new ViewCell();
                // This uses the same two-row layout as the place row, but with a wider 32-unit
                // icon column, a smaller top margin and tighter spacing.
                var content = new Grid()
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = 32 },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = 1 }
                    },
                    Margin = new Thickness(0, 10, 0, 0),
                    ColumnSpacing = 18,
                    RowSpacing = 7
                };

                var image = new Image
                {
                    HorizontalOptions = LayoutOptions.Center
                };
                // The icon source is bound rather than fixed, so each menu item supplies its own
                // image.
                image.SetBinding(Image.SourceProperty, "Icon");
                content.Children.Add(image);

                var mainSpan = new Span();
                // Only the main line takes its color from the item; the description keeps a fixed
                // gray.
                mainSpan.SetBinding(Span.TextColorProperty, "TextColor");
                mainSpan.SetBinding(Span.TextProperty, "Main");
                var descriptionSpan = new Span();
                descriptionSpan.SetBinding(Span.TextProperty, "Description");
                descriptionSpan.FontSize = 12;
                descriptionSpan.TextColor = Color.FromRgb(130, 130, 130);

                var label = new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans = {
                          mainSpan,
                          new Span()
                            {
                               Text = Environment.NewLine
                            },
                          descriptionSpan
                    }
                    }
                };
                Grid.SetColumn(label, 1);
                content.Children.Add(label);

                var separator = new BoxView();
                // The separator color also comes from the item, so each entry can set its own line
                // color.
                separator.SetBinding(BoxView.ColorProperty, "SeparatorColor");
                Grid.SetRow(separator, 1);
                Grid.SetColumn(separator, 1);
                content.Children.Add(separator);

                cell.View = content;
                return cell;
            });
        }
    }
}
