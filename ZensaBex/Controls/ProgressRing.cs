using System;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace ZensaBex.Controls
{
    /// <summary>
    /// MainPage's car-search countdown: a ring filled clockwise to Value (0 to 100) around the
    /// time left (Text) and the whole hours left (AdditionalText); StartSpinning turns it into
    /// an endless spinner when the wait has no known end.
    /// </summary>
    public class ProgressRing : Grid
    {
        const double Size = 64;
        const double Radius = 29;

        readonly Path arc = new Path { Stroke = new SolidColorBrush(Color.FromHex("#FDCD23")), StrokeThickness = 4, StrokeLineCap = PenLineCap.Round };
        readonly ActivityIndicator spinner = new ActivityIndicator { Color = Color.FromHex("#FDCD23"), IsVisible = false };
        readonly Label textLabel = new Label { FontSize = 14, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center };
        readonly Label additionalTextLabel = new Label { FontSize = 10, HorizontalOptions = LayoutOptions.Center, IsVisible = false };
        double value;

        public ProgressRing()
        {
            WidthRequest = Size;
            HeightRequest = Size;
            Children.Add(new Ellipse { Stroke = new SolidColorBrush(Color.FromHex("#F2F2F2")), StrokeThickness = 4, Margin = 1 });
            Children.Add(arc);
            Children.Add(spinner);
            Children.Add(new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Children = { textLabel, additionalTextLabel }
            });
        }

        public string Text
        {
            get => textLabel.Text;
            set => textLabel.Text = value;
        }

        public string AdditionalText
        {
            get => additionalTextLabel.Text;
            set => additionalTextLabel.Text = value;
        }

        public bool TextIsVisible
        {
            get => textLabel.IsVisible;
            set => textLabel.IsVisible = value;
        }

        public bool AdditionalTextIsVisible
        {
            get => additionalTextLabel.IsVisible;
            set => additionalTextLabel.IsVisible = value;
        }

        public double Value
        {
            get => value;
            set
            {
                this.value = value;
                DrawArc();
            }
        }

        public void StartSpinning()
        {
            arc.IsVisible = false;
            spinner.IsVisible = true;
            spinner.IsRunning = true;
        }

        /// <summary>
        /// An arc from the top of the ring, clockwise through Value * 3.6 degrees; a full ring
        /// stops just short of its start, where an arc to the same point would draw nothing.
        /// </summary>
        void DrawArc()
        {
            double angle = Math.Min(Math.Max(value, 0), 99.99) * 3.6 * Math.PI / 180;
            var figure = new PathFigure { StartPoint = new Point(Size / 2, Size / 2 - Radius) };
            figure.Segments.Add(new ArcSegment
            {
                Point = new Point(Size / 2 + Radius * Math.Sin(angle), Size / 2 - Radius * Math.Cos(angle)),
                Size = new Size(Radius, Radius),
                SweepDirection = SweepDirection.Clockwise,
                IsLargeArc = angle > Math.PI
            });
            arc.Data = new PathGeometry { Figures = { figure } };
        }
    }
}
