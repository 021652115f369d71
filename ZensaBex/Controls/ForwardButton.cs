using System.Windows.Input;
using Sharpnado.Shades;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZensaBex.Controls
{
    /// <summary>
    /// The round "next" button at the bottom right of a page (App.xaml's forwardButtonStyle).
    /// The pages' triggers set IsActive once the input is complete: active it is orange with
    /// the activeShade glow, inactive grey. A tap runs ButtonCommand with
    /// ButtonCommandParameter in both looks; the view models check the flag themselves.
    /// </summary>
    public class ForwardButton : ContentView
    {
        public static readonly BindableProperty ButtonCommandProperty =
            BindableProperty.Create(nameof(ButtonCommand), typeof(ICommand), typeof(ForwardButton));

        public static readonly BindableProperty ButtonCommandParameterProperty =
            BindableProperty.Create(nameof(ButtonCommandParameter), typeof(object), typeof(ForwardButton));

        public static readonly BindableProperty IsActiveProperty =
            BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(ForwardButton), false);

        public ForwardButton()
        {
            HorizontalOptions = LayoutOptions.End;
            VerticalOptions = LayoutOptions.End;
            var button = new Button { ImageSource = "arrow_forward_gray_24px.png", BackgroundColor = Color.FromHex("#E0E0E0") };
            button.SetDynamicResource(StyleProperty, "forwardButtonStyle");
            button.Triggers.Add(WhenActive(typeof(Button), BackgroundColorProperty, "MainOrange"));
            button.Clicked += (sender, e) => ButtonCommand?.Execute(ButtonCommandParameter);
            var shadows = new Shadows { CornerRadius = 24, Content = button };
            shadows.Triggers.Add(WhenActive(typeof(Shadows), Shadows.ShadesProperty, "activeShade"));
            Content = shadows;
        }

        public ICommand ButtonCommand
        {
            get => (ICommand)GetValue(ButtonCommandProperty);
            set => SetValue(ButtonCommandProperty, value);
        }

        public object ButtonCommandParameter
        {
            get => GetValue(ButtonCommandParameterProperty);
            set => SetValue(ButtonCommandParameterProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        /// <summary>
        /// Sets the property to the App.xaml resource while IsActive is true; the trigger puts
        /// the inactive value back when it turns false.
        /// </summary>
        DataTrigger WhenActive(System.Type targetType, BindableProperty property, string resourceKey)
        {
            var trigger = new DataTrigger(targetType) { Binding = new Binding(nameof(IsActive), source: this), Value = true };
            trigger.Setters.Add(new Setter { Property = property, Value = new DynamicResource(resourceKey) });
            return trigger;
        }
    }
}
