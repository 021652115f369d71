// Stand-in for Xamarin.Forms' Android platform (Forms.Init, FormsAppCompatActivity), written for
// this project: it hosts the app on the phone's headless platform (Android.Emulator.Platform).
using Android.Content;
using Android.Emulator;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Both arguments are ignored here, while the real Xamarin.Forms Init keeps the activity as
        /// its Android context. This one sets up services over the emulator's current device state
        /// instead.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            var device = DeviceState.Current;
            Device.PlatformServices = new PlatformServices(device.Loop);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            Ticker.SetDefault(null);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Application application;
        private bool started;
        private bool paused;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public void LoadApplication(Application application)
        {
            this.application = application;
            PhonePlatform.Load(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started && application != null)
            {
                started = true;
                application.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (paused)
            {
                paused = false;
                application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            paused = true;
            application?.SendSleep();
        }

        /// <summary>Xamarin.Forms gets the back key first; if nothing handles it the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (!PhonePlatform.SendBackButtonPressed())
            {
                base.OnBackPressed();
            }
        }
    }
}
