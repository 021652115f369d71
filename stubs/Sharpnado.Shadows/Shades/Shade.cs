// Stand-in for Sharpnado.Shadows' Shade and SingleShadeExtension, written for this project.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Sharpnado.Shades
{
    /// <summary>
    /// One shadow: its colour, opacity, offset from the view and blur radius.
    /// </summary>
    public class Shade : Element
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(Shade), Color.Black);

        public static readonly BindableProperty OpacityProperty =
            BindableProperty.Create(nameof(Opacity), typeof(double), typeof(Shade), 1.0);

        public static readonly BindableProperty OffsetProperty =
            BindableProperty.Create(nameof(Offset), typeof(Point), typeof(Shade), default(Point));

        public static readonly BindableProperty BlurRadiusProperty =
            BindableProperty.Create(nameof(BlurRadius), typeof(double), typeof(Shade), 0.0);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public double Opacity
        {
            get => (double)GetValue(OpacityProperty);
            set => SetValue(OpacityProperty, value);
        }

        public Point Offset
        {
            get => (Point)GetValue(OffsetProperty);
            set => SetValue(OffsetProperty, value);
        }

        public double BlurRadius
        {
            get => (double)GetValue(BlurRadiusProperty);
            set => SetValue(BlurRadiusProperty, value);
        }
    }

    /// <summary>
    /// {sh:SingleShade ...}: Shades holding one Shade with the given values.
    /// </summary>
    public class SingleShadeExtension : IMarkupExtension<ReadOnlyCollection<Shade>>
    {
        public Color Color { get; set; } = Color.Black;

        public double Opacity { get; set; } = 1;

        public Point Offset { get; set; }

        public double BlurRadius { get; set; }

        public ReadOnlyCollection<Shade> ProvideValue(IServiceProvider serviceProvider) =>
            new ReadOnlyCollection<Shade>(new[] { new Shade { Color = Color, Opacity = Opacity, Offset = Offset, BlurRadius = BlurRadius } });

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
