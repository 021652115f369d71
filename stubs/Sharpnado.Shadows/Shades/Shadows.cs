// Stand-in for Sharpnado.Shadows' Shadows view, written for this project.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Sharpnado.Shades
{
    /// <summary>
    /// A view that draws Shades (drop shadows) under its Content, with rounded corners.
    /// </summary>
    public class Shadows : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(Shadows), 0);

        public static readonly BindableProperty ShadesProperty =
            BindableProperty.Create(nameof(Shades), typeof(IEnumerable<Shade>), typeof(Shadows));

        public int CornerRadius
        {
            get => (int)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public IEnumerable<Shade> Shades
        {
            get => (IEnumerable<Shade>)GetValue(ShadesProperty);
            set => SetValue(ShadesProperty, value);
        }
    }
}
