// Stand-in for Xamarin.CommunityToolkit's SafeAreaEffect, written for this project.
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    /// <summary>
    /// Which edges of the view it is set on keep clear of the system bars.
    /// </summary>
    public static class SafeAreaEffect
    {
        public static readonly BindableProperty SafeAreaProperty =
            BindableProperty.CreateAttached("SafeArea", typeof(SafeArea), typeof(SafeAreaEffect), default(SafeArea));

        public static SafeArea GetSafeArea(BindableObject bindable) => (SafeArea)bindable.GetValue(SafeAreaProperty);

        public static void SetSafeArea(BindableObject bindable, SafeArea value) => bindable.SetValue(SafeAreaProperty, value);
    }
}
