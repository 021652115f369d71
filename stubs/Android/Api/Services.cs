// Stand-in for the Android services the Droid head's platform services call (location settings,
// SMS broadcasts, the store's update check), written for this project; the phone answers them.
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Emulator;

namespace Android.Util
{
    public class AndroidRuntimeException : Exception
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }
}

namespace Android.Content
{
    public class ActivityNotFoundException : Android.Util.AndroidRuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}

namespace Android.Locations
{
    public class LocationManager
    {
        public const string GpsProvider = "gps";
        /// <summary>Broadcast when location is turned on or off.</summary>
        public const string ProvidersChangedAction = "android.location.PROVIDERS_CHANGED";

        public bool IsProviderEnabled(string provider)
        {
            // Any provider name reports the phone's single location switch here; Android answers
            // per provider.
            return DeviceState.Current.GpsEnabled;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        /// <summary>StartActivity / StartActivityForResult with this action shows the phone's "turn on location?" dialog.</summary>
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }

    public static class Telephony
    {
        public static class Sms
        {
            public static class Intents
            {
                public const string SmsReceivedAction = "android.provider.Telephony.SMS_RECEIVED";

                public static Android.Telephony.SmsMessage[] GetMessagesFromIntent(Intent intent)
                {
                    // One message from the address and body extras; Android decodes the intent's
                    // PDUs, possibly several.
                    return new[] { new Android.Telephony.SmsMessage(intent.GetStringExtra("address"), intent.GetStringExtra("body")) };
                }
            }
        }
    }
}

namespace Android.Telephony
{
    public class SmsMessage
    {
        internal SmsMessage(string originatingAddress, string messageBody)
        {
            OriginatingAddress = originatingAddress;
            MessageBody = messageBody;
        }

        public string OriginatingAddress { get; }

        public string MessageBody { get; }
    }
}

namespace Xamarin.Google.Android.Play.Core.AppUpdate
{
    public static class UpdateAvailability
    {
        public const int Unknown = 0;
        public const int UpdateNotAvailable = 1;
        public const int UpdateAvailable = 2;
    }

    public static class AppUpdateType
    {
        public const int Immediate = 1;
    }

    public class AppUpdateInfo
    {
        private readonly int available;

        internal AppUpdateInfo(int availableVersionCode)
        {
            available = availableVersionCode;
        }

        /// <summary>Whether the phone's store holds a newer version than the one installed.</summary>
        public int UpdateAvailability()
        {
            // Never reports unknown or an update in progress here, as Play Core can.
            return available > DeviceState.InstalledVersionCode ? Core.AppUpdate.UpdateAvailability.UpdateAvailable : Core.AppUpdate.UpdateAvailability.UpdateNotAvailable;
        }

        internal int AvailableVersionCode => available;
    }

    public interface IAppUpdateManager
    {
        Task<AppUpdateInfo> GetAppUpdateInfoAsync();

        bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, global::Android.App.Activity activity, int requestCode);
    }

    public static class AppUpdateManagerFactory
    {
        public static IAppUpdateManager Create(Context context)
        {
            return new StoreUpdateManager();
        }

        private class StoreUpdateManager : IAppUpdateManager
        {
            public Task<AppUpdateInfo> GetAppUpdateInfoAsync()
            {
                return Task.FromResult(new AppUpdateInfo(DeviceState.Current.StoreVersionCode));
            }

            /// <summary>The store's update page covers the app while the update runs; the back key returns to the app.</summary>
            public bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, global::Android.App.Activity activity, int requestCode)
            {
                // Type, activity and request code are ignored and true always returns; Play Core
                // returns false when the flow cannot start.
                DeviceState.Current.Open("store: updating the app to version " + appUpdateInfo.AvailableVersionCode);
                return true;
            }
        }
    }
}
