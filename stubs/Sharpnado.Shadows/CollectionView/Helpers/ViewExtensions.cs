// Stand-in for Sharpnado.CollectionView's view animation helpers, written for this project. They
// run on Xamarin.Forms' own animation clock; each Task ends with true if the animation was
// cancelled.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Sharpnado.CollectionView.Helpers
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Passes the colours from fromColor to toColor to callback over length ms.
        /// </summary>
        public static Task<bool> ColorTo(this VisualElement self, Color fromColor, Color toColor, Action<Color> callback, uint length = 250, Easing easing = null)
        {
            Color Blend(double t) => Color.FromRgba(
                fromColor.R + t * (toColor.R - fromColor.R),
                fromColor.G + t * (toColor.G - fromColor.G),
                fromColor.B + t * (toColor.B - fromColor.B),
                fromColor.A + t * (toColor.A - fromColor.A));

            return Run(self, nameof(ColorTo), new Animation(t => callback(Blend(t))), length, easing);
        }

        internal static Task<bool> Run(VisualElement view, string name, Animation animation, uint length, Easing easing)
        {
            var done = new TaskCompletionSource<bool>();
            animation.Commit(view, name, 16, length, easing, (value, cancelled) => done.TrySetResult(cancelled));
            return done.Task;
        }
    }

    public static class SharpnadoViewExtensions
    {
        /// <summary>
        /// Changes HeightRequest (from the current height when none was set) to height over length
        /// ms.
        /// </summary>
        public static Task<bool> HeightRequestTo(this VisualElement view, double height, uint length = 250, Easing easing = null)
        {
            double start = view.HeightRequest >= 0 ? view.HeightRequest : view.Height;
            return ViewExtensions.Run(view, nameof(HeightRequestTo), new Animation(v => view.HeightRequest = v, start, height), length, easing);
        }
    }
}
