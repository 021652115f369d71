/*
 * Event handlers for the main ordering screen, all working on the shared MainVM state. Camera
 * events drive pickup search: moving cancels the pending search through searchCts, and an idle
 * camera reverse-geocodes its centre into the first route point, then reloads nearby cars. The
 * flags firstLoad and shouldIgnore let the startup idle and idles caused by code-driven camera
 * moves skip that search. Ordering runs MakeOrderTapped, then MakeOrderTask, then the API. A
 * failure whose message contains "token" clears saved cards. The remaining handlers toggle route
 * display, price editing, favourites and the animated panels.
 */
using System.Diagnostics;
using Acr.UserDialogs;
using Sharpnado.CollectionView.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using ZensaBex.Models;
using ZensaBex.Services;

namespace ZensaBex.Views;

public partial class MainPage : ContentPage
{
    //Get position when camera stop moving and search for car
    private async void CameraIdled(object sender, CameraIdledEventArgs e)
    {
        // The very first idle only loads cars, so startup never overwrites points with a
        // reverse-geocoded pickup.
        if (firstLoad)
        {
            await LoadNearCars();
            firstLoad = false;
            return;
        }

        // Set by ZoomClicked and FavoriteItemTapped before their own camera animations; one idle
        // is skipped, then searching resumes.
        if (shouldIgnore)
        {
            shouldIgnore = false;
            return;
        }

        else
        {
            if (MainVM.MainPageStatus == PageStatus.Initial)
            {
                Position? mapPos = e?.Position.Target ?? map.CameraPosition.Target;

                Models.CalveViaModels.Point point = new();

                try
                {
                    if (noLocationStack.IsVisible == true)
                    {
                        noLocationStack.IsVisible = false;
                    }

                    MainVM.FoundPoint = null;

                    await bottomTab.FadeTo(1, 250, Easing.CubicOut);

                    // A fresh token per search; CameraMoveStarted cancels it when the user pans
                    // again, which ends the awaited request here.
                    searchCts = new();

                    List<Models.CalveViaModels.Point> points = new();
                    var lang = Preferences.Get("language", "en");

                    // The city settings choose the geocoder: the service's local geo objects, or
                    // Google results.
                    if (Settings.SettingsResult.GeoObject?.Local == true)
                    {
                        points = Helpers.Helper.TransformLocalSearchResult(await App.ApiService.GetLocalResultsClosest(App.User.CityInfo.TaxiServiceId, lang, mapPos.Value.Longitude, mapPos.Value.Latitude, searchCts.Token), new Location(mapPos.Value.Latitude, mapPos.Value.Longitude), true, false);
                    }
                    else
                    {
                        points = Helpers.Helper.TransformGoogleResult(await App.ApiService.GetGoogleResultsClosest(mapPos.Value.Latitude, mapPos.Value.Longitude, lang, searchCts.Token), true, false);
                    }

                    
                    // An empty result makes First throw, which lands in the catch and yields an
                    // "UnknownLocation" point.
                    point = points.First();
                    // The camera centre replaces the geocoder's coordinates, so the pickup sits
                    // exactly under the screen centre rather than at the matched address.
                    point.Latitude = mapPos.Value.Latitude;
                    point.Longitude = mapPos.Value.Longitude;

                    // The pickup always occupies index 0; later points are destinations and are
                    // left intact.
                    if (MainVM.OrderVM.Points.Count > 0)
                    {
                        MainVM.OrderVM.Points[0] = point;
                    }
                    else
                    {
                        MainVM.OrderVM.Points.Add(point);
                    }

                    MainVM.FoundPoint = point;

                    await LoadNearCars();
                }
                catch(Exception exc)
                {
                    System.Console.WriteLine("Exception while searching - " + exc.Message);
                    // A cancelled search is abandoned silently because a newer camera move has
                    // already started another one.
                    if (exc.GetType() == typeof(TaskCanceledException))
                    {
                        return;
                    }
                    
                    point.ObjectName = LocalizationResourceManager.Current["UnknownLocation"];
                    point.Latitude = mapPos.Value.Latitude;
                    point.Longitude = mapPos.Value.Longitude;

                    // Unlike the success path, the fallback discards all destinations and leaves
                    // only the unknown pickup.
                    MainVM.OrderVM.Points.Clear();
                    MainVM.OrderVM.Points.Add(point);
                    MainVM.FoundPoint = point;
                }
            }

            // With a route shown, moving the map does not change points; it only refreshes the
            // cars nearby.
            if (MainVM.MainPageStatus == PageStatus.RouteAndPrice)
            {
                await LoadNearCars();
            }
        }
    }

