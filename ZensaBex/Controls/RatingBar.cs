/*
 * Builds a row of five star images, each with its own tap recognizer. A tap writes the bindable
 * SelectedStarValue, and that property's change callback redraws every star, so a value set
 * through a binding shows the same way as a tap.
 */
using Xamarin.Forms;

namespace ZensaBex.Controls
{
    /// <summary>
    /// Five stars for rating the ride: a tap on the n-th star sets SelectedStarValue to n and
    /// fills the stars up to it.
    /// </summary>
    public class RatingBar : StackLayout
    {
        public static readonly BindableProperty SelectedStarValueProperty =
            BindableProperty.Create(nameof(SelectedStarValue), typeof(int), typeof(RatingBar), 0,
                propertyChanged: (bindable, oldValue, newValue) => ((RatingBar)bindable).FillStars());

        public RatingBar()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.Center;
            Spacing = 12;
            for (int i = 1; i <= 5; i++)
            {
                // The copy is needed because all iterations share i; capturing i directly would
                // make every tap set 6.
                int starValue = i;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (sender, e) => SelectedStarValue = starValue;
                var star = new Image { Source = "star2_24px.png", WidthRequest = 36, HeightRequest = 36, AutomationId = "star" + starValue };
                star.GestureRecognizers.Add(tap);
                Children.Add(star);
            }
        }

        public int SelectedStarValue
        {
            get => (int)GetValue(SelectedStarValueProperty);
            set => SetValue(SelectedStarValueProperty, value);
        }

        void FillStars()
        {
            // Children are indexed from 0 while values start at 1: with 3, stars 0 to 2 get the
            // filled image and the rest the empty one.
            for (int i = 0; i < Children.Count; i++)
            {
                ((Image)Children[i]).Source = i < SelectedStarValue ? "star_24px.png" : "star2_24px.png";
            }
        }
    }
}
