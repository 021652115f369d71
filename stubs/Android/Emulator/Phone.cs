// Stand-in written for this project: the phone that tests and the launcher drive. It starts the
// app's MainLauncher activity on a new main thread, runs the device screen's commands, lets the
// app settle and hands back the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Xamarin.Forms;

namespace Android.Emulator
{
    public sealed class Phone
    {
        private static readonly TimeSpan SettleCap = TimeSpan.FromSeconds(10);
        private readonly MainLoop loop;
        private readonly object gate = new object();
        private string printed;

        private Phone(DeviceState device, MainLoop loop)
        {
            Device = device;
            this.loop = loop;
        }

        /// <summary>The phone's device state (location, records, the app's data folder).</summary>
        public DeviceState Device { get; }

        /// <summary>The screen as it is now.</summary>
        public string Screen
        {
            get
            {
                lock (gate)
                {
                    return Render(true).Text;
                }
            }
        }

        /// <summary>
        /// Starts the app as Android does: the activity marked [Activity(MainLauncher = true)] in
        /// <paramref name="app"/> is made, created and resumed on a new main thread. A fresh install
        /// empties the data folder first. The manifest is looked up beside the app assembly unless given.
        /// The store holds <paramref name="storeVersion"/> (by default the installed version: no update).
        /// </summary>
        public static Phone Launch(Assembly app, string dataFolder, bool freshInstall = false, string manifest = null, int storeVersion = DeviceState.InstalledVersionCode)
        {
            var activityType = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No activity in " + app.GetName().Name + " is marked [Activity(MainLauncher = true)].");
            if (freshInstall && Directory.Exists(dataFolder))
            {
                Directory.Delete(dataFolder, true);
            }
            Directory.CreateDirectory(dataFolder);
            DeviceState.Last?.Platform?.Unload();
            DeviceState.Last?.Loop.Quit();
            Reset();
            var loop = new MainLoop();
            var device = new DeviceState(dataFolder, DeclaredPermissions(manifest ?? FindManifest(app)), loop) { StoreVersionCode = storeVersion };
            DeviceState.Current = device;
            var phone = new Phone(device, loop);
            loop.Send(_ =>
            {
                var activity = (Activity)Activator.CreateInstance(activityType);
                device.Activity = activity;
                activity.Create(null);
                activity.Start();
            }, null);
            phone.Settle();
            return phone;
        }

        /// <summary>Runs one command of the device screen, lets the app settle and returns the screen.</summary>
        public string Do(string command)
        {
            lock (gate)
            {
                var words = (command ?? string.Empty).Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                var verb = words.Length > 0 ? words[0] : "screen";
                var rest = words.Length > 1 ? words[1].Trim() : string.Empty;
                switch (verb)
                {
                    case "screen":
                        break;
                    case "wait":
                        // The app's clock is not sped up. Waiting blocks the caller in real time
                        // while the main thread keeps running timers and posted work.
                        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                        break;
                    case "quit":
                        Quit();
                        return "the phone is off";
                    default:
                        OnMain(() => Run(verb, rest));
                        break;
                }
                Settle();
                return printed = Render(true).Text;
            }
        }

        /// <summary>Ends the app and its main thread, and clears what the platform holds.</summary>
        public void Quit()
        {
            if (DeviceState.Current == Device && !Device.AppEnded)
            {
                Device.Platform?.Unload();
                Device.EndApp();
                Reset();
            }
            loop.Quit();
        }

        /// <summary>The screen printed after a change that came by itself (timers, server answers), if it changed.</summary>
        internal string Changed()
        {
            lock (gate)
            {
                var text = Render(false).Text;
                if (text == printed)
                {
                    return null;
                }
                return printed = Render(true).Text;
            }
        }

        private void Run(string verb, string rest)
        {
            var screen = Emulator.Screen.Render(Device);
            switch (verb)
            {
                case "tap":
                    Tap(screen, rest);
                    break;
                case "type":
                    Type(screen, rest);
                    break;
                case "back":
                    Back(screen);
                    break;
                case "menu":
                    if (Device.Platform?.Application.MainPage is Shell shell)
                    {
                        shell.FlyoutIsPresented = !shell.FlyoutIsPresented;
                    }
                    break;
                case "map":
                    var centre = Numbers(rest);
                    if (!screen.MoveMap(centre[0], centre[1]))
                    {
                        throw new InvalidOperationException("No map on the screen.");
                    }
                    break;
                case "drag":
                    var places = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => int.Parse(p.TrimStart('#'), CultureInfo.InvariantCulture)).ToArray();
                    if (!screen.DragItem(places[0], places[1]))
                    {
                        throw new InvalidOperationException("No list to reorder on the screen.");
                    }
                    break;
                case "gps":
                    if (rest == "off")
                    {
                        Device.SetGps(false);
                    }
                    else
                    {
                        var position = Numbers(rest);
                        Device.Latitude = position[0];
                        Device.Longitude = position[1];
                        Device.SetGps(true);
                    }
                    break;
                case "sms":
                    // Every message comes from the same fixed sender in this stub, whereas a real
                    // phone reports whoever sent it.
                    Device.ReceiveSms("ZensaBex", rest);
                    break;
                default:
                    throw new ArgumentException("Unknown command: " + verb + " (commands: screen, tap, type, back, menu, map, drag, gps, sms, wait, quit)");
            }
        }

        private static double[] Numbers(string text)
        {
            return text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
        }