    //Pin public transport clicked
    private void PinClicked(object sender, PinClickedEventArgs e)
    {
        // Marking the tap handled keeps the map's default pin-tap behaviour from running.
        e.Handled = true;
    }

    private async Task ChooseCarHandler(CarTypeInfoItem selectedCarType)
    {
        // Clearing every flag first keeps exactly one car type selected.
        foreach (var carType in MainVM.CarTypesList)
        {
            carType.IsSelected = false;
        }

        selectedCarType.IsSelected = true;
        MainVM.OrderVM.CarType = selectedCarType.CarType;
        MainVM.TempPrice = selectedCarType.Price;

        orderLabel.Text = LocalizationResourceManager.Current["ToOrder"] + " " + MainVM.OrderVM.CarType.CarName.ToLower();

        // backgroundBox is shown only while the cars stack is swiped up, so a choice collapses the
        // expanded list.
        if (backgroundBox.IsVisible == true)
        {
            OnCarsStackSwipedDown(null, null);
        }

        ResetSlider();

        await LoadNearCars();
    }
    
    private async void SetSectionTapped(object sender, EventArgs e)
    {
        if (MainVM.OrderVM.Points.Count > 0)
        {
            await Navigation.PushAsync(new SectionPage());
        }
    }

    private async void CameraMoveStarted(object sender, CameraMoveStartedEventArgs e)
    {
        //Check for user gesture
        if (e.IsGesture == true)
        {
            // Only user gestures update lastMovedDateTime; code-driven moves (except FindMeTapped
            // and CancelOrder, which set it themselves) leave it as is.
            lastMovedDateTime = DateTime.Now;
        }

        if (firstLoad == true || shouldIgnore == true)
        {
            return;
        }

        // Any search still in flight belongs to the old camera position, so it is cancelled before
        // CameraIdled starts a new one.
        if (searchCts != null && searchCts.IsCancellationRequested == false)
        {
            searchCts.Cancel();
        }

        if (MainVM.MainPageStatus == PageStatus.Initial)
        {
            await bottomTab.FadeTo(0, 250, Easing.CubicOut);
        }
    }

    private async Task PerformExpanderAnimations(object obj = null)
    {
        // When the call comes from the Expander it has already toggled itself; other callers pass
        // null or nothing, so the state is flipped here.
        if (obj is not Expander)
        {
            expander.IsExpanded = !expander.IsExpanded;
        }

        if (expander.State == ExpandState.Expanding)
        {
            showCarOrRouteBtn.IsVisible = false;
            // While expanded the map padding is unbound, so it stops following orderTab's height.
            // The collapse branch restores that binding through ThicknessConverter.
            map.RemoveBinding(Xamarin.Forms.GoogleMaps.Map.PaddingProperty);

            // Expanding tints the frame and turns the arrow in parallel, then fades the list in;
            // collapsing runs the same steps in reverse order.
            await Task.WhenAll(
            orderInfoFrame.ColorTo(orderInfoFrame.BackgroundColor, Color.FromHex("#F7F7F7"), c => orderInfoFrame.BackgroundColor = c, 250),
            angleImg.RotateTo(180, 250));
            await orderInfoList.FadeTo(1, 250);
        }

        else
        {
            await orderInfoList.FadeTo(0, 250);
            await Task.WhenAll(
                orderInfoFrame.ColorTo(orderInfoFrame.BackgroundColor, Color.White, c => orderInfoFrame.BackgroundColor = c, 250),
                angleImg.RotateTo(0, 250));

            showCarOrRouteBtn.IsVisible = true;
            map.SetBinding(Xamarin.Forms.GoogleMaps.Map.PaddingProperty, new Binding { Source = orderTab, Path = "Height", Converter = new Converters.ThicknessConverter() });
        }
    }

