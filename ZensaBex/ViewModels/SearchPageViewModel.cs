using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using ZensaBex.Helpers;
using ZensaBex.Views;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.ViewModels
{
    /// <summary>
    /// Finds a stop for the order, or for the all-points list when one is given. The list starts
    /// with the favourites and recent points and shows search results once the rider types.
    /// </summary>
    public class SearchPageViewModel : BaseViewModel
    {
        public string SessionToken;
        private List<Point> _placeSearchResults;
        private string _headerText;

        public ICommand SearchCommand { get; }
        public ICommand OnMapTappedCommand { get; }
        public ICommand InCityTappedCommand { get; }

        public MainPageViewModel MainVM { get; }
        public AllPointsPageViewModel AllPointsPageViewModel { get; }

        /// <summary>
        /// True while the entry's text is still the one the page put there (the name of the stop
        /// being edited); the search that text sets off is skipped.
        /// </summary>
        public bool InitialLoad { get; set; } = true;

        public List<Point> PlaceSearchResults { get => _placeSearchResults; set => SetProperty(ref _placeSearchResults, value); }
        public string HeaderText { get => _headerText; set => SetProperty(ref _headerText, value); }

        public SearchPageViewModel(AllPointsPageViewModel allPointsPageViewModel = null)
        {
            MainVM = ((AppShell)Shell.Current).MainVM;
            AllPointsPageViewModel = allPointsPageViewModel;

            // One token per page instance groups the map-service lookups of this search session.
            SessionToken = Guid.NewGuid().ToString();
            ShowUserPoints();

            SearchCommand = new AsyncCommand<string>(searchTerms => PerformSearch(searchTerms));
            OnMapTappedCommand = new AsyncCommand(OnMapTapped);
            InCityTappedCommand = new AsyncCommand(InCityTapped);
        }

        private void ShowUserPoints()
        {
            PlaceSearchResults = MainVM.FavoritesAndRecentPoints?.ToList();
            HeaderText = LocalizationResourceManager.Current["PopularAddresses"];
        }

        private async Task PerformSearch(string searchTerms)
        {
            if (InitialLoad)
            {
                InitialLoad = false;
                return;
            }
            // An emptied entry brings the favourites back; one or two characters are ignored.
            if (string.IsNullOrEmpty(searchTerms))
            {
                ShowUserPoints();
                return;
            }
            if (searchTerms.Length < 3)
                return;

            // Biased to the last known position when location is already allowed, otherwise to
            // the city centre.
            var location = new Location(App.User.CityInfo.Center.Latitude, App.User.CityInfo.Center.Longitude);
            if (await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>() == PermissionStatus.Granted)
                location = await Geolocation.GetLastKnownLocationAsync() ?? location;

            var lang = Preferences.Get("language", "en");
            if (Settings.SettingsResult.GeoObject != null && Settings.SettingsResult.GeoObject.Local)
                PlaceSearchResults = Helper.TransformLocalSearchResult(await App.ApiService.GetLocalResultsExact(App.User.CityInfo.TaxiServiceId, lang, searchTerms), location);
            else
                PlaceSearchResults = Helper.TransformGoogleResult(await App.ApiService.GetGoogleResultsExact(searchTerms, lang, FormattableString.Invariant($"{location.Latitude},{location.Longitude}"), SessionToken));
            HeaderText = LocalizationResourceManager.Current["SearchingLocation"];
        }

        private async Task OnMapTapped()
        {
            // The map opens on the pickup when there is one, otherwise on the city centre.
            var pickup = MainVM.OrderVM.Points.FirstOrDefault();
            var position = pickup != null ? new Position(pickup.Latitude, pickup.Longitude) : new Position(App.User.CityInfo.Center.Latitude, App.User.CityInfo.Center.Longitude);
            await Shell.Current.Navigation.PushAsync(new PointOnMapPage(position, AllPointsPageViewModel));
        }

        /// <summary>
        /// The taximeter ride: the pickup alone is the order, which the route command prices with
        /// the "incity" parameter.
        /// </summary>
        private async Task InCityTapped()
        {
            if (AllPointsPageViewModel != null)
                MainVM.OrderVM.Points = AllPointsPageViewModel.Points.ToList();
            MainVM.CalculateAndBuildRouteCommand.Execute(true);
            await Shell.Current.Navigation.PopToRootAsync();
        }
    }
}
