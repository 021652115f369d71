/*
 * Backs a page for adding, renaming or deleting a favorite point, and for searching places to pick
 * from. The constructor builds every command as a closure over one FavoritesPageViewModel, and
 * reads and changes that view model's TempPoint, SelectedFavItem and FavoriteItems. Save, rename
 * and delete then go through that view model's commands and close the page with a PopAsync. Search
 * results land in PlaceSearchResults for binding.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;
using ZensaBex.Models;
using static ZensaBex.Helpers.Helper;
using ZensaBex.Views;
using ZensaBex.Models.CalveViaModels;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.ViewModels
{
    public class AddFavoriteViewModel : BaseViewModel
    {
        /// <summary>
        /// Created once per view model and passed with every Google search from it, so all those
        /// searches share one token.
        /// </summary>
        public string SessionToken;
        private List<Point> _placeSearchResults;
        private string customName;

        public ICommand SearchCommand { get; }
        public ICommand GoToPointOnMapPageCommand { get; }
        public ICommand DeletePointCommand { get; }
        public ICommand SavePointCommand { get; }

        public List<Point> PlaceSearchResults { get => _placeSearchResults; set => SetProperty(ref _placeSearchResults, value); }
        public string CustomName { get => customName; set => SetProperty(ref customName, value); }


        public AddFavoriteViewModel(FavoritesPageViewModel favoritesVM)
        {
            
            SessionToken = Guid.NewGuid().ToString();
            SearchCommand = new AsyncCommand<string>((searchTerms) => PerformSearch(searchTerms));
            GoToPointOnMapPageCommand = new AsyncCommand(() => GoToPointOnMapPage(favoritesVM));
            DeletePointCommand = new AsyncCommand(() => DeletePoint(favoritesVM));
            SavePointCommand = new AsyncCommand(() => SavePoint(favoritesVM)); 
        }

        

        /// <summary>
        /// Removes whatever SelectedFavItem is at the time the command runs, then leaves the page.
        /// </summary>
        private async Task DeletePoint(FavoritesPageViewModel favoritesVM)
        {
            favoritesVM.DeleteCommand.Execute(favoritesVM.SelectedFavItem);
            await Shell.Current.Navigation.PopAsync();
        }
        private async Task SavePoint(FavoritesPageViewModel favoritesVM)
        {
            // With a null or empty name nothing is saved and the page stays open.
            if (!String.IsNullOrEmpty(CustomName))
            {
                // No selected item means a new point: TempPoint gets the name and goes into a new
                // FavoriteItem.
                if (favoritesVM.SelectedFavItem is null)
                {
                    favoritesVM.TempPoint.ObjectName = CustomName;
                    FavoriteItem tempItem = new FavoriteItem()
                    {
                        FavPoint = favoritesVM.TempPoint
                    };
                    favoritesVM.AddCommand.Execute(tempItem);
                }
                else
                {
                    favoritesVM.SelectedFavItem.FavPoint.ObjectName = CustomName;
                    // Replaces FavoriteItems with a new collection holding the same items, so
                    // bindings see a new instance after the rename, before SaveCommand runs.
                    favoritesVM.FavoriteItems = new System.Collections.ObjectModel.ObservableCollection<FavoriteItem>(favoritesVM.FavoriteItems);
                    favoritesVM.SaveCommand.Execute(null);
                }
                await Shell.Current.Navigation.PopAsync();
            }
        }

        private async Task GoToPointOnMapPage(FavoritesPageViewModel favoritesVM)
        {
            // The map page always opens on the user's city center, whatever the device location
            // is.
            Xamarin.Forms.GoogleMaps.Position pos = new Xamarin.Forms.GoogleMaps.Position(App.User.CityInfo.Center.Latitude, App.User.CityInfo.Center.Longitude);
            await Shell.Current.Navigation.PushAsync(new PointOnMapPage(pos, null, favoritesVM));
        }

        private async Task PerformSearch(string searchTerms)
        {
            // Terms of one or two characters return at once. For null, the null-conditional
            // comparison is false, so the check falls through and the emptiness test below ends
            // the search.
            if (searchTerms?.Length < 3 && searchTerms.Length>0) return;

            if (!string.IsNullOrEmpty(searchTerms))
            {

                // The city center is the fallback when permission is not granted or no last known
                // location exists.
                var lat = App.User.CityInfo.Center.Latitude;
                var lng = App.User.CityInfo.Center.Longitude;
                if (await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>() == PermissionStatus.Granted)
                {
                    var location = await Geolocation.GetLastKnownLocationAsync();
                    if (!(location is null))
                    {
                        lat = location.Latitude;
                        lng = location.Longitude;
                    }
                }
                var lang = Preferences.Get("language", "en");
                // A GeoObject with Local set selects the service's own search. Otherwise Google is
                // queried with "lat,lng" as the bias, for example "41.2,69.2".
                if (Settings.SettingsResult.GeoObject != null && Settings.SettingsResult.GeoObject.Local)
                {
                    var result = await App.ApiService.GetLocalResultsExact(App.User.CityInfo.TaxiServiceId, lang, searchTerms);
                    List<Point> list = TransformLocalSearchResult(result, new Xamarin.Essentials.Location(lat, lng));
                    PlaceSearchResults = result.Points;
                    
                }
                else
                {
                    var result = await App.ApiService.GetGoogleResultsExact(searchTerms, lang, $"{lat},{lng}", SessionToken);
                    PlaceSearchResults = TransformGoogleResult(result);
                }
            }
        }

        
        

        
    }
}
