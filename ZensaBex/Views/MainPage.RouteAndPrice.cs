/*
 * Serves the main map page: it finds the user's location, turns picked addresses into a drawn
 * route, prices the order and starts order polling. CheckUserLocationTask and RealAddressSelected
 * both reset MainVM.OrderVM.Points to a single start point. DrawRouteTask reads those points to
 * place pins, draw a polyline and fit the camera, and it keeps the line in MainVM.RoutePolyline so
 * a later redraw can skip the directions request. CalculateTask prices the current order, sets the
 * slider range from that price, then calls CalculateAndFillCarTypesTask to price every car type.
 * SetTimer starts a one-second loop of OrderCheck calls tagged with an ID kept in MainVM.
 */
using Acr.UserDialogs;
using ZensaBex.Controls;
using ZensaBex.Helpers;
using ZensaBex.Models;
using ZensaBex.Models.GoogleModels;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using ZensaBex.ViewModels;
using System.Collections.ObjectModel;
using Point = ZensaBex.Models.CalveViaModels.Point;


namespace ZensaBex.Views
{
    public partial class MainPage : ContentPage
    {
        #region Locations

        //Gets user location, gets nearest locations, then fetches them and shows in a listview
        async Task CheckUserLocationTask()
        {
            try
            {
                UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["GettingLocation"]);
                // The request waits at most 10 seconds for a medium-accuracy fix; the token source
                // is kept in the locationCts field rather than a local, so the lookup can be
                // cancelled from outside this method.
                GeolocationRequest geolocationRequest = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
                locationCts = new CancellationTokenSource();
                Location location = await Geolocation.GetLocationAsync(geolocationRequest, locationCts.Token);
                // A cancellation that lands after the fix has arrived still aborts here; the
                // OperationCanceledException falls to the general catch, which hides the loading
                // dialog.
                locationCts.Token.ThrowIfCancellationRequested();
                if (location != null)
                {
                    map.MyLocationEnabled = true;
                    // Distance in kilometres from the current city's center, used after the camera
                    // move to decide whether to offer a city change.
                    var distanceFromCenter = Location.CalculateDistance(App.User.CityInfo.Center.Latitude, App.User.CityInfo.Center.Longitude, location.Latitude, location.Longitude, DistanceUnits.Kilometers);
                    List<Point> foundResult = new List<Point>();
                    string language = Preferences.Get("language", "en");
                    // Addresses near the fix are requested in the language saved in preferences,
                    // or "en" when none is saved.
                    foundResult = Helper.TransformGoogleResult(await App.ApiService.GetGoogleResultsClosest(location.Latitude, location.Longitude, language), false, true);
                    MainVM.RealLocationsList = foundResult;
                    UserDialogs.Instance.HideLoading();


                    // The order restarts from scratch: earlier points are dropped so the nearest
                    // found address becomes the only start point.
                    if (MainVM.OrderVM.Points.Count > 0)
                    {
                        MainVM.OrderVM.Points.Clear();
                    }
                    if (foundResult.Count > 0)
                    {
                        MainVM.OrderVM.Points.Add(MainVM.RealLocationsList.FirstOrDefault());
                        MainVM.FoundPoint = MainVM.RealLocationsList.FirstOrDefault();
                        shouldIgnore = true;
                        if (noLocationStack.IsVisible)
                        {
                            noLocationStack.IsVisible = false;
                        }
                        // The bottom tab fades in and the nearby-address list slides up only when
                        // something was found; with no results the camera still moves to the user.
                        await bottomTab.FadeTo(1, 250, Easing.CubicOut);
                        await realLocationPanContainer.ShowTabAnimation();
                    }
                    await map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(
                        new CameraPosition(new Position(location.Latitude, location.Longitude), 17)),
                        TimeSpan.FromSeconds(0.3));
                    // The city check runs only when the user is over 50 km from the chosen city
                    // and there is another city to offer. Example: centers at 3 km and 80 km give
                    // a minimum of 3, so the user is asked to switch to the first city; if every
                    // center is over 50 km away, they are offered the city list instead.
                    if (distanceFromCenter > 50 && Settings.Cities.Count > 1)
                    {
                        List<double> distances = new List<double>();
                        foreach (var city in Settings.Cities)
                        {
                            distances.Add(Location.CalculateDistance(location, city.Center.Latitude, city.Center.Longitude, DistanceUnits.Kilometers));
                        }
                        var minDistance = distances.Min();
                        if (minDistance > 50)
                        {
                            if (await UserDialogs.Instance.ConfirmAsync(LocalizationResourceManager.Current["FarFromCity"] + "?", null, LocalizationResourceManager.Current["Change"], LocalizationResourceManager.Current["NoThanks"]))
                            {
                                MainVM.GoToPageCommand.Execute(typeof(CityPage));
                                return;
                            }
                        }
                        else
                        {
                            // Distances were added in the same order as Settings.Cities, so the
                            // index of the first minimum points at the matching city.
                            var id = distances.IndexOf(minDistance);
                            var minDistanceCity = Settings.Cities[id];
                            if (await UserDialogs.Instance.ConfirmAsync(LocalizationResourceManager.Current["FarFromCity"] + " " + LocalizationResourceManager.Current["ChangeTo"] + " " + minDistanceCity.Name + "?", null, LocalizationResourceManager.Current["Change"], LocalizationResourceManager.Current["NoThanks"]))
                            {
                                await Helper.UserCityCheck(minDistanceCity, true);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (FeatureNotEnabledException fneEx)
            {
                System.Console.WriteLine("Error getting location: " + fneEx.Message);
                UserDialogs.Instance.HideLoading();
                if (Device.RuntimePlatform == Device.Android)
                {
                    await DependencyService.Get<IGeoLocationService>().TurnOnGPS();
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error getting location: " + e.Message);
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// List selection handler: like the location lookup, it makes the chosen address the
        /// order's only point, then hides the nearby-address list.
        /// </summary>
        async void RealAddressSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Point foundPoint = e.SelectedItem as Point;
            if (MainVM.OrderVM.Points.Count > 0)
            {
                MainVM.OrderVM.Points.Clear();
            }
            MainVM.OrderVM.Points.Add(foundPoint);
            MainVM.FoundPoint = foundPoint;
            await realLocationPanContainer.HideTabAnimation();
        }

        /// <summary>
        /// Redraws the map from MainVM.OrderVM.Points. With noPathCalculation true, the stored
        /// MainVM.RoutePolyline is reused, so it must already hold a route from an earlier call.
        /// Camera moves are posted to the main thread and not awaited, so this method returns and
        /// logs before the camera finishes moving.
        /// </summary>
        async Task DrawRouteTask(bool noPathCalculation = false)
        {
            var userPoints = MainVM.OrderVM.Points;
            map.Pins.Clear();
            map.Polylines.Clear();
            // A single point has no route, so the distance is reset and the camera centers on it.
            // Bounds built from one position collapse to that point, so the final box is that
            // point with 20 pixels of padding.
            if (userPoints.Count == 1)
            {
                Device.BeginInvokeOnMainThread(async () => {
                    MainVM.Distance = 0;
                    var position = new Position(userPoints[0].Latitude, userPoints[0].Longitude);
                    await map.MoveCamera(CameraUpdateFactory.NewPosition(position));
                    var positionsBounds = Xamarin.Forms.GoogleMaps.Bounds.FromPositions(new List<Position> { position });
                    var northwest = positionsBounds.NorthWest;
                    var southwest = positionsBounds.SouthWest;
                    CameraUpdate bounds = CameraUpdateFactory.NewBounds(new Bounds(
                        new Position(southwest.Latitude - (northwest.Latitude - southwest.Latitude) / 3,
                        southwest.Longitude - (southwest.Longitude - southwest.Longitude) / 3),
                        new Position(2 * northwest.Latitude - southwest.Latitude, 2 * positionsBounds.NorthEast.Longitude - northwest.Longitude)), 20);

                    await map.AnimateCamera(bounds, TimeSpan.FromSeconds(1));
                });
            }
            else
            {
                List<Position> allPositions = new List<Position>();
                if (noPathCalculation)
                {
                    // Reuses the previous line as is, without a new directions request and without
                    // changing MainVM.Distance.
                    allPositions = MainVM.RoutePolyline.Positions.ToList();
                }
                else
                {
                    var originLatitude = userPoints[0].Latitude;
                    var originLongitude = userPoints[0].Longitude;
                    var destLatitude = userPoints[userPoints.Count - 1].Latitude;
                    var destLongitude = userPoints[userPoints.Count - 1].Longitude;
                    // Directions run from the first to the last point, and the full point list is
                    // passed along for the stops in between.
                    var directions = await App.ApiService.GetGoogleDirections(originLatitude, originLongitude, destLatitude, destLongitude, userPoints.ToList());
                    var route = directions.Routes.FirstOrDefault();
                    if (route != null)
                    {
                        allPositions = PolylineHelper.Decode(route.OverviewPolyline.Points).ToList();
                        MainVM.Distance = Helper.GetRouteDistance(route);
                    }

                    // Fallback when no route came back or it decoded to fewer than two positions:
                    // the user's points are appended as straight segments and the distance is
                    // shown as 0.
                    if (allPositions.Count < 2)
                    {
                        allPositions.AddRange(userPoints.Select(point => new Position(point.Latitude, point.Longitude)));
                        MainVM.Distance = 0;
                    }
                    var responsePolyline = new Polyline
                    {
                        StrokeColor = Color.FromHex("#333333"),
                        StrokeWidth = 4
                    };

                    foreach (var position in allPositions)
                    {
                        responsePolyline.Positions.Add(position);
                    }

                    // Kept on the view model so a later call with noPathCalculation can draw the
                    // same line again.
                    MainVM.RoutePolyline = responsePolyline;
                }
                map.Polylines.Add(MainVM.RoutePolyline);

                // Pins go only on intermediate stops, so the first and last points get none here.
                // Labels count from 1, so index 1 is labelled 2.
                for (int i = 1; i < userPoints.Count - 1; i++)
                {
                    BitmapDescriptor icon = BitmapDescriptorFactory.FromBundle("circle_24px");
                    var pin = new Pin
                    {
                        Type = PinType.Place,
                        Icon = icon,
                        Label = $"Точка {i + 1}",
                        Address = userPoints[i].Main,
                        Position = new Position(userPoints[i].Latitude, userPoints[i].Longitude)
                    };
                    map.Pins.Add(pin);
                }
                Device.BeginInvokeOnMainThread(async () => {
                    await map.MoveCamera(CameraUpdateFactory.NewPosition(new Position(allPositions[0].Latitude, allPositions[0].Longitude)));
                    var positionsBounds = Xamarin.Forms.GoogleMaps.Bounds.FromPositions(allPositions);
                    var northwest = positionsBounds.NorthWest;
                    var southwest = positionsBounds.SouthWest;
                    // Widens the box around the route. With a southern edge at 10 and a northern
                    // edge at 12, latitude spans 9.33 to 14: a third of the height below and a
                    // full height above. The western edge stays put and the eastern edge moves out
                    // by the full width, so 20 to 21 becomes 20 to 22.
                    CameraUpdate bounds = CameraUpdateFactory.NewBounds(new Bounds(
                        new Position(southwest.Latitude - (northwest.Latitude - southwest.Latitude)/3,
                        southwest.Longitude - (southwest.Longitude - southwest.Longitude) / 3),
                        new Position(2 * northwest.Latitude - southwest.Latitude, 2 * positionsBounds.NorthEast.Longitude - northwest.Longitude)), 20);

                    await map.AnimateCamera(bounds, TimeSpan.FromSeconds(1));
                });
            }
            System.Console.WriteLine("Finished route");
        }

        #endregion
        /// <summary>
        /// Prices the current order with the selected car type, then prices all car types. The
        /// visible price is zeroed first, so after a failed request it stays 0 and calculationError
        /// is true.
        /// </summary>
        async Task CalculateTask()
        {
            MainVM.TempPrice = 0;
            MainVM.OrderVM.AddCost = 0;
            // An order with more than one point drops the "incity" parameter before the request is
            // built.
            if (MainVM.OrderVM.Points.Count > 1 && MainVM.OrderVM.Parameters.Contains("incity"))
            {
                MainVM.OrderVM.Parameters.Remove("incity");
            }
            // With no car type chosen, the first configured one is used and the order button text
            // names it.
            if (MainVM.OrderVM.CarType == null)
            {
                MainVM.OrderVM.CarType = Settings.SettingsResult.CarTypes[0];
                orderLabel.Text = LocalizationResourceManager.Current["ToOrder"] + " " + MainVM.OrderVM.CarType.CarName.ToLower();
            }
            try
            {
                var response = await App.ApiService.CreateOrCalculate(
                    App.User.Authorization,
                    MainVM.OrderVM.CreateRequest("CALCULATE", false),
                    App.User.CityInfo.TaxiServiceId,
                    shouldCalculate: true);
                MainVM.TempPrice = response.Cost;
                calculationError = false;
                // The slider range is rebuilt only after a successful price; on failure it keeps
                // its previous range.
                ResetSlider();
            }
            catch (Exception e)
            {
                calculationError = true;
                System.Console.WriteLine(e.Message);
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["FailedToCalculate"]);
            }
            // The car type list is built once from settings with the first entry selected. Later
            // calls keep the existing items and selection and only refresh their prices.
            if (MainVM.CarTypesList == null)
            {
                List<CarTypeInfoItem> temp = new List<CarTypeInfoItem>();
                foreach (CarType carType in Settings.SettingsResult.CarTypes)
                {
                    temp.Add(new CarTypeInfoItem() { CarType = carType });
                }
                MainVM.CarTypesList = new ObservableCollection<CarTypeInfoItem>(temp);

                var first = MainVM.CarTypesList.FirstOrDefault();
                if (first != null)
                    first.IsSelected = true;
            }
            await CalculateAndFillCarTypesTask();
        }

        /// <summary>
        /// Sends one calculate request per car type at once and waits for all of them. WhenAll
        /// returns results in the order the tasks were added, so responses[i] belongs to
        /// CarTypes[i]. If any request fails, the exception is logged and no price is updated, even
        /// for requests that succeeded.
        /// </summary>
        async Task CalculateAndFillCarTypesTask()
        {
            try
            {
                var tasksWithCalculations = new List<Task<CreateOrCalculateResponse>>();
                foreach (CarType carType in Settings.SettingsResult.CarTypes)
                {
                    var createOrCalculateRequest = MainVM.OrderVM.CreateRequest("CALCULATE", false, carType);
                    tasksWithCalculations.Add(App.ApiService.CreateOrCalculate(App.User.Authorization, createOrCalculateRequest, App.User.CityInfo.TaxiServiceId, shouldCalculate: true));
                }
                var responses = await Task.WhenAll(tasksWithCalculations);
                for (int i = 0; i < Settings.SettingsResult.CarTypes.Length; i++)
                {
                    // Items are matched by car type Id; a configured type with no list item is
                    // skipped.
                    var carTypeItem = MainVM.CarTypesList.FirstOrDefault(x => x.CarType.Id == Settings.SettingsResult.CarTypes[i].Id);
                    if (carTypeItem != null)
                        carTypeItem.Price = responses[i].Cost;
                }
                System.Console.WriteLine("Finished filling cars");
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Sets the price slider to run from the calculated price to twice it, e.g. 300 to 600, or
        /// from 0 to 1 when there is no price. Xamarin.Forms rejects a Minimum that is not below
        /// Maximum, so the range is first reset to 0..1 and Maximum is raised before Minimum;
        /// setting Minimum to 300 while Maximum is still 1 would throw.
        /// </summary>
        void ResetSlider()
        {
            slider.Minimum = 0;
            slider.Maximum = 1;
            if (MainVM.TempPrice != 0)
            {
                slider.Maximum = MainVM.TempPrice * 2;
                slider.Minimum = MainVM.TempPrice;
            }
        }
        //Gets OrderCheck result every second until result is found
        void SetTimer()
        {
            // Each call stores a new ID in MainVM.MainTimerID and passes the same value to every
            // OrderCheck call of this timer. Device.StartTimer fires every second for as long as
            // OrderCheck returns true.
            MainVM.MainTimerID = DateTime.Now.GetHashCode();
            var timerID = MainVM.MainTimerID;
            // A default DateTime means no car timeout is known: the progress bar shows no fixed
            // end, and the timerWhenStarted and carTimeOut fields are left unchanged.
            if (MainVM.OrderStatusVM.CarTimeout == new DateTime())
            {
                SetProgressBarUndeterminedState();
                Device.StartTimer(TimeSpan.FromSeconds(1), () => OrderCheck(timerID));
                return;
            }

            timerWhenStarted = DateTime.Now;
            carTimeOut = MainVM.OrderStatusVM.CarTimeout;
            Device.StartTimer(TimeSpan.FromSeconds(1), () => OrderCheck(timerID));
        }
    }
}
