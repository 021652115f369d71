// Stand-in for Xamarin.Essentials' device APIs (display, clipboard, dialer, browser, location),
// written for this project: the phone (stubs/Android) keeps and shows what they do.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Emulator;

namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        public static bool KeepScreenOn
        {
            get => DeviceState.Current.KeepScreenOn;
            set => DeviceState.Current.KeepScreenOn = value;
        }
    }

    public static class Clipboard
    {
        public static Task SetTextAsync(string text)
        {
            DeviceState.Current.Copy(text);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        /// <summary>
        /// Xamarin.Essentials throws FeatureNotSupportedException when the device cannot place a
        /// call; this stub always hands the number to DeviceState.
        /// </summary>
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException(nameof(number));
            }
            DeviceState.Current.OpenDialer(number);
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentNullException(nameof(uri), "Uri cannot be empty.");
            }
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            DeviceState.Current.OpenBrowser(uri.ToString());
            return Task.CompletedTask;
        }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message)
        {
        }
    }

    public enum GeolocationAccuracy
    {
        Default,
        Lowest,
        Low,
        Medium,
        High,
        Best
    }

    public class GeolocationRequest
    {
        public GeolocationRequest()
        {
        }

        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        public static async Task<Location> GetLastKnownLocationAsync()
        {
            await CheckPermission();
            var device = DeviceState.Current;
            return device.GpsEnabled ? new Location(device.Latitude, device.Longitude) : null;
        }

        public static Task<Location> GetLocationAsync()
        {
            return GetLocationAsync(new GeolocationRequest(), CancellationToken.None);
        }

        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            return GetLocationAsync(request, CancellationToken.None);
        }

        /// <summary>
        /// The request's DesiredAccuracy and Timeout are ignored here, and the token is checked
        /// only once; Xamarin.Essentials uses both to get a fix and can be cancelled while it
        /// waits.
        /// </summary>
        public static async Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            await CheckPermission();
            var device = DeviceState.Current;
            if (!device.GpsEnabled)
            {
                throw new FeatureNotEnabledException("Location services are not enabled on device.");
            }
            cancelToken.ThrowIfCancellationRequested();
            return new Location(device.Latitude, device.Longitude);
        }

        /// <summary>
        /// This stub only checks the permission. Xamarin.Essentials requests it, prompting the user
        /// if it is not yet granted, and throws PermissionException only if the answer is not
        /// Granted.
        /// </summary>
        private static async Task CheckPermission()
        {
            if (await new Permissions.LocationWhenInUse().CheckStatusAsync() != PermissionStatus.Granted)
            {
                throw new PermissionException("LocationWhenInUse permission was not granted: Denied");
            }
        }
    }

    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }

    public class Location
    {
        private const double EarthRadiusKm = 6371;

        public Location()
        {
            Timestamp = DateTimeOffset.UtcNow;
        }

        public Location(double latitude, double longitude) : this()
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public static double CalculateDistance(Location locationStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            return CalculateDistance(locationStart.Latitude, locationStart.Longitude, latitudeEnd, longitudeEnd, units);
        }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            return CalculateDistance(locationStart.Latitude, locationStart.Longitude, locationEnd.Latitude, locationEnd.Longitude, units);
        }

        /// <summary>The great-circle distance (haversine formula).</summary>
        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            double dLat = Radians(latitudeEnd - latitudeStart);
            double dLon = Radians(longitudeEnd - longitudeStart);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(Radians(latitudeStart)) * Math.Cos(Radians(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double km = 2 * EarthRadiusKm * Math.Asin(Math.Sqrt(a));
            return units == DistanceUnits.Miles ? km / 1.609344 : km;
        }

        private static double Radians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