    //Make order button tapped
    private async Task MakeOrderTask()
    {
        if (MainVM.OrderVM.Payment != null)
        {
            // The payment token is matched against saved cards; an unsaved card skips the expiry
            // check.
            var the_card = App.User.SavedCards.FirstOrDefault(x => x.PaymentToken == MainVM.OrderVM.Payment.Data.CardInfo.PaymentToken?.ToString());

            if (the_card != null)
            {
                DateTime dateOfCreation = the_card.CreationDateTime;
                // Tokens are treated as valid for one year from the card's creation time. The
                // "token" text in the exception sends MakeOrderTapped down the card-clearing path.
                DateTime expirationDate = dateOfCreation.AddYears(1);

                if (expirationDate < DateTime.Now)
                {
                    throw new Exception("Card token exception");
                }
            }
        }

        var response = await App.ApiService.CreateOrCalculate(App.User.Authorization, MainVM.OrderVM.CreateRequest("CREATE", false), App.User.CityInfo.TaxiServiceId);
        if(response.Success == true)
        {
            MainVM.OrderStatusVM.Id = response.Id;
            // Both values zero leave CarTimeout at the default DateTime. Otherwise a zero
            // FindCarDelay gives now plus CarTimeout seconds (120 gives two minutes from now), and
            // a non-zero delay uses the parsed preliminary time.
            if(response.FindCarDelay == 0 && response.CarTimeout == 0)
            {
                MainVM.OrderStatusVM.CarTimeout = new();
            }
            else
            {
                MainVM.OrderStatusVM.CarTimeout = response.FindCarDelay == 0 ? DateTime.Now.AddSeconds(response.CarTimeout) : DateTime.Parse(MainVM.OrderVM.PreliminaryDateTime);
                responseCarDelay = response.FindCarDelay;
                responseCarTimeout = response.CarTimeout;
            }

            try
            {
                // Push notifications are registered only when permission is granted; any failure
                // here is logged and does not fail an order that already succeeded.
                var status = await DependencyService.Get<INotificationPermissionService>().CheckStatusAsync();
                if (status == PermissionStatus.Granted)
                {
                    await App.ApiService.StartFirebaseMessagingService(Settings.ServerUrl, MainVM.OrderStatusVM.Id, App.User.Name, App.User.Phone, Preferences.Get("language", "en"));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Firebase server error: " + e.Message);
            }

            SetTimer();
            // An already visible panel is swapped through SwitchOrderInfoFrame; a hidden one is
            // filled first and then animated in.
            if (orderInfoPanContainer.IsVisible)
            {
                await SwitchOrderInfoFrame(FillOrderInfoFrame);
            }
            else
            {
                FillOrderInfoFrame();
                await orderInfoPanContainer.ShowTabAnimation();
            }
        }

        else if(response.ErrorCode == -301 || response.ErrorCode == -302)
        {
            throw new Exception("Card token exception");
        }

        else
        {
            throw new Exception("Order creation returned no success");
        }
    }

    private async Task MakeOrderTapped()
    {
        try
        {
            // Permission is requested before the loading dialog, so MakeOrderTask's status check
            // sees the user's answer.
            await DependencyService.Get<INotificationPermissionService>().RequestAsync();
            UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["CreatingOrder"]);

            await MakeOrderTask();

            // After a successful order the map drops the user's location dot, pins and route line.
            map.MyLocationEnabled = false;
            map.Pins.Clear();
            map.Polylines.Clear();

            UserDialogs.Instance.HideLoading();
        }
        catch (Exception e)
        {
            UserDialogs.Instance.HideLoading();
            var message = String.Empty;
            // Messages containing "token" come from MakeOrderTask's card checks and lead to
            // removing the saved cards.
            if (e.Message.Contains("token"))
            {
                ClearCards();
                message = LocalizationResourceManager.Current["NewCardNeeded"];
            }
            else
            {
                message = LocalizationResourceManager.Current["FailedOrder"];
            }
            UserDialogs.Instance.Toast(message);
            Console.WriteLine("Order creation failed: " + e.Message);
        }
    }

