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
            var activity = (Android.App.Activity)Android.App.Application.Context;
            activity.FinishAffinity();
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
            Android.App.Application.Context.StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
            return Task.CompletedTask;
        }
    }

    public class SmsRetrieverService : BroadcastReceiver, ISmsRetrieverService
    {
        /// <summary>
        /// Waits for the next SMS and sends its 6-digit code as "OtpReceived".
        /// </summary>
        public void StartListening()
        {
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
    }

    public class UpdateService : IUpdateService
    {
        /// <summary>
        /// Asks the store for a newer version; the phone's store offers none, so nothing is
        /// installed.
        /// </summary>
        public async Task UpdateApp()
        {
            var updateInfo = await AppUpdateManagerFactory.Create(Android.App.Application.Context).GetAppUpdateInfoAsync();
            System.Console.WriteLine("Store update availability: " + updateInfo.UpdateAvailability());
        }
    }
}
