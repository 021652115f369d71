/*
 * Polls a taxi order's status and shows it on the main page. OrderCheck first updates the
 * countdown progress bar. It then asks the API for the order's state and, on the UI thread, moves
 * the order between WaitingConfirmation, WaitingDriver and Ride, placing passenger and car pins
 * and animating the car. Each poll compares MainVM.MainTimerID with its own timerID, so setting
 * that field to 0 or to a new ID stops stale timers and drops late responses. ResetPage, SetLayout
 * and the order-info helpers switch bottom sheets and map padding between page states, while
 * GetCitySettingsTask and LoadNearCars fill the menu and the nearby-car pins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ZensaBex.Helpers;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.ViewModels;
using Refit;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.GoogleMaps.Logics;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// The returned bool tells the caller whether this timerID is still current. The status
        /// request is only queued here, so the value reflects MainTimerID when the method returns,
        /// not the outcome of this poll.
        /// </summary>
        public bool OrderCheck(int timerID)
        {
            // A newer timer or a closed order has replaced MainTimerID, so this tick neither draws
            // nor polls.
            if (MainVM.MainTimerID != timerID)
            {
                return false;
            }

            // The countdown is drawn only when a start time was recorded and the bar is not in the
            // spinning mode set by SetProgressBarUndeterminedState.
            if (timerWhenStarted != default(DateTime) && !progressBarIsUndetermined)
            {
                // timerDuration is the whole span from start to deadline, and countdown is what
                // remains of it.
                var timerDuration = carTimeOut - timerWhenStarted;
                var countdown = carTimeOut - DateTime.Now;

                // After the deadline passes, the bar keeps its last text and value.
                if (countdown.TotalSeconds >= 0)
                {
                    // The mm:ss format drops whole hours, so they are shown as extra text.
                    // Example: 1 h 5 min 30 s left shows "05:30" plus "1" and the localized hour
                    // label.
                    progressBar.Text = countdown.ToString(@"mm\:ss");

                    if ((int)countdown.TotalHours > 0)
                    {
                        progressBar.AdditionalText = $"{(int)countdown.TotalHours} {LocalizationResourceManager.Current["H"]}";
                        progressBar.AdditionalTextIsVisible = true;
                    }
                    else
                    {
                        progressBar.AdditionalTextIsVisible = false;
                    }
                    // Converts the time left into percent elapsed. Example: 600 s total and 150 s
                    // left gives 150*100/600 = 25, and |25 - 100| = 75.
                    progressBar.Value = Math.Abs((countdown.TotalSeconds * 100.0 / timerDuration.TotalSeconds) - 100);
                    Console.WriteLine("Timer is on");
                }
            }
            // The request and all UI changes run on the main thread. BeginInvokeOnMainThread
            // returns at once, so OrderCheck returns before the response arrives.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var response = await App.ApiService.StatusOrCancel(App.User.Authorization, MainVM.OrderStatusVM.CreateRequest("STATUS"), App.User.CityInfo.TaxiServiceId);

                    // This is checked again after the await because a new timer may have started,
                    // or the order may have closed, while the request was in flight. A late
                    // response must not overwrite that newer state.
                    if (MainVM.MainTimerID != timerID)
                    {
                        return;
                    }

                    // ClosedStatus 0 keeps the order open and updates it here. 1, 4 and any other
                    // value are handled by the branches below.
                    if (response.Data.ClosedStatus == 0)
                    {
                        MainVM.TempPrice = response.Data.Cost;

                        if (response.Data.CarInfo != null)
                        {
                            // The first response that carries a car while the order still waits
                            // for confirmation builds the car-found layout once and moves the
                            // order to WaitingDriver.
                            if (MainVM.OrderStatusVM.OrderStatus == OrderStatus.WaitingConfirmation)
                            {
                                MainVM.OrderStatusVM.OrderStatus = OrderStatus.WaitingDriver;
                                if (orderInfoPanContainer.IsVisible)
                                {
                                    await orderInfoPanContainer.HideTabAnimation();
                                }
                                // DateTime.Parse uses the current culture. If the text cannot be
                                // parsed it throws, and the catch at the end of the lambda takes
                                // the exception.
                                DateTime serveDateTime = DateTime.Parse(response.Data.ServeDateTime);
                                // Within the next hour the label shows relative minutes, otherwise
                                // the date and time. Example: a serve time 12 min 40 s away gives
                                // Minutes = 12.
                                if (serveDateTime < DateTime.Now.AddHours(1))
                                {
                                    MainVM.TimeTo = $"{LocalizationResourceManager.Current["After"]} {(serveDateTime - DateTime.Now).Minutes} {LocalizationResourceManager.Current["MinutesArrive"]}"; //через х минут
                                }
                                else
                                {
                                    MainVM.TimeTo = $"{LocalizationResourceManager.Current["WillArrive"]} {serveDateTime.ToShortDateString()} {LocalizationResourceManager.Current["At"].ToLower()} {serveDateTime.TimeOfDay:hh\\:mm}"; //В 19-00
                                }
                                carNameLabel.Text = response.Data.CarInfo.CarColorName + " " + (response.Data.CarInfo.CarModel ?? "");
                                // This label text is read back by the reassignment check further
                                // down, which applies the same empty-string fallback.
                                carNumberLabel.Text = response.Data.CarInfo.CarStateNumber ?? "";
                                MainVM.TempPrice = response.Data.Cost;
                                MainVM.DriverPhone = response.Data.CarInfo.Phone;
                                // Clears the route and every pin, nearby-car pins included, so
                                // only the passenger and car pins are drawn afterwards.
                                map.Polylines.Clear();
                                map.Pins.Clear();

                                SetLayout(PageStatus.CarFound);

                                // SetLayout only queues its work with BeginInvokeOnMainThread.
                                // This short await gives that queued layout change a chance to run
                                // before the pins and camera are set.
                                await Task.Delay(25);
                                // Uses the order's first point as the passenger position. Points
                                // must not be empty, or the indexing throws into the catch below.
                                Xamarin.Essentials.Location point = new Xamarin.Essentials.Location
                                {
                                    Latitude = MainVM.OrderVM.Points[0].Latitude,
                                    Longitude = MainVM.OrderVM.Points[0].Longitude
                                };

                                var carIcon = BitmapDescriptorFactory.FromBundle("carpin");
                                var meIcon = BitmapDescriptorFactory.FromBundle("me");

                                // The "me" and "car" labels are the keys later code uses to find
                                // these pins, in the MoveCar animation and in RemoveCarPin.
                                map.Pins.Add(new Pin
                                {
                                    Flat = true,
                                    Label = "me",
                                    Position = new Position(point.Latitude, point.Longitude),
                                    Icon = meIcon
                                });

                                // The car pin is added only if its location report is under an
                                // hour old. Otherwise the camera just centers on the passenger at
                                // zoom 17.
                                if (response.Data.Location != null && DateTime.Parse(response.Data.Location.DateTime) > DateTime.Now.AddHours(-1))
                                {
                                    map.Pins.Add(new Pin
                                    {
                                        Flat = true,
                                        Label = "car",
                                        Position = new Position(response.Data.Location.Latitude, response.Data.Location.Longitude),
                                        Icon = carIcon
                                    });
                                    await Helper.MoveMap(map, new Position(response.Data.Location.Latitude, response.Data.Location.Longitude), new Position(point.Latitude, point.Longitude));
                                }
                                else
                                {
                                    await map.AnimateCamera(
                                        CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(point.Latitude, point.Longitude), 17)));
                                }

                            }
                            else if (MainVM.OrderStatusVM.OrderStatus == OrderStatus.WaitingDriver || MainVM.OrderStatusVM.OrderStatus == OrderStatus.Ride)
                            {
                                // In Ride the TimeTo text is left alone, so the arrival and trip
                                // messages set below stay visible.
                                if (MainVM.OrderStatusVM.OrderStatus != OrderStatus.Ride)
                                {
                                    DateTime serveDateTime = DateTime.Parse(response.Data.ServeDateTime);
                                    if (serveDateTime < DateTime.Now.AddHours(1))
                                    {
                                        // Here the minute count is rounded up by one. Example: 4
                                        // min 50 s away shows 5.
                                        MainVM.TimeTo = $"{LocalizationResourceManager.Current["After"]} {(serveDateTime - DateTime.Now).Minutes+1} {LocalizationResourceManager.Current["MinutesArrive"]}"; //через х минут
                                    }
                                    else
                                    {
                                        MainVM.TimeTo = $"{LocalizationResourceManager.Current["WillArrive"]} {serveDateTime.ToShortDateString()} {LocalizationResourceManager.Current["At"].ToLower()} {serveDateTime.TimeOfDay:hh\\:mm}"; //В 19-00
                                    }
                                }

                                if (response.Data.Location != null)
                                {
                                    // The car pin exists only if the car-found step added it. When
                                    // it is missing, this poll changes nothing on the map.
                                    var carPin = map.Pins.ToList().Find(x => x.Label == "car");
                                    var mePin = map.Pins.ToList().Find(x => x.Label == "me");

                                    if (carPin != null)
                                    {
                                        var parentAnimation = new Animation();

                                        // A bearing of 0 is treated as "no heading", so the pin
                                        // keeps its current rotation.
                                        if (response.Data.Location.Bearing != 0)
                                        {
                                            var bearingAnimation = new Animation(v => carPin.Rotation = (float)v, carPin.Rotation, response.Data.Location.Bearing);

                                            parentAnimation.Add(0, 1, bearingAnimation);
                                        }

                                        // Each frame moves the pin a fraction v toward the target,
                                        // starting from its current position, which was itself
                                        // moved the frame before. Example: lat 10, target 11, v =
                                        // 0.5 gives 10.5. At v = 1 the pin lands exactly on the
                                        // target.
                                        var positionAnimation = new Animation(v =>
                                            carPin.Position = new Position(v *
                                            response.Data.Location.Latitude + (1 - v) * carPin.Position.Latitude, v * response.Data.Location.Longitude + (1 - v) * carPin.Position.Longitude), 0, 1);


                                        parentAnimation.Add(0, 1, positionAnimation);

                                        // The animation runs once, over 1000 ms at 16 ms steps,
                                        // because the repeat callback returns false. When it
                                        // finishes, the camera follows the car only if
                                        // lastMovedDateTime is more than 10 seconds old.
                                        parentAnimation.Commit(this, "MoveCar", 16, 1000, Easing.CubicInOut,
                                            async (v, c) =>
                                        {
                                            if (mePin != null && lastMovedDateTime.AddSeconds(10) < DateTime.Now)
                                            {
                                                // SetLayout(CarFound) sets an image whose name
                                                // contains "light". In that state the camera fits
                                                // the car and the passenger; otherwise it follows
                                                // the route polyline between them.
                                                if ((grayOrBlackCarBtn.ImageSource as FileImageSource).File.Contains("light"))
                                                {
                                                    await Helper.MoveMap(map, carPin.Position, mePin.Position);
                                                }
                                                else
                                                {
                                                    await Helper.MoveMapWithRoutePositions(map, MainVM.RoutePolyline, carPin.Position, mePin.Position);
                                                }
                                            }

                                        },
                                         () => false);


                                    }


                                }
                            }

                            // The SentCarArrived flag makes this run once per order. ResetPage
                            // creates a new OrderStatusViewModel, which starts a new order with
                            // the flags cleared.
                            if (response.Data.ArrivedDateTime != null && !MainVM.OrderStatusVM.SentCarArrived)
                            {
                                MainVM.OrderStatusVM.OrderStatus = OrderStatus.Ride;
                                MainVM.OrderStatusVM.SentCarArrived = true;
                                MainVM.TimeTo = LocalizationResourceManager.Current["CarHere"];
                                cancelBtn.IsVisible = false;
                            }

                            // This check comes after the arrival check, so when one response
                            // carries both times, the trip message is the one shown.
                            if (response.Data.WithPassengersDateTime != null && !MainVM.OrderStatusVM.SentWithPassengers)
                            {
                                MainVM.OrderStatusVM.OrderStatus = OrderStatus.Ride;
                                MainVM.OrderStatusVM.SentWithPassengers = true;
                                MainVM.TimeTo = LocalizationResourceManager.Current["HaveNiceTrip"];
                                cancelBtn.IsVisible = false;
                            }

                            // When the serve time has passed but the order is still WaitingDriver,
                            // it moves to Ride. If the steps above already set Ride, this step is
                            // skipped.
                            if (DateTime.Parse(response.Data.ServeDateTime) < DateTime.Now && MainVM.OrderStatusVM.OrderStatus == OrderStatus.WaitingDriver)
                            {
                                MainVM.OrderStatusVM.OrderStatus = OrderStatus.Ride;
                                cancelBtn.IsVisible = false;
                                MainVM.TimeTo = LocalizationResourceManager.Current["DontLeave"];
                            }
                        }

                        // The car was withdrawn, or a different plate was assigned, so the order
                        // goes back to searching. The plate is compared with the text shown on
                        // screen, where a missing plate is shown as "".
                        if ((MainVM.OrderStatusVM.OrderStatus == OrderStatus.WaitingDriver && response.Data.CarInfo == null) || (MainVM.OrderStatusVM.OrderStatus == OrderStatus.Ride && response.Data.CarInfo == null) || (MainVM.OrderStatusVM.OrderStatus == OrderStatus.WaitingDriver && carNumberLabel.Text != (response.Data.CarInfo?.CarStateNumber ?? "")))
                        {
                            // The order returns to confirmation. The progress bar either spins
                            // when no car timeout is set, or restarts its countdown.
                            MainVM.OrderStatusVM.OrderStatus = OrderStatus.WaitingConfirmation;
                            cancelBtn.IsVisible = true;

                            if (MainVM.OrderStatusVM.CarTimeout == default)
                            {
                                SetProgressBarUndeterminedState();
                            }
                            else
                            {
                                timerWhenStarted = DateTime.Now;
                                // When responseCarDelay is nonzero, the deadline is the order's
                                // preliminary time; otherwise it is responseCarTimeout seconds
                                // from now.
                                carTimeOut = responseCarDelay != 0 ? DateTime.Parse(MainVM.OrderVM.PreliminaryDateTime) : DateTime.Now.AddSeconds(responseCarTimeout);
                            }
                            
                            // Only the car pin is removed; the passenger pin stays on the map.
                            RemoveCarPin();
                            if (expander.IsExpanded)
                            {
                                await PerformExpanderAnimations();
                            }
                            await orderInfoPanContainer.ShowTabAnimation();

                        }

                    }
                    else if (response.Data.ClosedStatus == 1)
                    {
                        // Zeroing the ID makes this and any other running poll stop on its next
                        // check. Then the rating tab is shown.
                        MainVM.MainTimerID = 0;
                        //set rating
                        if (expander.IsExpanded)
                        {
                            await PerformExpanderAnimations();
                        }
                        await ratingTab.ShowTabAnimation();
                        return;
                    }
                    else if (response.Data.ClosedStatus == 4)
                    {
                        // If the cancellation did not start in the app, the page is reset here.
                        if (!canceledInApp)
                        {
                            await ResetPage();
                        }
                        return;
                    }
                    else
                    {
                        // Any other ClosedStatus stops polling and swaps the order sheet to the
                        // car-not-found content with a fade.
                        MainVM.MainTimerID = 0;
                        RemoveCarPin();

                        if (expander.IsExpanded)
                        {
                            await PerformExpanderAnimations();
                        }
                        await SwitchOrderInfoFrame(ChangeOrderInfoFrame);


                        if (!orderInfoPanContainer.IsVisible)
                        {
                            await orderInfoPanContainer.ShowTabAnimation();
                        }

                        MainVM.TempPrice = response.Data.Cost;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                // Reached only for ClosedStatus 0 or after an exception, because the other
                // branches return early.
                Console.WriteLine($"Main timer on - {timerID}");
            });
            return MainVM.MainTimerID == timerID;
        }

        /// <summary>
        /// Sets the flag that makes OrderCheck skip the countdown, and hides both text parts of the
        /// bar while it spins.
        /// </summary>
        private void SetProgressBarUndeterminedState()
        {
            progressBarIsUndetermined = true;
            progressBar.StartSpinning();
            progressBar.TextIsVisible = false;
            progressBar.AdditionalTextIsVisible = false;
        }

        /// <summary>
        /// Searches a snapshot of the pins and removes the first one labeled "car", if any.
        /// </summary>
        private void RemoveCarPin()
        {
            var carPin = map.Pins.ToList().Find(x => x.Label == "car");
            if (carPin != null)
            {
                map.Pins.Remove(carPin);

            }
        }

        /// <summary>
        /// Zeroing MainTimerID comes first, so polls still in flight drop their responses instead
        /// of redrawing the page being cleared. The new OrderViewModel and OrderStatusViewModel
        /// discard the route, the car and the once-only flags before the camera returns to the
        /// initial position.
        /// </summary>
        async Task ResetPage()
        {
            MainVM.MainTimerID = 0;
            shouldIgnore = true;
            SetLayout(PageStatus.Initial);
            map.Pins.Clear();
            map.Polylines.Clear();
            MainVM.RoutePolyline = null;
            MainVM.ShowOnlySelectedCarType = false;
            MainVM.CarTypesList = null;
            await carsScrollView.ScrollToAsync(0, 0, false);
            MainVM.OrderVM = new OrderViewModel();
            MainVM.OrderStatusVM = new OrderStatusViewModel();
            if (orderInfoPanContainer.IsVisible)
            {
                await orderInfoPanContainer.HideTabAnimation();
            }
            if (expander.IsExpanded)
            {
                await PerformExpanderAnimations();
            }
            if (ratingTab.IsVisible)
            {
                await ratingTab.HideTabAnimation();
            }
            // Clears the rating input so the next finished order starts with an empty rating.
            ratingBar.SelectedStarValue = 0;
            ratingEntry.Text = null;
            cancelBtn.IsVisible = true;

            await map.AnimateCamera(MainVM.InitialPosition, TimeSpan.FromSeconds(0.3));

            ChangeParameterIconAndLabel();
            await CheckUserLocationTask();
        }

        /// <summary>
        /// The switch is queued to the main thread, so the caller continues before it runs. In each
        /// state the map padding is bound to the Height of the visible bottom sheet through
        /// ThicknessConverter, so the padding follows that sheet's height.
        /// </summary>
        private void SetLayout(PageStatus pageStatus)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                MainVM.MainPageStatus = pageStatus;
                switch (pageStatus)
                {
                    case PageStatus.Initial:
                        map.SetBinding(Xamarin.Forms.GoogleMaps.Map.PaddingProperty, new Binding("Height", BindingMode.Default, new Converters.ThicknessConverter(), source: bottomTab));
                        pinend.IsVisible = false;
                        pinstart.IsVisible = false;
                        noLocationStack.IsVisible = true;
                        noLocationStack.ForceLayout();
                        break;
                    case PageStatus.RouteAndPrice:
                        map.SetBinding(Xamarin.Forms.GoogleMaps.Map.PaddingProperty, new Binding("Height", BindingMode.Default, new Converters.ThicknessConverter(), source: priceTab));
                        break;
                    case PageStatus.CarFound:
                        map.SetBinding(Xamarin.Forms.GoogleMaps.Map.PaddingProperty, new Binding("Height", BindingMode.Default, new Converters.ThicknessConverter(), source: orderTab));
                        // OrderCheck's MoveCar callback checks this image name for "light" to
                        // choose how the camera follows the car.
                        grayOrBlackCarBtn.ImageSource = "directions_car_light_24px.png";
                        pinend.IsVisible = false;
                        pinstart.IsVisible = false;
                        await orderInfoPanContainer.HideTabAnimation();
                        break;

                }
            });
        }

        /// <summary>
        /// Sets the same six elements that FillOrderInfoFrame sets, with the opposite visibility
        /// and the not-found texts.
        /// </summary>
        private void ChangeOrderInfoFrame()
        {
            priceAndTimerGrid.IsVisible = false;
            newOrderButton.IsVisible = false;
            repeatOrderButton.IsVisible = true;
            carSearchLabel.Text = LocalizationResourceManager.Current["CarNotFound"];
            carSearchLabelInfo.Text = LocalizationResourceManager.Current["CarNotFoundAdditional"];
            carNotFoundGrid.IsVisible = true;
        }

        /// <summary>
        /// Fades the sheet out over 750 ms, runs the swap while it is invisible, then fades back
        /// in. The caller waits about 1.5 s in total.
        /// </summary>
        private async Task SwitchOrderInfoFrame(Action method)
        {
            await orderInfoPanContainer.SheetContent.FadeTo(0, 750);
            method.Invoke();
            await orderInfoPanContainer.SheetContent.FadeTo(1, 750);
        }

        private void FillOrderInfoFrame()
        {

            carNotFoundGrid.IsVisible = false;
            repeatOrderButton.IsVisible = false;
            priceAndTimerGrid.IsVisible = true;
            newOrderButton.IsVisible = true;
            carSearchLabel.Text = LocalizationResourceManager.Current["SearchingCar"];
            carSearchLabelInfo.Text = LocalizationResourceManager.Current["SearchingCarAdditional"];
            // With no card, the icon is bonus when UseBonus has any value (even false), otherwise
            // cash. With a card, both icon and text come from the brand of the number, plus its
            // last four digits. Example: a number ending 4242 shows "<brand> xxxx 4242". The
            // number needs at least four characters.
            List<OrderInfoItem> orderInfoItems = new List<OrderInfoItem>(){
                            new OrderInfoItem(){Icon = "map_medium_24px.png", Main = MainVM.OrderVM.Points[0].Main, Description = MainVM.OrderVM.Points[0].Description},
                            new OrderInfoItem(){TextColor = Color.Black, Icon = MainVM.OrderVM.Payment == null ? MainVM.OrderVM.UseBonus.HasValue ? "bonus.png" : "cash.png" : ZensaBex.Helpers.Helper.ReturnBrand(MainVM.OrderVM.Payment.Number, true) + ".png", Main = MainVM.OrderVM.Payment == null ? MainVM.OrderVM.UseBonus.HasValue ? LocalizationResourceManager.Current["Bonuses"] : LocalizationResourceManager.Current["Cash"] : ZensaBex.Helpers.Helper.ReturnBrand(MainVM.OrderVM.Payment.Number, false) + " xxxx " + MainVM.OrderVM.Payment.Number.Substring(MainVM.OrderVM.Payment.Number.Length - 4) , Description = LocalizationResourceManager.Current["Payment"]},
                            new OrderInfoItem(){Icon = "smallcar_orange.png", Main = MainVM.OrderVM.CarType.CarName, Description = LocalizationResourceManager.Current["CarType"]},
                            new OrderInfoItem(){Icon = "message_24px.png", Main = ZensaBex.Helpers.Helper.FillRequests(MainVM.OrderVM.Parameters, MainVM.OrderVM.Notes), Description = LocalizationResourceManager.Current["RequestsComments"], SeparatorColor = Color.White},
                        };
            // Inserts the remaining route points right after the first one, before the payment
            // item.
            AddAllPointsToOrderInfo(ref orderInfoItems, MainVM.OrderVM.Points);
            MainVM.OrderInfoItems = orderInfoItems;
            if (MainVM.OrderVM.PreliminaryDateTime != null)
            {
                var date = DateTime.Parse(MainVM.OrderVM.PreliminaryDateTime);
                // Example: a preliminary time of 19:05 on 3 March 2025 shows "19:05 03.03.2025"
                // after the localized prefix.
                preliminaryLabel.Text = $"{LocalizationResourceManager.Current["PreliminaryOn"]} {date:HH:mm dd.MM.yyyy}";
                preliminaryLabel.IsVisible = true;
            }
            else
            {
                preliminaryLabel.IsVisible = false;
            }
        }

        private void AddAllPointsToOrderInfo(ref List<OrderInfoItem> orderInfoItems, List<Models.CalveViaModels.Point> points)
        {
            // The loop goes backwards and inserts each point at index 1, which keeps the route
            // order. Example: points A, B, C insert C, then B, giving A, B, C, payment, and so on.
            // A single point adds nothing.
            for (int i = points.Count - 1; i >= 1; i--)
            {
                var newItem = new OrderInfoItem { Icon = "circle_medium_24px.png", Main = points[i].Main, Description = points[i].Description };
                orderInfoItems.Insert(1, newItem);
            }
        }

        /// <summary>
        /// Only a successful response replaces Settings.SettingsResult. The Payment menu item goes
        /// in at index 3 when AssetPayments or LiqPay is offered, but only AssetPayments sets the
        /// payment URL. Without either, any chosen card is cleared.
        /// </summary>
        private async Task GetCitySettingsTask()
        {

            var response = await App.ApiService.GetSettings(App.User.Authorization, App.User.CityInfo.TaxiServiceId);
            if (response != null && response.Success)
            {

                Settings.SettingsResult = response;
                if (Settings.SettingsResult.PaymentServerObjects != null && Settings.SettingsResult.PaymentServerObjects.Any(x => x.Type == "AssetPayments" || x.Type == "LiqPay"))
                {
                    MainVM.MenuItems.Insert(3, new MasterPageItem() { Title = new LocalizedString(() => LocalizationResourceManager.Current["Payment"]), Icon = "account_balance_wallet_24px.png", TargetType = typeof(PaymentsPage) });

                    var paymentServer = Settings.SettingsResult.PaymentServerObjects.FirstOrDefault(x => x.Type == "AssetPayments");

                    if (paymentServer != null)
                    {
                        PaymentSettings.PaymentUrl = paymentServer.PaymentsSetting.TransactionRequestURL;
                    }
                }
                else if (MainVM.OrderVM.Payment != null)
                {
                    ClearCards();
                }

                if (Settings.SettingsResult.Contacts != null)
                {
                    MainVM.MenuItems.Add(new MasterPageItem() { Title = new LocalizedString(() => LocalizationResourceManager.Current["CallDispatcher"]), Icon = "phone.png", TargetType = typeof(ContactsPage) });
                }

            }
            Console.WriteLine("Got settings");
        }

        /// <summary>
        /// Empties the saved cards, saves the user, removes the stored "card" preference and resets
        /// the payment icon.
        /// </summary>
        void ClearCards()
        {
            App.User.SavedCards.Clear();
            Helper.SaveUser(App.User);
            Preferences.Remove("card");
            MainVM.OrderVM.Payment = null;
            ChangeCardIcon();
        }

        /// <summary>
        /// Builds a bounding box from the visible map region in the order minimum longitude,
        /// minimum latitude, maximum longitude, maximum latitude. It then replaces the nearby-car
        /// pins with the drivers inside that box.
        /// </summary>
        private async Task LoadNearCars()
        {
            try
            {
                Position minimum = map.Region.NearLeft;
                Position maximum = map.Region.FarRight;
                
                string bbox = $"{minimum.Longitude},{minimum.Latitude},{maximum.Longitude},{maximum.Latitude}";

                //Удаление машин
                List<Pin> pins = new List<Pin>();
                // The matching pins are collected first and removed in a second loop, because
                // removing from map.Pins while enumerating it would break the enumeration. The old
                // cars disappear before the request, so none are shown while it runs.
                foreach (Pin pin in map.Pins)
                {
                    if (pin.Label == "Машина")
                    {
                        pins.Add(pin);
                    }
                }

                foreach (Pin p in pins)
                {
                    map.Pins.Remove(p);
                }
                
            

                DriverLocationsResponse locations = await App.ApiService.GetDriversLocations(App.User.CityInfo.TaxiServiceId, bbox);

                // The two icon descriptors are created once and shared by every pin built below.
                if (locations != null && locations.Success)
                {
                    //memory for icon
                    var bitmapCarFree = BitmapDescriptorFactory.FromBundle("carpin_free");
                    var bitmapCarBusy = BitmapDescriptorFactory.FromBundle("carpin_busy");
                    //locations list iterate
                    foreach (DriverLocation location in locations.Locations)
                    {
                        // Drivers with a null status, or with "closed_office" or "closed_debt",
                        // get no pin. "free" gets the free icon, and any other status gets the
                        // busy icon.
                        if (location.Status != null && location.Status != "closed_office" && location.Status != "closed_debt")
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Pin p = new Pin()
                                {
                                    Rotation = (float)location.Bearing,
                                    Position = new Position(location.Latitude, location.Longitude),
                                    Label = "Машина",
                                    Icon = location.Status == "free" ? bitmapCarFree : bitmapCarBusy
                                };

                                // When ShowOnlySelectedCarType is set, a car is shown only if one
                                // of its CarTypes has the Id of the selected car type. With no
                                // type selected, that Id is null and no car matches.
                                if (MainVM.ShowOnlySelectedCarType)
                                {
                                   if (location.CarTypes != null && location.CarTypes.Any(x => x.Id == MainVM.OrderVM.CarType?.Id))
                                    {
                                        map.Pins.Add(p);
                                    }
                                }
                                else
                                {
                                    map.Pins.Add(p);
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occured: " + ex.Message);
            }

        }

        private async void MapClicked(object sender, MapClickedEventArgs e)
        {
            // Centers the camera on the tapped point at zoom 17, facing north, over 0.3 s.
            await map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(e.Point, 17, 0)), TimeSpan.FromSeconds(0.3));
        }
    }
}
