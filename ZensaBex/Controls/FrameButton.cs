/*
 * Text and Icon are bindable properties whose change callbacks copy each new value into the label
 * and image kept in fields. The constructor places these side by side in a centred horizontal row,
 * and the frame itself carries no command.
 */
using Xamarin.Forms;

namespace ZensaBex.Controls
{
    /// <summary>
    /// A secondary button: a rounded, bordered frame holding an optional icon and a text. The
    /// pages give it its command through xct:TouchEffect.
    /// </summary>
    public class FrameButton : Frame
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(FrameButton),
                propertyChanged: (bindable, oldValue, newValue) => ((FrameButton)bindable).label.Text = (string)newValue);

        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(FrameButton),
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var frameButton = (FrameButton)bindable;
                    frameButton.icon.Source = (ImageSource)newValue;
                    // Setting Icon back to null hides the image again, so the text stays centred
                    // without the image's width and spacing before it.
                    frameButton.icon.IsVisible = newValue != null;
                });

        /// <summary>
        /// Starts hidden because a property's default value runs no change callback; the image
        /// appears only once a non-null Icon is set.
        /// </summary>
        readonly Image icon = new Image { WidthRequest = 24, HeightRequest = 24, IsVisible = false };
        readonly Label label = new Label { FontSize = 14, VerticalOptions = LayoutOptions.Center };

        public FrameButton()
        {
            Padding = new Thickness(16, 12);
            CornerRadius = 24;
            BorderColor = Color.FromHex("#BDBDBD");
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 10,
                Children = { icon, label }
            };
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ImageSource Icon
        {
            get => (ImageSource)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }
    }
}
