using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Google.Android.Play.Core.AppUpdate;
using ZensaBex.Services;

namespace ZensaBex.Droid
{
    public class ExitService : IExitService
    {
        public void ExitApp()
        {
            Xamarin.Essentials.Platform.CurrentActivity.FinishAffinity();
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }

    public class GeoLocationService : IGeoLocationService
    {
        /// <summary>
        /// Shows the phone's "turn on location?" dialog; MainActivity hears location come on and
        /// sends "LocationOn".
        /// </summary>
        public Task TurnOnGPS()
        {
            Xamarin.Essentials.Platform.CurrentActivity.StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
            return Task.CompletedTask;
        }
    }

    public class SmsRetrieverService : BroadcastReceiver, ISmsRetrieverService
    {
        /// <summary>
        /// Waits for the next SMS and sends its 6-digit code as "OtpReceived". Android delivers
        /// SMS_RECEIVED only to an app granted RECEIVE_SMS, so it is asked for first.
        /// </summary>
        public async void StartListening()
        {
            await Xamarin.Essentials.Permissions.RequestAsync<ReceiveSmsPermission>();
            Android.App.Application.Context.RegisterReceiver(this, new IntentFilter(Android.Provider.Telephony.Sms.Intents.SmsReceivedAction));
        }

        public override void OnReceive(Context context, Intent intent)
        {
            var code = Regex.Match(Android.Provider.Telephony.Sms.Intents.GetMessagesFromIntent(intent)[0].MessageBody, @"\b\d{6}\b");
            if (code.Success)
            {
                context.UnregisterReceiver(this);
                MessagingCenter.Send<object, string>(this, "OtpReceived", code.Value);
            }
        }

        private class ReceiveSmsPermission : Xamarin.Essentials.Permissions.BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[] { (global::Android.Manifest.Permission.ReceiveSms, true) };
        }
    }

    public class UpdateService : IUpdateService
    {
        private const int UpdateRequestCode = 100;

        /// <summary>
        /// Asks the store for a newer version and, when it has one, runs the store's immediate
        /// update over the app.
        /// </summary>
        public async Task UpdateApp()
        {
            var appUpdateManager = AppUpdateManagerFactory.Create(Android.App.Application.Context);
            var updateInfo = await appUpdateManager.GetAppUpdateInfoAsync();
            if (updateInfo.UpdateAvailability() == UpdateAvailability.UpdateAvailable)
            {
                appUpdateManager.StartUpdateFlowForResult(updateInfo, AppUpdateType.Immediate, Xamarin.Essentials.Platform.CurrentActivity, UpdateRequestCode);
            }
        }
    }
}
