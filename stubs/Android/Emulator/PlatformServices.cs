// Stand-in written for this project: Xamarin.Forms' platform services on the phone (runtime
// platform "Android", a 360x640 phone screen with plain size estimates, timers on the main loop,
// a ticker that lets every animation jump to its end).
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android.Emulator
{
    internal sealed class PlatformServices : IPlatformServices
    {
        public const double ScreenWidth = 360;
        public const double ScreenHeight = 640;
        private readonly MainLoop loop;

        public PlatformServices(MainLoop loop)
        {
            this.loop = loop;
        }

        public bool IsInvokeRequired => !loop.IsMainThread;

        /// <summary>
        /// Always light, whereas the Android platform follows the device's dark-theme setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            loop.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            return new PhoneTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small:
                case NamedSize.Caption: return 12;
                case NamedSize.Medium:
                case NamedSize.Body:
                case NamedSize.Subtitle: return 16;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            // No named colour is looked up; every name gives Color.Default.
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("The phone has no isolated storage; use the app data folder.");
        }

        public void OpenUriAction(Uri uri)
        {
            DeviceState.Current.OpenBrowser(uri.ToString());
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            loop.StartTimer(interval, callback);
        }

        public void QuitApplication()
        {
            DeviceState.Current.EndApp();
        }

        /// <summary>
        /// Sizes are estimated, not measured. Text takes 0.55 em per character and 1.3 em per line,
        /// so a 20-character label at size 14 asks for 154 by 18.2.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double width = double.IsInfinity(widthConstraint) ? ScreenWidth : Math.Min(widthConstraint, ScreenWidth);
            double height = double.IsInfinity(heightConstraint) ? ScreenHeight : heightConstraint;
            switch (view)
            {
                case Label label:
                    return Text(Screen.LabelText(label), label.FontSize, width, label.LineBreakMode != LineBreakMode.WordWrap && label.LineBreakMode != LineBreakMode.CharacterWrap, 0);
                case Button button:
                    return Text(button.Text, button.FontSize, width, true, 16);
                case Editor _:
                    return new SizeRequest(new Size(width, 96));
                case Entry entry:
                    return new SizeRequest(new Size(Math.Max(48, Text(entry.Text ?? entry.Placeholder, entry.FontSize, width, true, 8).Request.Width), 48));
                case Image _:
                case ImageButton _:
                    return new SizeRequest(new Size(24, 24));
                case Switch _:
                    return new SizeRequest(new Size(50, 30));
                case CheckBox _:
                case ActivityIndicator _:
                    return new SizeRequest(new Size(32, 32));
                case ProgressBar _:
                    return new SizeRequest(new Size(width, 8));
                default:
                    // Lists, maps, web views and other views fill what they are given.
                    return new SizeRequest(new Size(width, Math.Min(height, view is ItemsView || view is ListView || view is WebView ? ScreenHeight : 48)));
            }
        }

        private static SizeRequest Text(string text, double fontSize, double width, bool oneLine, double padding)
        {
            fontSize = fontSize > 0 ? fontSize : 14;
            double textWidth = (text ?? string.Empty).Length * fontSize * 0.55 + 2 * padding;
            int lines = oneLine || textWidth <= width ? 1 : (int)Math.Ceiling(textWidth / width);
            return new SizeRequest(new Size(Math.Min(textWidth, width), lines * fontSize * 1.3 + padding));
        }

        private sealed class PhoneTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer()
            {
                // Whatever asks for frames gets its last one at once.
                Device.BeginInvokeOnMainThread(SendFinish);
            }

            protected override void DisableTimer()
            {
            }
        }
    }

    internal sealed class PhoneDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed 3x scaling of 360x640, giving 1080x1920 pixels, instead of the device's display
        /// metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(PlatformServices.ScreenWidth * 3, PlatformServices.ScreenHeight * 3);

        public override Size ScaledScreenSize => new Size(PlatformServices.ScreenWidth, PlatformServices.ScreenHeight);

        public override double ScalingFactor => 3;
    }

    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Gives an empty dictionary, so the styles the Android provider supplies, such as the
            // text styles behind Device.Styles, are absent.
            return new ResourceDictionary();
        }
    }
}