    private async Task CancelOrder()
    {
        // The id is captured before the request because ReasonsPage needs it after the order state
        // is reset.
        int orderID = MainVM.OrderStatusVM.Id;

        lastMovedDateTime = DateTime.Now;

        // canceledInApp is set before the server call, regardless of the outcome.
        canceledInApp = true;

        try
        {
            UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["CancelingOrder"]);
            var response = await App.ApiService.StatusOrCancel(App.User.Authorization, MainVM.OrderStatusVM.CreateRequest("CLOSE"), App.User.CityInfo.TaxiServiceId, true);
            if (response.Success == true)
            {
                // A zero MainTimerID is set first, before the panels are hidden and the route is
                // rebuilt.
                MainVM.MainTimerID = 0;

                if (orderInfoPanContainer.IsVisible == true)
                {
                    await orderInfoPanContainer.HideTabAnimation();
                }

                if (expander.IsExpanded == true)
                {
                    await PerformExpanderAnimations(null);
                }

                MainVM.CalculateAndBuildRouteCommand.Execute(false);

                await Shell.Current.Navigation.PushAsync(new ReasonsPage(orderID, CancellationPageSource.Main));
            }
            else
            {
                // A failed response is thrown so the catch shows the same toast as a network
                // error.
                throw new Exception("Bad response from server");
            }

            UserDialogs.Instance.HideLoading();
        }
        catch (Exception e)
        {
            UserDialogs.Instance.HideLoading();
            UserDialogs.Instance.Toast("Failed to cancel order: " + e.Message);
        }
    }

    private async Task CancelOrderTapped()
    {
        var result = await UserDialogs.Instance.ConfirmAsync(LocalizationResourceManager.Current["ReallyCancel"], null, LocalizationResourceManager.Current["Yes"], LocalizationResourceManager.Current["Back"]);
        if (result == true)
        {
            await CancelOrder();
        }
    }

    //Menu btn clicked
    private void MenuTapped()
    {
        // Opening the menu cancels any pending location request held by locationCts.
        if (locationCts != null && locationCts.IsCancellationRequested == false)
        {
            locationCts.Cancel();
        }

        Shell.Current.FlyoutIsPresented = !Shell.Current.FlyoutIsPresented;
    }

    //Real location warning close button click
    private async void CloseRealLocationClicked(object sender, EventArgs e)
    {
        await realLocationPanContainer.HideTabAnimation();
    }

    //Map zoom
    private async void ZoomClicked(object sender, EventArgs e)
    {
        if (locationCts != null && locationCts.IsCancellationRequested == false)
        {
            locationCts.Cancel();
        }
        
        // The zoom animation ends in a CameraIdled event, and this flag keeps that idle from
        // re-geocoding the pickup.
        shouldIgnore = true;

        var whereToZoom = (string)((Button)sender).CommandParameter;
        if (whereToZoom == "in")
        {
            await map.AnimateCamera(CameraUpdateFactory.NewPositionZoom(map.CameraPosition.Target, map.CameraPosition.Zoom + 1), TimeSpan.FromSeconds(0.3));
        }
        else
        {
            await map.AnimateCamera(CameraUpdateFactory.NewPositionZoom(map.CameraPosition.Target, map.CameraPosition.Zoom - 1), TimeSpan.FromSeconds(0.3));
        }

        if (MainVM.MainPageStatus == PageStatus.Initial)
        {
            // The delay matches the 0.3 s animation, so cars load for the final camera position.
            await Task.Delay(300);
            await LoadNearCars();
        }
    }

    //My position button
    private async void FindMeTapped(object sender, EventArgs e)
    {
        try
        {
            // Only the cached location is used; when none exists nothing happens.
            Location location = await Geolocation.GetLastKnownLocationAsync();

            if (location != null)
            {
                var position = new Position(location.Latitude, location.Longitude);

                map.MyLocationEnabled = true;
                lastMovedDateTime = DateTime.Now;

                await map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(position, 18)), TimeSpan.FromSeconds(0.3));
            }
        }
        catch (Exception exc)
        {
            Console.WriteLine(exc.Message);
        }
    }

    //Switch mode button
    private async void SwitchModeTapped(object sender, EventArgs e)
    {
        // The "light" icon marks the state with the route hidden. Tapping draws point pins and the
        // route, and otherwise removes them.
        if (((FileImageSource)grayOrBlackCarBtn.ImageSource).File.Contains("light"))
        {
            grayOrBlackCarBtn.ImageSource = "directions_car_24px.png";

            var points = MainVM.OrderVM.Points;

            for (int i = 0; i < points.Count; i++)
            {
                // The first point gets the map icon and every later point a circle; labels are
                // numbered from 1.
                var icon = i == 0 ? BitmapDescriptorFactory.FromBundle("map_24px") : BitmapDescriptorFactory.FromBundle("circle_24px");

                var pin = new Pin
                {
                    Type = PinType.Place,
                    Icon = icon,
                    Label = $"Точка {i + 1}",
                    Address = points[i].Main,
                    Position = new Position(points[i].Latitude, points[i].Longitude)
                };

                map.Pins.Add(pin);
            }

            if (MainVM.RoutePolyline != null)
            {
                map.Polylines.Add(MainVM.RoutePolyline);
            }

            // The "me" pin is hidden while the route shows, and the camera frames the route
            // together with the car and "me" positions.
            var mePin = map.Pins.ToList().Find(x => x.Label == "me")!;
            mePin.IsVisible = false;
            var carPin = map.Pins.ToList().Find(x => x.Label == "car");
            await Helpers.Helper.MoveMapWithRoutePositions(map, MainVM.RoutePolyline, carPin?.Position, mePin.Position);
        }
        else
        {
            map.Polylines.Clear();
            grayOrBlackCarBtn.ImageSource = "directions_car_light_24px.png";

            // Each pass removes the first Place pin still on the map; the loop runs one pass fewer
            // than the pin count.
            for (int i = map.Pins.Count - 1; i > 0; i--)
            {
                map.Pins.Remove(map.Pins.ToList().Find(x => x.Type == PinType.Place));
            }

            var mePin = map.Pins.ToList().Find(x => x.Label == "me");
            if(mePin != null)
            {
                mePin.IsVisible = true;
            }

            var carPin = map.Pins.ToList().Find(x => x.Label == "car");
            if(carPin != null && mePin != null)
            {
                await Helpers.Helper.MoveMap(map, carPin.Position, mePin.Position);
            }
        }
    }

    private async Task ShowTab(string tabParameter)
    {
        if (tabParameter == "changePriceTab")
        {
            // The price can be edited only after a calculation succeeded and produced a non-zero
            // price; the slider starts at that price.
            if (MainVM.TempPrice != 0 && calculationError == false)
            {
                slider.Value = MainVM.TempPrice;
                await priceChoosePanContainer.ShowTabAnimation();
            }
            else
            {
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CantChangePrice"]);
            }
        }
    }

    private async void SavePriceClicked(object sender, EventArgs e)
    {
        UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["Calculating"]);

        var request = MainVM.OrderVM.CreateRequest("CALCULATE", false);

        // AddCost is zeroed so the server returns the base cost without the previous surcharge.
        request.Data!.AddCost = 0;

        try
        {
            var response = await App.ApiService.CreateOrCalculate(App.User.Authorization, request, App.User.CityInfo.TaxiServiceId, true);
            var responseCost = response.Cost;

            // The surcharge is the slider value minus the base cost; with the slider at 250 and a
            // cost of 200, AddCost is 50 and TempPrice 250.
            double difference = slider.Value - responseCost;
            MainVM.OrderVM.AddCost = difference;
            MainVM.TempPrice = responseCost + difference;

            await CalculateAndFillCarTypesTask();
            await priceChoosePanContainer.HideTabAnimation();
        }
        catch
        {
            UserDialogs.Instance.Toast(LocalizationResourceManager.Current["FailedToCalculate"]);
        }
        
        UserDialogs.Instance.HideLoading();
    }

    private void OnSliderValueChanged(object sender, ValueChangedEventArgs e)
    {
        // Snaps the slider to multiples of RoundingValue. With 10 and 237, 23.7 rounds to 24,
        // giving 240. Math.Round rounds halves to even, so 225 becomes 220.
        slider.Value = Math.Round(e.NewValue / Settings.RoundingValue) * Settings.RoundingValue;
    }

    //Favorite tab, tapped or first clicked (if empty)
    private async Task FavoriteItemTapped(FavoriteItem item)
    {
        // A favourite without a point opens FavoritesPage so the user can add one.
        if(item.FavPoint == null)
        {
            await Navigation.PushAsync(new FavoritesPage());
        }
        else
        {
            var selected = item.FavPoint;

            // With no points yet the favourite becomes the pickup; shouldIgnore keeps the camera's
            // idle from replacing it with a reverse-geocoded address.
            if (MainVM.OrderVM.Points.Count == 0)
            {
                noLocationStack.IsVisible = false;
                MainVM.FoundPoint = selected;
                MainVM.OrderVM.Points.Add(selected);

                shouldIgnore = true;
                await map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(selected.Latitude, selected.Longitude), 15)), TimeSpan.FromSeconds(0.3));
            }
            else
            {
                // With a pickup already set, the favourite is appended as a destination and the
                // route is recalculated.
                MainVM.OrderVM.Points.Add(selected);
                MainVM.CalculateAndBuildRouteCommand.Execute(true);
            }
        }
    }

    //Change point tapped when point selected
    private void ChangePointTapped(string parameter)
    {
        try
        {
            if (parameter != null)
            {
                // A null parameter means the pickup is being changed; a null FoundPoint then
                // throws and is only logged.
                MainVM.EditedPointName = parameter;
            }
            else
            {
                MainVM.EditedPointName = MainVM.FoundPoint.Main;
            }

            // With fewer than two points the search page edits the single point; otherwise the
            // full points list opens.
            if (MainVM.OrderVM.Points.Count < 2)
            {
                MainVM.GoToPageCommand.Execute(typeof(SearchPage));
            }
            else
            {
                MainVM.GoToPageCommand.Execute(typeof(AllPointsPage));
            }
        }
        catch
        {
            Console.WriteLine("Error when setting EditedPointName");
        }
    }

    //Logic for pin-on screen in route view
    private void CameraMoving(object sender, CameraMovingEventArgs position)
    {
        // Only in route view do the start and end overlay pins follow the route ends while the
        // camera moves.
        if (MainVM.MainPageStatus == PageStatus.RouteAndPrice)
        {
            var points = MainVM.OrderVM.Points;

            map.GetScreenPoints(points.ToList());

            // Screen positions are scaled from SizePosition to the view size. The usable height
            // excludes the bottom padding, and the pin height is subtracted so the pin's tip sits
            // on the point. EndPosition.X 540 with SizePosition.X 1080 on a 360-wide map gives
            // 180.
            double endX = (map.EndPosition.X * map.Width) / map.SizePosition.X;
            double endY = (map.EndPosition.Y * (map.Height - map.Padding.Bottom)) / map.SizePosition.Y - pinend.Height;

            // A single point has no separate start, so only the end pin is shown.
            if (points.Count == 1)
            {
                pinstart.IsVisible = false;
                pinend.TranslateTo(endX, endY, 1);
                pinend.IsVisible = true;
                return;
            }

            double startX = (map.StartPosition.X * map.Width) / map.SizePosition.X;
            double startY = (map.StartPosition.Y * (map.Height - map.Padding.Bottom)) / map.SizePosition.Y - pinstart.Height;

            pinstart.TranslateTo(startX, startY, 1);
            pinend.TranslateTo(endX, endY, 1);

            pinstart.IsVisible = true;
            pinend.IsVisible = true;
        }
    }

    private async void OnCarsStackSwipedUp(object sender, SwipedEventArgs e)
    {
        // backgroundBox doubles as the expanded flag, so a second swipe up does nothing.
        if(backgroundBox.IsVisible)
        {
            return;
        }
        
        // The map padding is unbound while expanded. The stack grows to the page height minus 100,
        // the price stack slides down by its own height, and the background dims to translucent
        // black.
        map.RemoveBinding(Xamarin.Forms.GoogleMaps.Map.PaddingProperty);
        backgroundBox.IsVisible = true;
        phantomBox.IsVisible = false;

        await Task.WhenAll(
            carsStack.HeightRequestTo(this.Height - 100, 250),
            priceStack.TranslateTo(0, priceStack.Height, 250),
            backgroundBox.ColorTo(backgroundBox.BackgroundColor, Color.FromHex("#60000000"), c => backgroundBox.BackgroundColor = c, 250));
    }
}
