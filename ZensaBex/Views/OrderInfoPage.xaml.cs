/*
 * Shows a placed taxi order on a map and keeps it current while the page is visible. The
 * constructor builds the view model and attaches the route command; OnAppearing runs that command
 * and starts a one-second timer that calls CheckOrder. CheckOrder asks the API for the order
 * status, adds or animates the car pin, sets the status text, and pops to the root page once the
 * order is closed. VM.ContinueTimer is the shared switch that OnDisappearing and the closing paths
 * clear to stop polling. The mode button toggles between a car-and-user view and one showing point
 * pins and the route, and user camera moves pause car-following for ten seconds.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using ZensaBex.Controls;
using ZensaBex.Helpers;
using ZensaBex.Models.GoogleModels;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.ViewModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using Location = Xamarin.Essentials.Location;
using TimeSpan = System.TimeSpan;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderInfoPage : ContentPage
    {
        /// <summary>
        /// Page binding context; holds the order points, cost, status text, polling flag,
        /// pins-drawn flag and route polyline that the handlers below read and write.
        /// </summary>
        public OrderInfoPageViewModel VM;

        /// <summary>
        /// Time of the last user pan or find-me; the car-follow camera moves only once this is over
        /// ten seconds old, and starting ten seconds back lets the first car animation move the
        /// camera at once.
        /// </summary>
        private DateTime lastMovedDateTime = DateTime.Now.AddSeconds(-10);

        public OrderInfoPage(HistoryItem historyItem)
        {
            VM = new OrderInfoPageViewModel(historyItem);
            // Must run before OnAppearing, which executes DrawRouteAndPinsCommand, and before the
            // binding context is set.
            SetCommands();
            BindingContext = VM;
            InitializeComponent();
            // Parses the serve time with the current culture and throws if it is null or
            // unparseable; an order whose serve time has passed cannot be cancelled from this
            // page.
            if (DateTime.Parse(historyItem.ServeDateTime) < DateTime.Now)
                cancelBtn.IsVisible = false;
            Helper.SetMap(map);
        }

        private void SetCommands()
        {
            // Treats the first point as the user's position, so Points must hold at least one
            // entry. The polyline is only stored in VM.RoutePolyline; it reaches the map when
            // SwitchModeClicked adds it.
            VM.DrawRouteAndPinsCommand = new Command(async () =>
            {
                var userPoints = VM.Points;
                var userLocation = new Location
                {
                    Latitude = userPoints[0].Latitude,
                    Longitude = userPoints[0].Longitude,
                };
                var userPositionIcon = BitmapDescriptorFactory.FromBundle("me");
                // The page draws this on each appearing; the "me" pin is added only once.
                if (map.Pins.All(x => x.Label != "me"))
                    map.Pins.Add(new Pin
                    {
                        Flat = true,
                        Label = "me",
                        Position = new Position(userLocation.Latitude, userLocation.Longitude),
                        Icon = userPositionIcon
                    });
                // A single-point order gets just the user pin, and RoutePolyline is not set here.
                if (userPoints.Count > 1)
                {
                    var originLatitude = userPoints[0].Latitude;
                    var originLongitude = userPoints[0].Longitude;
                    var destinationLatitude = userPoints[userPoints.Count - 1].Latitude;
                    var destinationLongitude = userPoints[userPoints.Count - 1].Longitude;
                    var allPositions = new System.Collections.Generic.List<Position>();
                    // Requests directions from the first to the last point, passing the full point
                    // list; FirstOrDefault gives null when no route comes back.
                    var route = (await App.ApiService.GetGoogleDirections(originLatitude, originLongitude, destinationLatitude, destinationLongitude, userPoints.ToList())).Routes.FirstOrDefault();
                    if (route != null)
                        allPositions = PolylineHelper.Decode(route.OverviewPolyline.Points).ToList();
                    // Fallback to straight segments through the order points: with no route and
                    // three points, the polyline has three positions and two segments. If decoding
                    // yields one position, that position stays first, followed by the points.
                    if (allPositions.Count < 2)
                        allPositions.AddRange(userPoints.Select(point => new Position(point.Latitude, point.Longitude)));
                    var polyline = new Polyline { StrokeColor = Color.FromHex("#333333"), StrokeWidth = 4 };

                    foreach (var position in allPositions)
                        polyline.Positions.Add(position);
                    VM.RoutePolyline = polyline;
                }
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearing, so directions are requested and the polyline rebuilt each
            // time.
            VM.DrawRouteAndPinsCommand.Execute(null);
            // Polls once a second until CheckOrder returns false; polling stopped when the page
            // disappeared starts again here.
            VM.ContinueTimer = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                return CheckOrder();
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            VM.ContinueTimer = false;
        }

        /// <summary>
        /// Queues the request on the main thread and returns the flag at once, so the return
        /// reflects earlier ticks; a closing response stops the timer on the next tick. A new
        /// request is sent each second whether or not the previous one has finished.
        /// </summary>
        private bool CheckOrder()
        {
            Console.WriteLine("Checking order...");
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Checked before and after the await so a response arriving after the page
                    // disappeared or the order closed changes nothing.
                    if (!VM.ContinueTimer)
                        return;
                    var request = new StatusOrCancelRequest
                    {
                        Data = new StatusData { Id = VM.OrderId },
                        Mode = "STATUS"
                    };
                    var response = await App.ApiService.StatusOrCancel(App.User.Authorization, request, App.User.CityInfo.TaxiServiceId);
                    if (!VM.ContinueTimer)
                        return;
                    if (response.Data.ClosedStatus == 0) //Еще открыт
                    {
                        VM.Cost = response.Data.Cost;
                        if (response.Data.Location != null)
                        {
                            // Car locations with a timestamp more than an hour old are ignored.
                            if (DateTime.Parse(response.Data.Location.DateTime) > DateTime.Now.AddHours(-1))
                            {
                                var mePin = map.Pins.ToList().Find(x => x.Label == "me");

                                // The first fresh location adds the car pin and frames car and
                                // user; later ones animate the existing pin.
                                if (!VM.PinsDrawn)
                                {
                                    var carLocationIcon = BitmapDescriptorFactory.FromBundle("carpin");
                                    map.Pins.Add(new Pin
                                    {
                                        Flat = true,
                                        Label = "car",
                                        Position = new Position(response.Data.Location.Latitude, response.Data.Location.Longitude),
                                        Icon = carLocationIcon
                                    });
                                    VM.PinsDrawn = true;
                                    await Helper.MoveMap(map, new Position(response.Data.Location.Latitude, response.Data.Location.Longitude), mePin.Position);
                                }
                                else
                                {
                                    var carPin = map.Pins.ToList().Find(x => x.Label == "car");
                                    if (carPin != null)
                                    {
                                        var animation = new Animation();

                                        // A bearing of 0 is treated as missing, leaving the pin's
                                        // rotation as it is.
                                        if (response.Data.Location.Bearing != 0)
                                        {
                                            var bearingAnimation = new Animation(v => carPin.Rotation = (float)v, carPin.Rotation, response.Data.Location.Bearing);
                                            animation.Add(0, 1, bearingAnimation);
                                        }
                                        // Each frame reads the pin's current position, so it moves
                                        // a fraction v of the remaining distance: at v = 0.5 it
                                        // sits halfway between its current spot and the target,
                                        // and at v = 1 it equals the target.
                                        var positionAnimation = new Animation(v => carPin.Position = new Position(v * response.Data.Location.Latitude + (1 - v) * carPin.Position.Latitude, v * response.Data.Location.Longitude + (1 - v) * carPin.Position.Longitude), 0, 1);
                                        animation.Add(0, 1, positionAnimation);
                                        // Runs once over 1000 ms at 16 ms per frame. When
                                        // finished, the camera follows only if the user has not
                                        // moved it in the last ten seconds; the light icon means
                                        // the simple mode framing car and user, otherwise the
                                        // route positions are framed too.
                                        animation.Commit(this, "MoveCar2", 16, 1000, Easing.CubicInOut, async (v, c) =>
                                        {
                                            if (mePin != null && lastMovedDateTime.AddSeconds(10) < DateTime.Now)
                                            {
                                                if (((FileImageSource)grayOrBlackCarBtn.ImageSource).File.Contains("light"))
                                                    await Helper.MoveMap(map, carPin.Position, mePin.Position);
                                                else
                                                    await Helper.MoveMapWithRoutePositions(map, VM.RoutePolyline, carPin.Position, mePin.Position);
                                            }
                                        }, () =>
                                        {
                                            return false;
                                        });

                                    }
                                }
                            }
                        }

                        // An open order with no serve time is treated as cancelled by the driver,
                        // which ends polling and leaves the page.
                        if (response.Data.ServeDateTime == null)
                        {
                            UserDialogs.Instance.Toast(LocalizationResourceManager.Current["DriverCanceled"]);
                            VM.ContinueTimer = false;
                            await Navigation.PopToRootAsync();
                        }
                        else
                        {
                            var serveDateTime = DateTime.Parse(response.Data.ServeDateTime);
                            // More than a minute before the serve time, the text depends on the
                            // arrival and boarding timestamps; otherwise the trip text is shown
                            // whatever they hold.
                            if (serveDateTime > DateTime.Now.AddMinutes(1))
                            {
                                if (response.Data.ArrivedDateTime == null && response.Data.WithPassengersDateTime == null)
                                {
                                    // Within the hour the Minutes component is the whole remaining
                                    // count, plus one: 25 min 30 s left shows 26.
                                    if (serveDateTime < DateTime.Now.AddHours(1))
                                        VM.MainText = $"{LocalizationResourceManager.Current["After"]} {((serveDateTime - DateTime.Now).Minutes + 1)} {LocalizationResourceManager.Current["MinutesArrive"]}";
                                    else
                                        VM.MainText = $"{LocalizationResourceManager.Current["WillArrive"]} {serveDateTime.ToShortDateString()} {LocalizationResourceManager.Current["At"].ToLower()} {serveDateTime.TimeOfDay:hh\\:mm}";
                                }
                                else if (response.Data.ArrivedDateTime != null && response.Data.WithPassengersDateTime == null)
                                {
                                    // Driver has arrived but passengers are not yet aboard;
                                    // cancelling is no longer offered.
                                    VM.MainText = LocalizationResourceManager.Current["CarHere"];
                                    cancelBtn.IsVisible = false;
                                }
                                else if (response.Data.WithPassengersDateTime != null || (response.Data.ArrivedDateTime != null && response.Data.WithPassengersDateTime != null))
                                {
                                    // Any boarding time means the trip is under way.
                                    VM.MainText = LocalizationResourceManager.Current["HaveNiceTrip"];
                                    cancelBtn.IsVisible = false;
                                }
                            }
                            else
                            {
                                VM.MainText = LocalizationResourceManager.Current["HaveNiceTrip"];
                                cancelBtn.IsVisible = false;
                            }
                        }
                    }
                    else
                    {
                        // Closed status 1 shows thanks, 8 shows the driver-cancelled toast, and
                        // any other non-zero status shows the generic closed message; all of them
                        // stop polling and pop to root.
                        if (response.Data.ClosedStatus == 1)
                            UserDialogs.Instance.Toast(LocalizationResourceManager.Current["ThankYou"]);
                        else if (response.Data.ClosedStatus == 8)
                            UserDialogs.Instance.Toast(LocalizationResourceManager.Current["DriverCanceled"]);
                        else
                            UserDialogs.Instance.Toast(LocalizationResourceManager.Current["OrderClosed"]);
                        VM.ContinueTimer = false;
                        await Navigation.PopToRootAsync();
                    }
                }
                catch (Exception ex)
                {
                    // Errors are only logged; the flag is untouched, so the next tick tries again.
                    Console.WriteLine("Order check exception: " + ex.Message);
                }
            });

            return VM.ContinueTimer;
        }

        private async void MapClicked(object sender, MapClickedEventArgs e)
        {
            // Centres on the tapped point at zoom 17 with no bearing over 0.3 s.
            await map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(e.Point, 17, 0)), TimeSpan.FromSeconds(0.3));
        }

        private async void FindMeTapped(object sender, EventArgs e)
        {
            try
            {
                var location = await Geolocation.GetLastKnownLocationAsync();
                if (location != null)
                {
                    var currentPosition = new Position(location.Latitude, location.Longitude);

                    map.MyLocationEnabled = true;
                    // Find-me counts as a user camera move, pausing car-following for ten seconds.
                    lastMovedDateTime = DateTime.Now;
                    await map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(currentPosition, 18, 0)),
                        TimeSpan.FromSeconds(0.3));
                }
            }
            catch
            {
                Console.WriteLine("Error getting location");
            }
        }

        private async void SwitchModeClicked(object sender, EventArgs e)
        {
            // The current mode is read from the button image file name: a name containing "light"
            // means the simple view, and this branch switches to the route view.
            if (((FileImageSource)grayOrBlackCarBtn.ImageSource).File.Contains("light"))
            {
                grayOrBlackCarBtn.ImageSource = "directions_car_24px.png";
                var points = VM.Points;
                for (int i = 0; i < points.Count; i++)
                {
                    // The first point gets its own icon; every later point shares the circle icon.
                    var bitmap = i == 0 ? BitmapDescriptorFactory.FromBundle("map_24px") : BitmapDescriptorFactory.FromBundle("circle_24px");

                    var point = new Pin
                    {
                        Type = PinType.Place,
                        Icon = bitmap,
                        Label = $"Точка {i + 1}",
                        Address = points[i].Main,
                        Position = new Position(points[i].Latitude, points[i].Longitude),
                    };
                    map.Pins.Add(point);
                }

                if (VM.RoutePolyline != null)
                    map.Polylines.Add(VM.RoutePolyline);
                var userPin = map.Pins.ToList().Find(x => x.Label == "me");
                // The user pin is hidden in route view and shown again when switching back.
                userPin.IsVisible = false;
                var carPin = map.Pins.ToList().Find(x => x.Label == "car");
                // Frames the route with the car position when a car pin exists, or null otherwise.
                await Helper.MoveMapWithRoutePositions(map, VM.RoutePolyline, carPin?.Position, userPin.Position);
            }
            else
            {
                // Back to the simple view: the polyline and point pins added above are removed,
                // and the user pin is shown again.
                map.Polylines.Clear();
                grayOrBlackCarBtn.ImageSource = "directions_car_light_24px.png";
                // Removes a pin found with Type Place on each pass, running at most Count - 1
                // passes.
                for (int i = map.Pins.Count - 1; i > 0; i--)
                    map.Pins.Remove(map.Pins.ToList().Find(x => x.Type == PinType.Place));
                var userPin = map.Pins.ToList().Find(x => x.Label == "me");
                if (userPin != null)
                    userPin.IsVisible = true;
                var carPin = map.Pins.ToList().Find(x => x.Label == "car");
                // The camera is reframed only when both car and user pins exist.
                if (carPin != null && userPin != null)
                    await Helper.MoveMap(map, carPin.Position, userPin.Position);
            }
        }

        private async void BackClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void PinClicked(object sender, PinClickedEventArgs e)
        {
            // Marks the tap handled so the map does not apply its default pin tap handling.
            e.Handled = true;
        }

        private void CameraMoveStarted(object sender, CameraMoveStartedEventArgs e)
        {
            // Only user gestures reset the timer; camera moves made by code do not pause
            // car-following.
            if (e.IsGesture)
                lastMovedDateTime = DateTime.Now;
        }
    }
}
