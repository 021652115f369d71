/*
 * Starts the Android app: OnCreate sets up Xamarin.Essentials, Xamarin.Forms and the dialogs. It
 * registers the platform implementations of the shared service interfaces and starts listening for
 * location provider changes. Only then does it load App, so all of these are in place before App's
 * code runs. Afterwards the activity turns platform events into MessagingCenter messages: resuming
 * sends "CardAdded" and GPS coming on sends "LocationOn", while permission results are handed on
 * to Xamarin.Essentials.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms;
using ZensaBex.Services;

namespace ZensaBex.Droid
{
    [Activity(Label = "ZensaBex", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            // The dialogs reach this activity through the function they are given.
            UserDialogs.Instance = new CustomUserDialogsImpl(() => this);

            DependencyService.Register<INotificationPermissionService, NotificationPermissionService>();
            DependencyService.Register<IExitService, ExitService>();
            DependencyService.Register<IGeoLocationService, GeoLocationService>();
            DependencyService.Register<ISmsRetrieverService, SmsRetrieverService>();
            DependencyService.Register<IUpdateService, UpdateService>();

            // Location turned on, from the app's request or from the phone's settings, brings the
            // map back to the rider's position.
            RegisterReceiver(new LocationOnReceiver(), new IntentFilter(LocationManager.ProvidersChangedAction));

            LoadApplication(new App());
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The app comes back here from the card checkout in the browser; the payments page,
            // while shown, then asks for the card.
            MessagingCenter.Send<object>(this, "CardAdded");
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Handing the results to Xamarin.Essentials lets its awaited permission requests
            // finish, such as the RECEIVE_SMS request that SmsRetrieverService makes.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private class LocationOnReceiver : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                var locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
                // The providers-changed broadcast also comes when location is turned off or
                // another provider changes, so the message goes out only while GPS is enabled.
                if (locationManager.IsProviderEnabled(LocationManager.GpsProvider))
                {
                    MessagingCenter.Send<object>(this, "LocationOn");
                }
            }
        }
    }
}
