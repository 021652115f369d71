// Stand-in for the Android content API (Context, Intent, broadcasts), written for this project from
// what the Droid head calls; the phone (Android.Emulator) answers for the device.
using System;
using System.Collections.Generic;
using Android.Emulator;
using Android.OS;

namespace Android.Content
{
    public abstract class Context
    {
        public const string LocationService = "location";

        public virtual object GetSystemService(string name)
        {
            // Names other than location give null here; Android serves many other system services.
            return name == LocationService ? new Android.Locations.LocationManager() : null;
        }

        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission)
        {
            // Normal permissions such as INTERNET, granted at install on Android, read as denied
            // here until requested.
            return DeviceState.Current.IsGranted(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            DeviceState.Current.Receivers.Add((receiver, filter, this));
            // Always null here; Android returns the matching sticky broadcast, if one exists.
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            // Unregistered receivers are ignored here, whereas Android throws
            // IllegalArgumentException.
            DeviceState.Current.Receivers.RemoveAll(r => r.Receiver == receiver);
        }

        /// <summary>As on Android, only an activity may start one (the stand-in's intents carry no FLAG_ACTIVITY_NEW_TASK).</summary>
        public virtual void StartActivity(Intent intent)
        {
            if (!(this is Android.App.Activity))
            {
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            }
            DeviceState.Current.StartActivity(intent, null, 0);
        }
    }

    public class Intent
    {
        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }

        public Bundle Extras { get; } = new Bundle();

        public Intent PutExtra(string name, string value)
        {
            Extras.PutString(name, value);
            return this;
        }

        public string GetStringExtra(string name)
        {
            return Extras.GetString(name);
        }
    }

    public class IntentFilter
    {
        private readonly List<string> actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            actions.Add(action);
        }

        public bool HasAction(string action)
        {
            return actions.Contains(action);
        }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum ConfigChanges
    {
        Locale = 4,
        Keyboard = 16,
        KeyboardHidden = 32,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }
}
