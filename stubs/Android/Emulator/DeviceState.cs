// Stand-in written for this project: the phone's device state (location, permissions, the
// screen's dialogs and toasts, browser, dialer and clipboard records, the app's data folder) that
// the Android and Xamarin.Essentials stand-ins read and the device screen's commands change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.Provider;
using Android.Widget;

namespace Android.Emulator
{
    public sealed class DeviceState
    {
        /// <summary>The central point of Baku, where the phone is until told otherwise.</summary>
        public const double DefaultLatitude = 40.3727;
        public const double DefaultLongitude = 49.8534;
        internal const int InstalledVersionCode = 1;
        private static DeviceState current;
        private readonly HashSet<string> declared;
        private readonly string grantedFile;

        internal DeviceState(string dataFolder, IEnumerable<string> declaredPermissions, MainLoop loop)
        {
            DataFolder = dataFolder;
            declared = new HashSet<string>(declaredPermissions);
            Loop = loop;
            grantedFile = Path.Combine(dataFolder, ".granted-permissions");
            if (File.Exists(grantedFile))
            {
                Granted.UnionWith(File.ReadAllLines(grantedFile));
            }
        }

        /// <summary>The phone the app runs on now.</summary>
        public static DeviceState Current
        {
            get => current ?? throw new InvalidOperationException("No phone is on: start the app with Phone.Launch first.");
            internal set => current = value;
        }

        internal static DeviceState Last => current;

        /// <summary>The app's private data folder (Preferences live here).</summary>
        public string DataFolder { get; }

        public Activity Activity { get; internal set; }

        internal Application Application { get; } = new Application();

        /// <summary>The newest version of the app in the phone's store.</summary>
        internal int StoreVersionCode { get; set; }

        public bool GpsEnabled { get; set; } = true;

        public double Latitude { get; set; } = DefaultLatitude;

        public double Longitude { get; set; } = DefaultLongitude;

        public bool KeepScreenOn { get; set; }

        public string Clipboard { get; set; }

        public List<string> DialedNumbers { get; } = new List<string>();

        public List<string> OpenedUrls { get; } = new List<string>();

        /// <summary>Another app in front of this one ("browser: URL", "dialer: number", "store: ..."), until the back key returns.</summary>
        public string OtherApp { get; private set; }

        public bool AppEnded { get; private set; }

        internal HashSet<string> Granted { get; } = new HashSet<string>();

        internal MainLoop Loop { get; }

        internal PhonePlatform Platform { get; set; }

        internal List<Dialog> Dialogs { get; } = new List<Dialog>();

        internal List<(Toast Toast, DateTime Until, bool Shown)> Toasts { get; } = new List<(Toast, DateTime, bool)>();

        internal List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> Receivers { get; } = new List<(BroadcastReceiver, IntentFilter, Context)>();

        /// <summary>A permission the manifest declares is granted on request; any other is denied.</summary>
        public bool IsDeclared(string permission)
        {
            return declared.Contains(permission);
        }

        public bool IsGranted(string permission)
        {
            return Granted.Contains(permission);
        }

        internal void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = permissions.Select(p => IsDeclared(p) ? Permission.Granted : Permission.Denied).ToArray();
            foreach (var permission in permissions.Where(IsDeclared))
            {
                Granted.Add(permission);
            }
            File.WriteAllLines(grantedFile, Granted);
            Loop.Post(_ => activity.OnRequestPermissionsResult(requestCode, permissions, results), null);
        }

        internal void Broadcast(Intent intent)
        {
            foreach (var (receiver, filter, context) in Receivers.ToList())
            {
                if (filter.HasAction(intent.Action))
                {
                    Loop.Post(_ => receiver.OnReceive(context, intent), null);
                }
            }
        }

        internal void StartActivity(Intent intent, Activity caller, int requestCode)
        {
            if (intent.Action != Settings.ActionLocationSourceSettings)
            {
                throw new ActivityNotFoundException("No activity on the phone handles " + intent.Action);
            }
            // The system's own "turn on location?" dialog.
            var dialog = new AlertDialog.Builder(Activity)
                .SetTitle("Location")
                .SetMessage("Turn on device location?")
                .SetNegativeButton("No thanks", (s, e) => caller?.ActivityResult(requestCode, Result.Canceled))
                .SetPositiveButton("OK", (s, e) =>
                {
                    SetGps(true);
                    caller?.ActivityResult(requestCode, Result.Ok);
                })
                .Create();
            dialog.CancelEvent += (s, e) => caller?.ActivityResult(requestCode, Result.Canceled);
            dialog.Show();
        }

        /// <summary>Turns location on or off; apps hear it through LocationManager.ProvidersChangedAction.</summary>
        public void SetGps(bool enabled)
        {
            if (GpsEnabled != enabled)
            {
                GpsEnabled = enabled;
                Broadcast(new Intent(LocationManager.ProvidersChangedAction));
            }
        }

        /// <summary>An SMS arrives: Telephony.Sms.Intents.SmsReceivedAction is broadcast, to an app granted RECEIVE_SMS only.</summary>
        public void ReceiveSms(string sender, string text)
        {
            if (IsGranted(Android.Manifest.Permission.ReceiveSms))
            {
                Broadcast(new Intent(Android.Provider.Telephony.Sms.Intents.SmsReceivedAction).PutExtra("address", sender).PutExtra("body", text));
            }
        }

        public void OpenBrowser(string url)
        {
            OpenedUrls.Add(url);
            Open("browser: " + url);
        }

        public void OpenDialer(string number)
        {
            DialedNumbers.Add(number);
            Open("dialer: " + number);
        }

        internal void Open(string app)
        {
            OtherApp = app;
            Activity?.Pause();
        }

        internal void CloseOtherApp()
        {
            OtherApp = null;
            Activity?.Resume();
        }

        /// <summary>Copies to the clipboard; the phone says so in a toast.</summary>
        public void Copy(string text)
        {
            Clipboard = text;
            ShowToast(Toast.MakeText(Activity, "copied: " + text, ToastLength.Short));
        }

        internal void ShowToast(Toast toast)
        {
            Toasts.Add((toast, DateTime.UtcNow.AddSeconds(toast.Duration == ToastLength.Long ? 3.5 : 2), false));
        }

        internal void Finished(Activity activity)
        {
            if (activity == Activity)
            {
                EndApp();
            }
        }

        /// <summary>The app is gone from the screen: its last activity finished or its process was killed.</summary>
        public void EndApp()
        {
            AppEnded = true;
        }
    }
}
