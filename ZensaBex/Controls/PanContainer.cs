using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZensaBex.Controls
{
    /// <summary>
    /// A bottom sheet of MainPage (price choice, addresses found near the rider, order info,
    /// rating): hidden until ShowTabAnimation slides it up, hidden again by HideTabAnimation.
    /// </summary>
    public class PanContainer : ContentView
    {
        public PanContainer()
        {
            IsVisible = false;
            VerticalOptions = LayoutOptions.End;
        }

        /// <summary>
        /// The sheet's own view; MainPage fades it while it swaps the order info.
        /// </summary>
        public View SheetContent
        {
            get => Content;
            set => Content = value;
        }

        public async Task ShowTabAnimation()
        {
            TranslationY = SlideDistance;
            IsVisible = true;
            await this.TranslateTo(0, 0, 250, Easing.CubicOut);
        }

        public async Task HideTabAnimation()
        {
            await this.TranslateTo(0, SlideDistance, 250, Easing.CubicIn);
            IsVisible = false;
            TranslationY = 0;
        }

        /// <summary>
        /// Far enough down to be out of sight: the height of the page area the sheet sits in.
        /// </summary>
        double SlideDistance => Parent is VisualElement parent && parent.Height > 0 ? parent.Height : System.Math.Max(Height, 0);
    }
}
