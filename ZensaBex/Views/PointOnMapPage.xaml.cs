/*
 * Lets the user pick a place on a map. When the camera comes to rest, its target is looked up
 * through a local service or through Google, as settings choose. The first result is placed on the
 * view model's FoundPoint. Favorites are drawn as pins, and tapping a pin sets FoundPoint straight
 * away. The camera handlers share shouldIgnore and searchCts: zoom buttons suppress the next
 * lookup, and starting a move cancels the pending one.
 */
using ZensaBex.ViewModels;
using Sharpnado.Shades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PointOnMapPage : ContentPage
    {
        readonly PointOnMapPageViewModel vm;
        /// <summary>
        /// Set by the zoom buttons so that the camera events from that animation neither hide the
        /// tab nor start a lookup. The next CameraIdled clears it.
        /// </summary>
        bool shouldIgnore = false;
        /// <summary>
        /// Holds the current lookup's token source. A new one is made on each idle, and it is
        /// cancelled when the camera starts moving again.
        /// </summary>
        System.Threading.CancellationTokenSource searchCts;

        public PointOnMapPage(Position initialPosition, AllPointsPageViewModel allPointsPageViewModel = null, FavoritesPageViewModel favoritesVM = null)
        {
            vm = new PointOnMapPageViewModel(initialPosition, allPointsPageViewModel, favoritesVM);
            BindingContext = vm;

            InitializeComponent();

            ZensaBex.Helpers.Helper.SetMap(map);

            // Favorite pins are drawn only when no favorites view model is passed in.
            if (favoritesVM == null)
                DrawPins();
        }

        private void DrawPins()
        {
            // Only favorites that have a point are pinned. With none, the fav button keeps its
            // default visibility.
            List<Models.FavoriteItem> favPoints = App.User.LocalFavorites.Where(x => x.FavPoint != null).ToList();
            if (favPoints.Count > 0)
            {
                favBtn.IsVisible = true;
                foreach (Models.FavoriteItem item in favPoints)
                {
                    string type = "";

                    // "house" gives house_pin, "work" gives work_pin, and any other type gives
                    // star_pin. The name is used both as the label and as the bundled icon.
                    if (item.Type == "house")
                        type = "house_pin";
                    else if (item.Type == "work")
                        type = "work_pin";
                    else
                        type = "star_pin";

                    // Tag keeps the favorite's point so that OnPinClicked can cast it back.
                    Pin pin = new Pin()
                    {
                        Tag = item.FavPoint,
                        Label = type,
                        Position = new Position(item.FavPoint.Latitude, item.FavPoint.Longitude),
                        Icon = BitmapDescriptorFactory.FromBundle(type)
                    };

                    map.Pins.Add(pin);
                }
            }
        }

        private async void ZoomClicked(object sender, EventArgs e)
        {
            shouldIgnore = true;

            // Steps one zoom level around the current target, e.g. from 15 to 16 for "in". Any
            // other parameter zooms out.
            if ((string)((Button)sender).CommandParameter == "in")
                 await map.AnimateCamera(CameraUpdateFactory.NewPositionZoom(map.CameraPosition.Target, map.CameraPosition.Zoom + 1), TimeSpan.FromSeconds(0.3));
            else
                 await map.AnimateCamera(CameraUpdateFactory.NewPositionZoom(map.CameraPosition.Target, map.CameraPosition.Zoom - 1), TimeSpan.FromSeconds(0.3));
        }

        private void FavButtonClicked(object sender, EventArgs e)
        {
            // Flips each pin's visibility on its own, so the button toggles all favorites
            // together.
            foreach(Pin pin in map.Pins)
            {
                if (pin.IsVisible)
                    pin.IsVisible = false;
                else
                    pin.IsVisible = true;
            }
        }

        private async void MapClicked(object sender, MapClickedEventArgs e)
        {
            // Centers on the tapped spot at zoom 17. shouldIgnore is not set, so the idle that
            // follows runs a lookup there.
            await map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(e.Point, 17)), TimeSpan.FromSeconds(0.3));
        }

        private async void FindMeTapped(object sender, EventArgs e)
        {
            try
            {
                // Uses only the last known location. A null result leaves the camera where it is,
                // and any exception is just logged.
                var location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();
                if (location != null)
                    await map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(location.Latitude, location.Longitude), 17)), TimeSpan.FromSeconds(0.3));
            }
            catch
            {
                Console.WriteLine("Error getting location");
            }
        }

        async void CameraMoveStarted(object sender, CameraMoveStartedEventArgs e)
        {
            if (shouldIgnore)
                return;

            // Cancels an in-flight lookup so that its result cannot arrive after the map has
            // moved.
            if (searchCts != null && !searchCts.IsCancellationRequested)
                searchCts.Cancel();
            await addPointTab.FadeTo(0, 250, Easing.CubicOut);
        }

        async void CameraIdled(object sender, CameraIdledEventArgs e)
        {
            if (shouldIgnore)
            {
                shouldIgnore = false;
                return;
            }

            // If e is null, the map's current target is used instead.
            Position position = e != null ? e.Position.Target : map.CameraPosition.Target;

            Models.CalveViaModels.Point newPoint = new Models.CalveViaModels.Point();

            try
            {
                // Cleared before the tab fades in, so the previous result isn't shown while the
                // lookup runs.
                vm.FoundPoint = null;
                await addPointTab.FadeTo(1, 250, Easing.CubicOut);

                searchCts = new System.Threading.CancellationTokenSource();
                List<Models.CalveViaModels.Point> foundPoints = new List<Models.CalveViaModels.Point>();

                string language = Xamarin.Essentials.Preferences.Get("language", "en");

                // The local service is used only when the settings geo object exists and is
                // flagged Local. Otherwise Google is queried.
                if (Settings.SettingsResult.GeoObject != null && Settings.SettingsResult.GeoObject.Local)
                {
                    Models.CalveViaModels.PointsResponse res = await App.ApiService.GetLocalResultsClosest(App.User.CityInfo.TaxiServiceId, language, position.Longitude, position.Latitude, searchCts.Token);
                    foundPoints = Helpers.Helper.TransformLocalSearchResult(res, new Xamarin.Essentials.Location(position.Latitude, position.Longitude), true);
                }
                else
                {
                    Models.GoogleModels.GoogleResult res = await App.ApiService.GetGoogleResultsClosest(position.Latitude, position.Longitude, language, searchCts.Token);
                    foundPoints = Helpers.Helper.TransformGoogleResult(res, true);
                }

                // First() throws on an empty list, which leads to the catch and an
                // unknown-location point. The coordinates are overwritten so that the point sits
                // exactly at the camera target.
                newPoint = foundPoints.First();
                newPoint.Latitude = position.Latitude;
                newPoint.Longitude = position.Longitude;

                vm.FoundPoint = newPoint;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception while searching - " + ex.Message);
                // Only this exact exception type returns silently, leaving FoundPoint null.
                if (ex.GetType() == typeof(System.Threading.Tasks.TaskCanceledException))
                    return;

                // Any other failure yields a point with the localized UnknownLocation name at the
                // camera position.
                newPoint.ObjectName = Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current["UnknownLocation"];
                vm.FoundPoint = newPoint;
                vm.FoundPoint.Latitude = position.Latitude;
                vm.FoundPoint.Longitude = position.Longitude;
            }
        }

        private async void BackClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void OnPinClicked(object sender, PinClickedEventArgs e)
        {
            // Marking the event handled stops the map's default pin handling. The tag is the point
            // that DrawPins stored.
            e.Handled = true;
            Models.CalveViaModels.Point point = (Models.CalveViaModels.Point)e.Pin.Tag;
            vm.FoundPoint = point;
        }
    }
}