        private void Tap(Screen screen, string wanted)
        {
            var dialog = screen.TopDialog.FirstOrDefault();
            if (dialog != null)
            {
                if (!dialog.Tap(wanted))
                {
                    throw new InvalidOperationException("The dialog has no button '" + wanted + "'.");
                }
                return;
            }
            var target = Find(screen.Targets, t => t.Keys, wanted) ?? throw new InvalidOperationException("Nothing to tap called '" + wanted + "' on the screen.");
            App(target.Tap);
        }

        private void Type(Screen screen, string rest)
        {
            // The field's name may have spaces (a placeholder): the longest name that fits wins.
            var words = rest.Split(' ');
            for (int count = words.Length; count > 0; count--)
            {
                var field = string.Join(" ", words.Take(count));
                var value = string.Join(" ", words.Skip(count));
                var dialog = screen.TopDialog.FirstOrDefault();
                if (dialog != null)
                {
                    if (dialog.Type(field, value))
                    {
                        return;
                    }
                    continue;
                }
                var input = Find(screen.Inputs, i => i.Keys, field, false);
                if (input != null)
                {
                    App(() => input.Type(value));
                    return;
                }
            }
            throw new InvalidOperationException("Nothing to type into called '" + rest + "' on the screen.");
        }

        /// <summary>Runs the app's code for a touch; what it throws ends the app, as on a phone.</summary>
        private void App(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                loop.Post(_ => System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e), null);
            }
        }

        private static T Find<T>(List<T> items, Func<T, List<string>> keys, string wanted, bool partly = true) where T : class
        {
            return items.FirstOrDefault(i => keys(i).Any(k => k == wanted))
                ?? items.FirstOrDefault(i => keys(i).Any(k => Emulator.Screen.Matches(k, wanted)))
                ?? (partly ? items.FirstOrDefault(i => keys(i).Any(k => k.Contains(wanted, StringComparison.OrdinalIgnoreCase))) : null);
        }

        private void Back(Screen screen)
        {
            if (Device.OtherApp != null)
            {
                Device.CloseOtherApp();
                return;
            }
            var dialog = screen.TopDialog.FirstOrDefault();
            if (dialog != null)
            {
                dialog.Back();
                return;
            }
            if (Emulator.Screen.ClosePopup())
            {
                return;
            }
            if (Device.Platform?.Application.MainPage is Shell shell && shell.FlyoutIsPresented)
            {
                shell.FlyoutIsPresented = false;
                return;
            }
            Device.Activity.OnBackPressed();
        }

        private void OnMain(Action action)
        {
            CheckRunning();
            loop.Send(_ => action(), null);
        }

        private Screen Render(bool seen)
        {
            CheckRunning();
            return loop.Invoke(() =>
            {
                var screen = Emulator.Screen.Render(Device);
                if (seen)
                {
                    for (int i = 0; i < Device.Toasts.Count; i++)
                    {
                        Device.Toasts[i] = (Device.Toasts[i].Toast, Device.Toasts[i].Until, true);
                    }
                }
                return screen;
            });
        }

        private void CheckRunning()
        {
            if (loop.Crash != null)
            {
                throw new InvalidOperationException("The app crashed: " + loop.Crash.Message, loop.Crash);
            }
        }

        /// <summary>Lets the main loop run until it is idle (or quiet under a dialog or popup that waits for the user) and the screen has not changed for 300 ms (at most 10 s).</summary>
        private void Settle()
        {
            // A real phone never waits for the app. Here each command returns only once the screen
            // has held still for 300 ms with the loop idle (or quiet under a dialog), or after 10
            // s at most. A screen that keeps changing is returned as it stands when the cap runs
            // out, and polling every 50 ms marks no toast as seen.
            var deadline = DateTime.UtcNow + SettleCap;
            string last = null;
            var stable = DateTime.UtcNow;
            while (DateTime.UtcNow < deadline && !Device.AppEnded)
            {
                Thread.Sleep(50);
                var screen = Render(false);
                if (screen.Text != last)
                {
                    last = screen.Text;
                    stable = DateTime.UtcNow;
                }
                else if ((loop.Idle || screen.AwaitsUser && loop.Quiet) && DateTime.UtcNow - stable >= TimeSpan.FromMilliseconds(300))
                {
                    return;
                }
            }
        }

        /// <summary>Clears what the platform of the last run left in Xamarin.Forms' statics, as a new process would have none.</summary>
        private static void Reset()
        {
            // A real phone starts each run in a new process with these statics empty. Here the
            // subscribers, dependency singletons and platform services of the last run are cleared
            // by reflection on non-public members, and a member that is not found is skipped.
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic)?.Invoke(null, null);
            var implementations = (System.Collections.IDictionary)typeof(DependencyService).GetField("DependencyImplementations", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);
            foreach (var data in implementations?.Values.Cast<object>().Where(d => d != null).ToList() ?? new List<object>())
            {
                data.GetType().GetProperty("GlobalInstance")?.SetValue(data, null);
            }
            Xamarin.Forms.Device.PlatformServices = null;
            Emulator.Screen.ResetLibraries();
        }

        private static IEnumerable<string> DeclaredPermissions(string manifest)
        {
            if (manifest == null || !File.Exists(manifest))
            {
                // With no manifest file the app declares no permissions, whereas an installed
                // Android app always has its manifest.
                return new string[0];
            }
            XNamespace android = "http://schemas.android.com/apk/res/android";
            return XDocument.Load(manifest).Descendants("uses-permission").Select(e => (string)e.Attribute(android + "name")).Where(n => n != null).ToList();
        }

        private static string FindManifest(Assembly app)
        {
            var folder = Path.GetDirectoryName(app.Location);
            return new[] { Path.Combine(folder, "AndroidManifest.xml"), Path.Combine(folder, "Properties", "AndroidManifest.xml") }.FirstOrDefault(File.Exists);
        }
    }
}
