/*
 * Collapses the expanded cars panel on a downward swipe: the cars list, the price panel and the
 * dimming backdrop animate back in parallel over 250 ms. The map's padding is then bound to the
 * price tab's height, and the selected car type is scrolled to the centre of the list.
 */
using Xamarin.Forms;
using System;
using ZensaBex.Controls;
using System.Threading.Tasks;
using System.Linq;
using Sharpnado.CollectionView.Helpers;
using ZensaBex.ViewModels;
using Xamarin.Forms.GoogleMaps;
using ZensaBex.Converters;

namespace ZensaBex.Views
{
    public partial class MainPage : ContentPage
    {
        async void OnCarsStackSwipedDown(object sender, SwipedEventArgs e)
        {
            // A visible backdrop marks the expanded state, so swipes while collapsed do nothing.
            if (!backgroundBox.IsVisible) return;

            await Task.WhenAll(
                carsStack.HeightRequestTo(390, 250),
                priceStack.TranslateTo(0, 0, 250),
                backgroundBox.ColorTo(backgroundBox.BackgroundColor, Color.Transparent, c => backgroundBox.BackgroundColor = c, 250)
                );

            // The box visibility swap runs only after all three animations complete.
            backgroundBox.IsVisible = false;
            phantomBox.IsVisible = true;

            await Task.Delay(10);

            map.SetBinding(Map.PaddingProperty, new Binding("Height", converter: new ThicknessConverter(), source: priceTab));
            var selectedCarType = MainVM.CarTypesList.FirstOrDefault(x => x.IsSelected);

            // Finds the row whose BindingContext is the selected car type.
            var selectedCarView = carsInnerStack.Children.FirstOrDefault(x => x.BindingContext == selectedCarType);


            await carsScrollView.ScrollToAsync(selectedCarView, ScrollToPosition.Center, animated: true);
        }
    }
}
