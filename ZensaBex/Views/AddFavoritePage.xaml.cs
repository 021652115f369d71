/*
 * Lets the user pick a place for a favorite, then either saves it at once or asks for a name.
 * Tapping a search result fetches coordinates by GoogleId when needed, sends street-only results
 * to NumberPage for a house number, saves home and work entries directly, and otherwise keeps the
 * point in TempPoint and switches the page to naming. The page and its AddFavoriteViewModel share
 * one FavoritesPageViewModel, whose SelectedFavItem, TempPoint and IsEditingMode carry state
 * between pages.
 */
using System;
using System.Linq;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFavoritePage : ContentPage
    {
        readonly FavoritesPageViewModel _favoritesVM;

        public AddFavoritePage(FavoritesPageViewModel favoritesVM)
        {
            _favoritesVM = favoritesVM;

            // Set before InitializeComponent, so the controls created there inherit this context
            // as they are added.
            BindingContext = new AddFavoriteViewModel(favoritesVM);

            InitializeComponent();

            // An existing favorite opens already in naming mode, with its Description as the
            // locked search text and Main as the name.
            if (favoritesVM.SelectedFavItem != null && favoritesVM.SelectedFavItem.FavPoint != null)
            {
                SetEditPointMode(favoritesVM.SelectedFavItem.FavPoint.Description, favoritesVM.SelectedFavItem.FavPoint.Main);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // IsEditingMode is a one-shot flag on the shared view model; clearing it here means
            // naming mode, built from TempPoint, is entered once each time it is set.
            if (_favoritesVM.IsEditingMode)
            {
                _favoritesVM.IsEditingMode = false;

                PrepareForNaming();
            }
        }

        /// <summary>
        /// Switches from searching to naming: hides the results list and the map option, shows
        /// delete and done, and disables the search entry so its text stays fixed.
        /// </summary>
        private void SetEditPointMode(string searchText, string pointName = "")
        {
            namingGrid.IsVisible = true;
            placesList.IsVisible = false;
            deleteButton.IsVisible = true;
            doneButton.IsVisible = true;

            searchEntry.Text = searchText;
            namingEntry.Text = pointName;
            searchEntry.IsEnabled = false;
            onMapStack.IsVisible = false;
        }

        private async void ListItemTapped(object sender, ItemTappedEventArgs e)
        {
            var vModel = BindingContext as AddFavoriteViewModel;
            var tappedPoint = e.Item as Point;
            var lang = Preferences.Get("language", "en");
            bool needStreetNumber = false;

            // Details are looked up unless the point has a settlement id, a street id and no
            // building number; only that case skips the lookup. The single & evaluates both
            // comparisons.
            if (tappedPoint.SettlementExternalId == null || !(tappedPoint.StreetExternalId != null & tappedPoint.BuildingNumber == null))
            {
                // Details are requested only by GoogleId, so a point with a VisicomId alone is
                // used as it stands.
                if (tappedPoint.GoogleId != null)
                {
                    var place = await App.ApiService.GetPlaceDetails(tappedPoint.GoogleId, lang, vModel.SessionToken);
                    // With no details the point has no coordinates, so the tap is dropped.
                    if (place?.PlaceResult == null)
                        return;
                    // A result typed route is a street without a house, so instead of taking
                    // coordinates the user is sent to NumberPage.
                    if (place.PlaceResult.Types.Contains("route"))
                    {
                        needStreetNumber = true;
                    }
                    else
                    {
                        tappedPoint.Latitude = place.PlaceResult.Geometry.Location.Lat;
                        tappedPoint.Longitude = place.PlaceResult.Geometry.Location.Lng;
                    }
                }
            }

            if (needStreetNumber)
            {
                await Navigation.PushAsync(new NumberPage(tappedPoint.Main + ", " + tappedPoint.Description, _favoritesVM, null, null));
            }
            else if (_favoritesVM.SelectedFavItem?.Type == "house")
            {
                tappedPoint.ObjectName = LocalizationResourceManager.Current["House"];

                SaveAndPop(tappedPoint);
            }
            else if (_favoritesVM.SelectedFavItem?.Type == "work")
            {
                tappedPoint.ObjectName = LocalizationResourceManager.Current["Work"];

                SaveAndPop(tappedPoint);
            }
            else
            {
                _favoritesVM.TempPoint = tappedPoint;
                PrepareForNaming();
            }
        }

        private async void SaveAndPop(Point point)
        {
            _favoritesVM.SelectedFavItem.FavPoint = point;
            // FavoriteItems is replaced by a new collection holding the same items rather than
            // being changed in place.
            _favoritesVM.FavoriteItems = new System.Collections.ObjectModel.ObservableCollection<FavoriteItem>(_favoritesVM.FavoriteItems);
            // Runs after the point is assigned to SelectedFavItem and before the page is popped.
            _favoritesVM.SaveCommand.Execute(null);
            await Navigation.PopAsync();
        }

        private void PrepareForNaming()
        {
            // Needs TempPoint to be set; its Main becomes the locked search text and the name
            // starts empty for the user to type.
            SetEditPointMode(_favoritesVM.TempPoint.Main);
            namingEntry.Focus();
        }
    }
}
