using Acr.UserDialogs;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZensaBex.Helpers;
using Point = ZensaBex.Models.CalveViaModels.Point;
using Xamarin.Forms.GoogleMaps;
using Xamarin.CommunityToolkit.ObjectModel;
using System.Net;
using ZensaBex.ViewModels;
using ZensaBex.Controls;
using System.Resources;
using Polly;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        #region Поля
        //Токен отмены для алгоритма важности местоположения (отбрасывания точек). Как только юзер передвинул камеру - токен прерывает задачу, и запускает новую.
        CancellationTokenSource locationCts = null;
        //Токен отмены задачи по поиску ближайших адресов. Как только юзер ввел очередной символ, токен прерывает задачу, и запускает новую.
        CancellationTokenSource searchCts = null;

        bool firstLoad = true;
        bool shouldIgnore;
        bool calculationError = false;
        bool canceledInApp = false;
        bool progressBarIsUndetermined = false;
        DateTime lastMovedDateTime = DateTime.Now.AddSeconds(-10);
        //Для сравнения начала и окончания таймера агентом назначения как корректных данных.
        DateTime timerWhenStarted;
        DateTime carTimeOut;
        //Таймаут поиска машины агентом, в милисекундах
        int responseCarTimeout, responseCarDelay;

        //Модель представления главной страницы.
        public MainPageViewModel MainVM;
        #endregion

        #region Конструкторы
        public MainPage()
        {

            InitializeComponent();
            // The city-change panel is taken out of the grid as soon as the page is built, so it
            // is not shown until it is added again.
            mainGrid.Children.Remove(changeCityGrid);

            //Создаем экземпляр модели представления для страницы
            MainVM = (Shell.Current as AppShell).MainVM;
            // The commands must exist before BindingContext is set, otherwise bindings made at
            // that moment would read null commands.
            SetCommands();
            BindingContext = MainVM;

            //Передаем в хелпер ссылку на карту.
            Helper.SetMap(map);
        }
        #endregion

        #region Методы инициализации команд
        //Задаем команды (инициализуем делегаты для свойств-команд)
        private void SetCommands()
        {
            //Команда построения маршрута, торфовка методов отрисовки маршрута и рассчета/отправки заказа
            MainVM.CalculateAndBuildRouteCommand = new Command<bool>(async (rebuildAndRecalculate) =>
            {
                // Order matters: the layout is switched first, and the short delay lets the screen
                // redraw before drawing and calculation begin.
                MainVM.ShowOnlySelectedCarType = true;



                List<Point> userPoints = MainVM.OrderVM.Points;
                int pointCount = userPoints.Count;

                if(pointCount != 0)
                    SetLayout(PageStatus.RouteAndPrice);

                await Task.Delay(25);

                if (rebuildAndRecalculate)
                {
                    ChangeParameterIconAndLabel();

                    if (pointCount == 0)
                        await ResetPage();
                    else
                    {
                        // A single point means the trip starts where it ends, so the "incity"
                        // parameter is added once and never duplicated.
                        if (pointCount == 1 && !MainVM.OrderVM.Parameters.Contains("incity"))
                            MainVM.OrderVM.Parameters.Add("incity");

                        //Настройки второй карточки
                        MainVM.EndAddress = userPoints[userPoints.Count - 1].Main;
                        // The second card always shows the last point; its number equals the point
                        // count, e.g. 3 points give number 3.
                        MainVM.EndNumber = userPoints.Count;

                        //Если точек больше одной, в первой карточке настраиваем изначальную точку маршрута.
                        if (pointCount > 1)
                        {
                            MainVM.StartAddress = userPoints[0].Main;
                            MainVM.StartNumber = 1;
                        }

                        UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["Calculating"]);
                        // The route is drawn and the price is calculated at the same time; the
                        // loading dialog stays up until both finish.
                        await Task.WhenAll(DrawRouteTask(false), CalculateTask());
                        UserDialogs.Instance.HideLoading();
                    }
                }

                //Просто построить маршрут без пересчета тарифа
                else
                    await DrawRouteTask(true);

                // Reset after every run, whichever branch was taken.
                canceledInApp = false;
            });

            //Команда перемещения к первой точке маршрута
            MainVM.MoveToFirstPoint = new Command(async () =>
            {
                // Needs at least one point; with an empty list the index throws.
                Point point = MainVM.OrderVM.Points[0];

                MainVM.EndAddress = point.Main;
                MainVM.FoundPoint = point;

                noLocationStack.IsVisible = false;

                // Marks that this camera move comes from code, not from the user dragging the map.
                shouldIgnore = true;
                await map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(point.Latitude, point.Longitude), 15d, 0)), TimeSpan.FromSeconds(0.3));
            });

            //Команда пересчета тарифа после изменения параметров
            MainVM.RecalculateWithParamsCommand = new Command<bool>(async (recalculationNeeded) =>
            {
                ChangeParameterIconAndLabel();

                if (recalculationNeeded)
                {
                    UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["Calculating"]);
                    try
                    {
                        // The same request goes through the same call with "CALCULATE", so only a
                        // price comes back and no order is created.
                        CreateOrCalculateResponse response = await App.ApiService.CreateOrCalculate(App.User.Authorization, MainVM.OrderVM.CreateRequest("CALCULATE", false), App.User.CityInfo.TaxiServiceId, true);
                        MainVM.TempPrice = response.Cost;

                        await CalculateAndFillCarTypesTask();
                        // The flag is cleared only after the price and the car types both load;
                        // any exception along the way sets it instead.
                        calculationError = false;
                        ResetSlider();
                    }
                    catch
                    {
                        calculationError = true;
                        UserDialogs.Instance.Toast(LocalizationResourceManager.Current["FailedToCalculate"]);
                    }

                    // Runs on both success and failure, so the loading dialog never stays on
                    // screen.
                    UserDialogs.Instance.HideLoading();
                }


            });

            //Заполнение точек пользователя (в рекомендациях, в поиск адреса, в избранное, в хранилище устройства)
            MainVM.FillUserPointsCommand = new AsyncCommand(async () =>
            {
                await FillUserPointsTask();
            }, null, null);

            //Команда увеличения/уменьшения доплаты на 10 центов
            MainVM.ChangeAddCostCommand = new Command<string>((mode) =>
            {
                if (mode == "+")
                {
                    // When the slider panel is hidden, the extra charge and the shown price move
                    // together. When it is visible, the slider value is changed instead, so the
                    // price follows whatever the slider does.
                    if (!priceChoosePanContainer.IsVisible)
                    {
                        // Each step is 0.01, so three taps on "+" raise the extra charge by 0.03.
                        // Any mode other than "+" lowers it, and no lower limit is checked here.
                        MainVM.OrderVM.AddCost += 0.01;
                        MainVM.TempPrice += 0.01;
                    }
                    else
                    {
                        slider.Value += 0.01;
                    }
                }
                else
                {
                    if (!priceChoosePanContainer.IsVisible)
                    {
                        MainVM.OrderVM.AddCost -= 0.01;
                        MainVM.TempPrice -= 0.01;
                    }
                    else
                    {
                        slider.Value -= 0.01;
                    }
                }
            });

            //Команда сборса страницы (отмена заказа, после окончания поездки)
            MainVM.ResetPageCommand = new AsyncCommand(async () =>
            {
                await ResetPage();
            }, null, null);

            //Команда перехода на страницу заказа из списка заказов (таба по умочанию)
            MainVM.ShowTabCommand = new AsyncCommand<string>(async (tabParameter) =>
            {
                await ShowTab(tabParameter);
            }, null, null);

            //Команда срабатывания тапа по элементу в списке избранного
            MainVM.FavoriteItemTappedCommand = new AsyncCommand<FavoriteItem>(async (item) =>
            {
                await FavoriteItemTapped(item);
            }, null, null);

            //Команда для изменения иок
            MainVM.ExpanderAnimationCommand = new AsyncCommand<object>(async (obj) =>
            {
                await PerformExpanderAnimations(obj);
            }, null, null);

            //Команда срабатывания тапа по кроге "Отменить заказ"
            MainVM.CancelOrderTappedCommand = new AsyncCommand(async () =>
            {
                await CancelOrderTapped();
            });

            //Команда срабатывания кнопки "Отменить заказ"
            MainVM.CancelOrderCommand = new AsyncCommand(async () =>
            {
                await CancelOrder();
            }, null, null);

            //Команда оформления заказа
            MainVM.MakeOrderTappedCommand = new AsyncCommand(async () =>
            {
                await MakeOrderTapped();
            });

            //Команда для проверки, включен ли GPS, и местоположение определилось
            MainVM.CheckLocationCommand = new AsyncCommand(async () =>
            {
                await CheckUserLocationTask();
            });

            //Косманда для выезда менюшки и отключения интерактивности кнопок и полей при появлении менюшки
            MainVM.MenuTappedCommand = new Command(() =>
            {
                MenuTapped();
            });

            //Команда для перемещения в ручной выбор точек
            MainVM.ChangePointTappedCommand = new Command<string>((param) =>
            {
                ChangePointTapped(param);
            });

            //Комадна для занесения рейтинга
            MainVM.SendRatingCommand = new AsyncCommand(async () =>
            {
                await SendRating();
            });

            MainVM.ChooseCarCommand = new AsyncCommand<CarTypeInfoItem>(ChooseCarHandler, null, null);

        }
        #endregion

        #region Методы событий страницы
        //Методы события жизненного цикла страницы
        private async Task InitialCheck()
        {
            UserDialogs.Instance.ShowLoading(LocalizationResourceManager.Current["Checking"]);

            // Checks the stored login with the server before anything else. If it is refused, the
            // saved user data is removed and the app goes back to the login shell.
            var auth = await App.ApiService.Authorize(App.User.Authorization, App.User.CityInfo.TaxiServiceId);

            if (!auth.Success)
            {
                Preferences.Remove("ID");
                Preferences.Remove("Users");
                App.User = null;

                //Переходим на страницу входа
                Application.Current.MainPage = new AppShell(false);
            }
            else
            {
                ServerSettingsResponse response = await App.ApiService.GetServerSettings(App.User.CityInfo.TaxiServiceId);
                // The server settings are written first, because later calls may depend on these
                // addresses and keys.
                Settings.ServerUrl = response.Url;
                Settings.VisicomApiKey = response.GeoVisicomApiKey;
                Settings.FirebaseUrl = response.FirebaseUrl;

                UserDialogs.Instance.HideLoading();

                //Проверяем незавершенные заказы: если они есть, местоположение не ищем.
                HistoryItemsResponse historyResponse = await App.ApiService.GetHistory(App.User.Authorization, App.User.CityInfo.TaxiServiceId, 1, true);

                bool locationCheck = true;

                // An order that is not yet finished opens the orders page, and the location search
                // is skipped.
                if (historyResponse.Success && historyResponse.HistoryItems.Count > 0)
                {
                    locationCheck = false;
                }

                // The favourites, the city settings and, if needed, the location check all run in
                // parallel.
                List<Task> tasks = new List<Task> { FillUserPointsTask(), GetCitySettingsTask() };

                if (locationCheck)
                {
                    tasks.Add(CheckUserLocationTask());
                }

                await Task.WhenAll(tasks);

                if (!locationCheck)
                {
                    await Shell.Current.Navigation.PushAsync(new OrdersPage());
                }
            }
            // This runs on both branches; on the success branch the dialog was already hidden, so
            // hiding it again changes nothing.
            UserDialogs.Instance.HideLoading();
        }

        protected override void OnDisappearing()
        {
            //Если пока не нашлись координаты пользователя, но юзер перешел на другую страницу - освобождаем работника.
            if (locationCts != null && !locationCts.IsCancellationRequested)
            {
                // Stops a location search that is still running, so it does not finish after the
                // user has left the page.
                locationCts.Cancel();
                UserDialogs.Instance.HideLoading();
            }

            // Pairs with the subscription in OnAppearing, so the handler is never registered
            // twice.
            MessagingCenter.Unsubscribe<Object>(this, "LocationOn");
            base.OnDisappearing();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // When a message says location was turned on, the user's position is checked again.
            MessagingCenter.Subscribe<Object>(this, "LocationOn", async (sender) => { await CheckUserLocationTask(); });
            App.IsChangingAccount = false;

            MainVM.EditedPointName = null;

            // A section of 0 means none has been chosen, so the label shows its placeholder text
            // instead.
            sectionLabel.Text = MainVM.OrderVM.Section == 0 ? LocalizationResourceManager.Current["Section"] : MainVM.OrderVM.Section.ToString();

            ChangeCardIcon();

            // firstLoad is cleared by the map's first camera idle (CameraIdled), so InitialCheck runs
            // on each appearance until then.
            if (firstLoad)
                await InitialCheck();
        }

        private void ChangeCardIcon()
        {
            // With no card, the label shows bonuses whenever UseBonus has any value, true or
            // false, and cash only when it is null.
            if(MainVM.OrderVM.Payment == null)
            {
                cardIcon.Source = MainVM.OrderVM.UseBonus.HasValue ? "bonus.png" : "cash.png";
                cardLabel.Text = MainVM.OrderVM.UseBonus.HasValue ? LocalizationResourceManager.Current["Bonuses"] : LocalizationResourceManager.Current["Cash"];
            }
            else
            {
                cardIcon.Source = MainVM.OrderVM.Payment.CardIcon;
                cardLabel.Text = MainVM.OrderVM.Payment.ShortCardName;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            //Если пока не нашлись координаты пользователя, но юзер перешел на другую страницу - освобождаем работника.
            if (locationCts != null && !locationCts.IsCancellationRequested)
            {
                locationCts.Cancel();
            }

            // The back button opens or closes the flyout menu instead of leaving the page;
            // returning true blocks the default back action.
            Shell.Current.FlyoutIsPresented = !Shell.Current.FlyoutIsPresented;
            return true;
        }
        #endregion

        #region Методы верстки и управления
        //Метод смены иконки под вопросом доп. параметров заказа
        private void ChangeParameterIconAndLabel()
        {
            // The badge counts only the extra options. "incity" and "preliminary" are not counted,
            // so {incity, baby seat} shows 1.
            int paramsCount = MainVM.OrderVM.Parameters.Count;

            //Отнимаем заход на пункт А и предв. заказ, если они выбраны
            if (MainVM.OrderVM.Parameters.Contains("incity"))
                paramsCount--;

            if (MainVM.OrderVM.Parameters.Contains("preliminary"))
                paramsCount--;

            driverCommentIcon.Source = MainVM.OrderVM.Notes != null ? "driver_comment_active" : "driver_comment";

            if (paramsCount > 0)
            {
                parametersImage.Source = "message_24px.png";
                parametersCountLabel.Text = paramsCount.ToString();
            }
            else
            {
                parametersCountLabel.Text = "";
                parametersImage.Source = "add_comment_24px.png";
            }

            if (MainVM.OrderVM.PreliminaryDateTime != null)
            {
                // Expects a string that DateTime.Parse can read; an unreadable one throws here.
                DateTime dateTime = DateTime.Parse(MainVM.OrderVM.PreliminaryDateTime);

                // Today and tomorrow show only hh:mm; any other date also shows the full date.
                if (dateTime.Date == DateTime.Now.Date)
                    orderDateLabel.Text = $"{LocalizationResourceManager.Current["TodayAt"]} {dateTime.TimeOfDay:hh\\:mm}";

                else if (dateTime.Date == DateTime.Now.AddDays(1).Date)
                    orderDateLabel.Text = $"{LocalizationResourceManager.Current["TomorrowAt"]} {dateTime.TimeOfDay:hh\\:mm}";

                else
                    orderDateLabel.Text = $"{LocalizationResourceManager.Current["At"]} {dateTime:HH:mm dd.MM.yyyy}";

                orderDateLabel.IsVisible = true;
                return;
            }

            orderDateLabel.IsVisible = false;

        }

        #endregion

        #region Методы команд

        private async Task SendRating()
        {
            try
            {
                int stars = ratingBar.SelectedStarValue;
                string comment = ratingEntry.Text;

                RatingRequest request = new RatingRequest()
                {
                    Id = MainVM.OrderStatusVM.Id,
                    Rating = stars,
                    RatingComment = comment
                };

                await App.ApiService.SendRating(App.User.Authorization, request, App.User.CityInfo.TaxiServiceId);
            }
            catch
            {
                //Если ошибка сетевая - нет смысла предупреждать юзера и повторно пытаться отправить рейтинг.
            }
            finally
            {
                // The page is reset whether or not the rating was sent.
                MainVM.ResetPageCommand.Execute(null);
            }
        }

        #endregion

        #region Другие методы
        private async Task FillUserPointsTask()
        {
            //Заполняем вторую страницу с избранными
            MainVM.SetFavoritesTab(App.User);

            //Заполняем вкладку избранного и поиска популярными точками.
            PointsResponse response = await App.ApiService.GetPopularPoints(App.User.Authorization, App.User.CityInfo.TaxiServiceId);

            // The set is rebuilt on each call, so points from earlier loads do not pile up. A
            // repeated point is not added twice only if Point compares by value.
            MainVM.FavoritesAndRecentPoints = new HashSet<Point>();

            //Заполняем HashSet для контроля уникальности элементов избранного

            if (App.User.LocalFavorites != null)
            {
                foreach (FavoriteItem item in App.User.LocalFavorites)
                {
                    // Favourites with no point are skipped.
                    if (item.FavPoint != null)
                    {
                        item.FavPoint.Icon = "star2_24px.png";
                        MainVM.FavoritesAndRecentPoints.Add(item.FavPoint);
                    }
                }
            }
            //Заполняем список
            if (response != null && response.Success)
            {
                // Popular points are added after the favourites and marked with the same star
                // icon.
                foreach (Point myPoint in response.Points)
                {
                    myPoint.Icon = "star2_24px.png";
                    MainVM.FavoritesAndRecentPoints.Add(myPoint);
                }
            }

            Console.WriteLine("FilledPoints");
        }
        #endregion
    }
}
