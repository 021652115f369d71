/*
 * Sets up the app at launch: it applies a stored or device-derived language, keeps the screen on,
 * and opens the shell in signed-in or signed-out mode depending on whether an "ID" preference
 * exists. On start it requests location permission, runs the update service on Android, then
 * starts a 3-second timer. Each tick polls order history for the static User and writes the
 * active-order count and menu badge into the shell's main view model.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Acr.UserDialogs;
using ZensaBex.Models;
using ZensaBex.Resx;
using ZensaBex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using Timer = System.Timers.Timer;
using Xamarin.CommunityToolkit.Helpers;
using System.Globalization;
using ZensaBex.ViewModels;

namespace ZensaBex
{
    public partial class App : Application
    {
        public static DateTime LastSentSmsDate = DateTime.MinValue;
        public static bool IsChangingAccount = false;
        public static User User;
        private static ApiService apiService;

        public static ApiService ApiService
        {
            get
            {
                // Created on first access and reused by every later caller.
                if (apiService == null)
                {
                    apiService = new ApiService();
                }
                return apiService;
            }
        }

        public App()
        {
            LocalizationResourceManager.Current.Init(AppResources.ResourceManager);
            DeviceDisplay.KeepScreenOn = true;
            // Runs before InitializeComponent, so the culture is already set when the XAML loads.
            CheckLanguage();
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Current.On<Xamarin.Forms.PlatformConfiguration.Android>(), WindowSoftInputModeAdjust.Resize);
            var loggedIn = Preferences.ContainsKey("ID");
            MainPage = new AppShell(loggedIn);
        }

        private void CheckLanguage()
        {
            if (!Preferences.ContainsKey("language"))
            {
                string lang = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                // Only uk, ru and az are kept; any other device language, such as "de", falls back
                // to "en". The choice is stored, so later launches skip this detection.
                if (lang != "uk" && lang != "ru" && lang != "az")
                {
                    lang = "en";
                }
                Preferences.Set("language", lang);
            }
            string language = Preferences.Get("language", "en");
            var culture = new CultureInfo(language);
            LocalizationResourceManager.Current.CurrentCulture = culture;
            // Texts use the chosen language, but dates always use "uk" formatting and numbers use
            // "en" formatting, so decimals get a point, not a comma.
            culture.DateTimeFormat = CultureInfo.GetCultureInfo("uk").DateTimeFormat;
            culture.NumberFormat = CultureInfo.GetCultureInfo("en").NumberFormat;
            Thread.CurrentThread.CurrentCulture = culture;
        }

        protected override async void OnStart()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }
            if (Device.RuntimePlatform == Device.Android)
            {

                await DependencyService.Get<IUpdateService>().UpdateApp();
            }

            Timer activeOrdersTimer = new Timer(3000);
            activeOrdersTimer.Elapsed += new ElapsedEventHandler((sender, events) =>
            {
                // Elapsed fires on a thread-pool thread, so the work is moved to the main thread
                // before it touches view model state.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await CheckCurrentOrdersTask();
                });
            });

            activeOrdersTimer.Enabled = true;
        }

        private async Task CheckCurrentOrdersTask()
        {
            // Does nothing until a user is set, so ticks before sign-in are no-ops.
            if (User != null)
            {
                try
                {
                    var orders = await ApiService.GetHistory(User.Authorization, User.CityInfo.TaxiServiceId, 1, false);
                    if (orders.Success)
                    {
                        var vm = (Shell.Current as AppShell).MainVM;
                        if (vm != null)
                        {
                            vm.ActiveOrdersNumber = orders.HistoryItems.Count;
                            // The badge on the second menu item shows only when at least one
                            // active order was returned.
                            vm.MenuItems[1].ShowCount = vm.ActiveOrdersNumber > 0;
                        }
                    }
                }
                catch
                {
                    // Any failure, including a shell that is not an AppShell, is logged and
                    // swallowed, so the timer keeps polling.
                    System.Console.WriteLine("Catched exception checking orders from timer 3 sec");
                }
            }
        }
        
    }
}
