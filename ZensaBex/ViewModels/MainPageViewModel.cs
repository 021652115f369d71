/*
 * Backs the main map screen. On construction it makes sure a user is loaded from the saved ID,
 * builds the side menu, seeds and filters the house and work favorites, and creates the order and
 * order status child view models. Most screen state lives in notifying properties that the view
 * binds to. Several commands have public setters and are assigned outside this constructor, so the
 * owner must set them before the view uses them. Menu taps close the flyout before navigating, and
 * the greeting and user labels read App.User each time they are evaluated.
 */
using ZensaBex.Helpers;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Models.VisicomModels;
using ZensaBex.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ZensaBex.Views;
using Plugin.FirebasePushNotification;
using Sharpnado.Shadows;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Command = Xamarin.Forms.Command;
using Shell = Xamarin.Forms.Shell;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.ViewModels
{
    public class MainPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Counts taps for CopyFirebaseToken, which acts only on every seventh tap.
        /// </summary>
        private int _taps;

        /// <summary>
        /// Plain public field, so writing it raises no PropertyChanged and bound views won't
        /// refresh; the same holds for EditedPointName, TempStreetNumbers, RoutePolyline and
        /// ShowOnlySelectedCarType.
        /// </summary>
        public int MainTimerID;

        private double _tempPrice = 0;
        public double TempPrice
        {
            get
            {
                return _tempPrice;
            }
            set
            {
                SetProperty(ref _tempPrice, value);
            }
        }

        private double _distance;
        public double Distance
        {
            get
            {
                return _distance;
            }
            set
            {
                SetProperty(ref _distance, value);
            }
        }

        private string _startAddress;
        public string StartAddress
        {
            get
            {
                return _startAddress;
            }
            set
            {
                SetProperty(ref _startAddress, value);
            }
        }

        private string _endAddress;
        public string EndAddress
        {
            get
            {
                return _endAddress;
            }
            set
            {
                SetProperty(ref _endAddress, value);
            }
        }

        private string _timeTo;
        public string TimeTo
        {
            get
            {
                return _timeTo;
            }
            set
            {
                SetProperty(ref _timeTo, value);
            }
        }

        private string _driverPhone;
        public string DriverPhone
        {
            get
            {
                return _driverPhone;
            }
            set
            {
                SetProperty(ref _driverPhone, value);
            }
        }

        public string EditedPointName;

        private int _startNumber;
        public int StartNumber
        {
            get
            {
                return _startNumber;
            }
            set
            {
                SetProperty(ref _startNumber, value);
            }
        }

        private int _endNumber;
        public int EndNumber
        {
            get
            {
                return _endNumber;
            }
            set
            {
                SetProperty(ref _endNumber, value);
            }
        }

        private int _activeOrdersNumber;
        public int ActiveOrdersNumber
        {
            get
            {
                return _activeOrdersNumber;
            }
            set
            {
                SetProperty(ref _activeOrdersNumber, value);
            }
        }

        public VisicomAddress[] TempStreetNumbers;
        public Polyline RoutePolyline;

        public bool ShowOnlySelectedCarType;

        private List<FavoriteItem> _workAndHouseFavItems;
        public List<FavoriteItem> WorkAndHouseFavItems
        {
            get => _workAndHouseFavItems;
            set => SetProperty(ref _workAndHouseFavItems, value);
        }

        /// <summary>
        /// These read App.User on every get, so they need a loaded user with CityInfo; of the
        /// three, only UserName is re-announced, by UpdateNameLabels.
        /// </summary>
        public string UserCityName => App.User.CityInfo.Name;
        public string UserName => App.User.Name;
        public string UserPhone => App.User.Phone;

        /// <summary>
        /// Built fresh on each read: a camera centered on the user's city center at zoom level 17.
        /// </summary>
        public CameraUpdate InitialPosition => CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(App.User.CityInfo.Center.Latitude, App.User.CityInfo.Center.Longitude), 17));

        private OrderViewModel _orderVM;
        public OrderViewModel OrderVM
        {
            get => _orderVM;
            set => SetProperty(ref _orderVM, value);
        }

        private OrderStatusViewModel _orderStatusVM;
        public OrderStatusViewModel OrderStatusVM
        {
            get => _orderStatusVM;
            set => SetProperty(ref _orderStatusVM, value);
        }

        public Command MoveToFirstPoint { get; set; }

        private PageStatus _mainPageStatus;
        public PageStatus MainPageStatus
        {
            get => _mainPageStatus;
            set => SetProperty(ref _mainPageStatus, value);
        }

        private Point _foundPoint;
        public Point FoundPoint
        {
            get => _foundPoint;
            set => SetProperty(ref _foundPoint, value);
        }

        private List<Point> _realLocationsList;
        public List<Point> RealLocationsList
        {
            get => _realLocationsList;
            set => SetProperty(ref _realLocationsList, value);
        }

        private ObservableCollection<MasterPageItem> _menuItems;
        public ObservableCollection<MasterPageItem> MenuItems
        {
            get => _menuItems;
            set => SetProperty(ref _menuItems, value);
        }

        private ObservableCollection<CarTypeInfoItem> _carTypesList;

        public ObservableCollection<CarTypeInfoItem> CarTypesList
        {
            get => _carTypesList;
            set => SetProperty(ref _carTypesList, value);
        }

        private List<OrderInfoItem> _orderInfoItems;
        public List<OrderInfoItem> OrderInfoItems
        {
            get => _orderInfoItems;
            set => SetProperty(ref _orderInfoItems, value);
        }

        /// <summary>
        /// As a HashSet, duplicates are judged by Point's own Equals and GetHashCode.
        /// </summary>
        private HashSet<Point> _favoritesAndRecentPoints;
        public HashSet<Point> FavoritesAndRecentPoints
        {
            get => _favoritesAndRecentPoints;
            set => SetProperty(ref _favoritesAndRecentPoints, value);
        }

        public Command CalculateAndBuildRouteCommand { get; set; }
        public Command RecalculateWithParamsCommand { get; set; }

        public ICommand FillUserPointsCommand { get; set; }
        public ICommand ResetPageCommand { get; set; }
        public ICommand CloseAppCommand { get; }

        public ICommand MenuItemTappedCommand { get; }
        public ICommand GoToPageCommand { get; }

        public ICommand ChangeAddCostCommand { get; set; }
        public ICommand ShowTabCommand { get; set; }
        public ICommand FavoriteItemTappedCommand { get; set; }
        public ICommand ExpanderAnimationCommand { get; set; }

        public ICommand CallDriverTappedCommand { get; }
        /// <summary>
        /// Evaluated each time the LocalizedString is read, using the device's local hour: 6–10
        /// gives GoodMorning, 11–16 GoodDay, 17–22 GoodEvening, and 23 plus 0–5 fall through to
        /// GoodNight; at 23:30 the text is the GoodNight string, a comma, the user name and an
        /// exclamation mark.
        /// </summary>
        public LocalizedString NameWithGreetings { get; } = new LocalizedString(() => ((DateTime.Now.Hour >= 6 && DateTime.Now.Hour < 11) ? LocalizationResourceManager.Current["GoodMorning"] :
                                                                                        (DateTime.Now.Hour >= 11 && DateTime.Now.Hour < 17) ? LocalizationResourceManager.Current["GoodDay"] :
                                                                                        (DateTime.Now.Hour >= 17 && DateTime.Now.Hour < 23) ? LocalizationResourceManager.Current["GoodEvening"] :
                                                                                        LocalizationResourceManager.Current["GoodNight"]) +
                                                                                        ", " + App.User.Name + "!");

        public ICommand CancelOrderTappedCommand { get; set; }
        public ICommand CancelOrderCommand { get; set; }
        public ICommand MakeOrderTappedCommand { get; set; }

        public ICommand CheckLocationCommand { get; set; }

        public ICommand MenuTappedCommand { get; set; }
        public ICommand ChangePointTappedCommand { get; set; }
        public ICommand CopyFirebaseTokenCommand { get; }
        public ICommand SendRatingCommand  { get; set; }  
        public ICommand ChooseCarCommand { get; set; }

        /// <summary>
        /// Order matters here: App.User must be set before FillMenuItems and SetFavoritesTab, since
        /// the favorites step reads the user's LocalFavorites.
        /// </summary>
        public MainPageViewModel()
        {
            if (App.User == null)
            {
                // With no stored ID, Preferences.Get falls back to 0 and that value is passed to
                // Helper.GetUser.
                App.User = Helper.GetUser(Preferences.Get("ID", 0));
            }
            FillMenuItems();
            SetFavoritesTab(App.User);

            OrderVM = new OrderViewModel();
            OrderStatusVM = new OrderStatusViewModel();

            // Only these five commands are created here; the ones with public setters, such as
            // ResetPageCommand, have to be assigned by the owner of this view model before the
            // view invokes them.
            CloseAppCommand = new Command(CloseApp);
            MenuItemTappedCommand = new AsyncCommand<Type>(pageType => (MenuItemTapped(pageType)));
            GoToPageCommand = new AsyncCommand<Type>(pageType => GoToPage(pageType));
            CallDriverTappedCommand = new Command(CallDriverTapped);
            CopyFirebaseTokenCommand = new AsyncCommand(CopyFirebaseToken);
        }

        async Task CopyFirebaseToken()
        {
            // _taps is never reset, so the copy happens at taps 7, 14, 21 and so on.
            _taps++;
            if (_taps % 7 == 0)
            {
                // Copies the current push token to the clipboard, then shows a short toast.
                await Clipboard.SetTextAsync(CrossFirebasePushNotification.Current.Token);
                Acr.UserDialogs.UserDialogs.Instance.Toast("Firebase token copied");
            }
        }

        /// <summary>
        /// Sets favorite tabs for current user.
        /// </summary>
        /// <param name="user">Current user.</param>
        public void SetFavoritesTab(User user)
        {
            // Expects LocalFavorites to be non-null; only an empty collection triggers seeding.
            var localFavorites = user.LocalFavorites;

            if (localFavorites.Count == 0)
            {
                // Seeds two placeholder entries typed house and work and saves the user, so on
                // later calls the collection is no longer empty and seeding is skipped.
                localFavorites = new ObservableCollection<FavoriteItem>()
                {      
                    new FavoriteItem()
                    {
                        Type = "house"
                    },
                    new FavoriteItem()
                    {
                        Type ="work"
                    }               
                };
                user.LocalFavorites = localFavorites;
                Helper.SaveUser(user);
            }

            // Reads back from user.LocalFavorites, so the list holds only house and work items in
            // collection order; favorites of any other type are left out.
            var items = user.LocalFavorites.Where(x => x.Type == "house" || x.Type == "work");
            WorkAndHouseFavItems = items.ToList();
        }

        //Update name labels when language is changed
        public void UpdateNameLabels()
        {
            // LocalizedString values are recomputed on read, so raising these notifications makes
            // bindings fetch the text in the new language.
            OnPropertyChanged(nameof(UserName));
            OnPropertyChanged(nameof(NameWithGreetings));
        }

        private void FillMenuItems()
        {
            // Each title is a LocalizedString so it follows language changes; TargetType is the
            // page pushed on tap, and null marks the New order entry, which MenuItemTapped treats
            // as a page reset.
            MenuItems = new ObservableCollection<MasterPageItem>()
            {
                new MasterPageItem()
                {
                    Title = new LocalizedString(() => LocalizationResourceManager.Current["NewOrder"]), //Нове замовлення
                    Icon = "create_24px.png",
                    TargetType = null
                },
                new MasterPageItem()
                {
                    Title = new LocalizedString(() => LocalizationResourceManager.Current["MyOrders"]), //Мої замовлення
                    Icon = "assignment_24px.png",
                    TargetType = typeof(OrdersPage)
                },
                new MasterPageItem()
                {
                    Title = new LocalizedString(() => LocalizationResourceManager.Current["OrderHistory"]), //Історія замовлень
                    Icon = "restore_24px.png",
                    TargetType = typeof(HistoryPage)
                },
                new MasterPageItem()
                {
                    Title = new LocalizedString(() => LocalizationResourceManager.Current["Favorites"]), //Обране
                    Icon = "star_24px.png",
                    TargetType = typeof(FavoritesPage)
                },
                new MasterPageItem()
                {
                    Title = new LocalizedString(() => LocalizationResourceManager.Current["Language"]),
                    Icon = "lang_24px.png",
                    TargetType = typeof(LanguagePage)
                },
                new MasterPageItem()
                {
                    Title = new LocalizedString(() => LocalizationResourceManager.Current["Profile"]), //Мій профіль
                    Icon = "perm_identity_24px.png",
                    TargetType = typeof(ProfilePage)
                }
            };
        }

        private async Task MenuItemTapped(Type pageType)
        {
            // Toggles the flyout, then waits 300 ms to give it time to close before the page
            // changes.
            Shell.Current.FlyoutIsPresented = !Shell.Current.FlyoutIsPresented;
            await Task.Delay(300);
            // A null type comes from the New order menu entry and resets the main page instead of
            // navigating; ResetPageCommand must be assigned by then.
            if (pageType == null)
            {
                ResetPageCommand.Execute(null);
            }
            else
            {
                // Activator.CreateInstance needs a public parameterless constructor and the cast
                // needs a Page subtype, otherwise this throws.
                await Shell.Current.Navigation.PushAsync((Page)Activator.CreateInstance(pageType));
            }
        }

        private void CloseApp()
        {
            // Exiting is handed to the platform implementation registered for IExitService.
            DependencyService.Get<IExitService>().ExitApp();
        }

        private async Task GoToPage(Type pageType)
        {
            await Shell.Current.Navigation.PushAsync((Page)Activator.CreateInstance(pageType));
        }

        private void CallDriverTapped()
        {
            try
            {
                // A null phone does nothing; any exception from the dialer, such as on a device
                // without one, is caught and only logged.
                if (DriverPhone != null)
                {
                    PhoneDialer.Open(DriverPhone);
                }
            }
            catch
            {
                Console.WriteLine("Exception while opening dialer");
            }
        }
    }
}
