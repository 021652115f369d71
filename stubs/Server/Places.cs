// Stand-in for the app's remote servers, written for this project: the Baku addresses and places of
// places.json, and the lookups the taxi backend and the map service make on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace ZensaBex.Server
{
    /// <summary>
    /// Kind: "place" (named object), "street" (no house number) or "address" (street and number).
    /// </summary>
    internal record Place(string Id, string Kind, string ObjectName, string StreetName, string BuildingNumber, string RegionName, double Latitude, double Longitude)
    {
        public const string City = "Bakı";

        public string StreetAndNumber => BuildingNumber == null ? StreetName : StreetName + " " + BuildingNumber;

        public string FormattedAddress => string.Join(", ", new[] { ObjectName, StreetAndNumber, RegionName, City }.Where(x => x != null));

        public Point ToPoint() => new(Id, null, null, RegionName, City, StreetName, BuildingNumber, ObjectName, Longitude, Latitude);

        public string[] Types => Kind == "place" ? new[] { "point_of_interest", "establishment" } : Kind == "street" ? new[] { "route" } : new[] { "street_address" };

        public GoogleAddress ToGoogle()
        {
            var parts = new List<AddressComponent>();
            if (ObjectName != null)
            {
                parts.Add(new(ObjectName, ObjectName, new[] { "point_of_interest", "establishment" }));
            }
            if (BuildingNumber != null)
            {
                parts.Add(new(BuildingNumber, BuildingNumber, new[] { "street_number" }));
            }
            parts.Add(new(StreetName, StreetName, new[] { "route" }));
            parts.Add(new(RegionName, RegionName, new[] { "sublocality", "political" }));
            parts.Add(new(City, City, new[] { "locality", "political" }));
            return new(parts.ToArray(), FormattedAddress, new(new(Latitude, Longitude)), "baku-" + Id, Types);
        }

        public Prediction ToPrediction(double? distance)
        {
            var main = ObjectName ?? StreetAndNumber;
            var secondary = string.Join(", ", new[] { ObjectName == null ? null : StreetAndNumber, RegionName, City }.Where(x => x != null));
            return new(FormattedAddress, "baku-" + Id, new(main, secondary), (int?)distance, Types);
        }
    }

    internal class Places
    {
        public readonly Place[] All;

        public Places(string file)
        {
            All = JsonSerializer.Deserialize<Place[]>(File.ReadAllText(file), new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower });
        }

        public IEnumerable<Place> Find(string text) => All.Where(p => p.FormattedAddress.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase));

        public IEnumerable<Place> Nearest(double latitude, double longitude, double radius) =>
            All.Where(p => Distance(latitude, longitude, p.Latitude, p.Longitude) <= radius).OrderBy(p => Distance(latitude, longitude, p.Latitude, p.Longitude));

        public Place ByPlaceId(string placeId) => All.FirstOrDefault(p => "baku-" + p.Id == placeId);

        /// <summary>
        /// An address as "12, Nizami küçəsi, Bakı": every part that is not the house number must be
        /// in the address; the house itself if known, else its street.
        /// </summary>
        public IEnumerable<Place> Geocode(string address)
        {
            var parts = address.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
            var number = parts.FirstOrDefault(x => char.IsDigit(x[0]));
            var found = All.Where(p => parts.All(x => x == number || p.FormattedAddress.Contains(x, StringComparison.OrdinalIgnoreCase))).ToList();
            if (number == null)
            {
                return found;
            }
            var houses = found.Where(p => string.Equals(p.BuildingNumber, number, StringComparison.OrdinalIgnoreCase)).ToList();
            return houses.Count > 0 ? houses : found.Where(p => p.Kind == "street");
        }

        /// <summary>
        /// Haversine distance in metres.
        /// </summary>
        public static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double rad(double x) => x * Math.PI / 180;
            var a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
            return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>
        /// Compass bearing in degrees from the first point to the second.
        /// </summary>
        public static double Bearing(double lat1, double lon1, double lat2, double lon2)
        {
            double rad(double x) => x * Math.PI / 180;
            var y = Math.Sin(rad(lon2 - lon1)) * Math.Cos(rad(lat2));
            var x = Math.Cos(rad(lat1)) * Math.Sin(rad(lat2)) - Math.Sin(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Cos(rad(lon2 - lon1));
            return (Math.Atan2(y, x) * 180 / Math.PI + 360) % 360;
        }

        /// <summary>
        /// Google's encoded polyline: per coordinate the change in 1e-5 degrees, zig-zag signed, in
        /// 5-bit groups each offset by 63.
        /// </summary>
        public static string Encode(IEnumerable<LatLng> points)
        {
            var text = new StringBuilder();
            long lastLat = 0, lastLng = 0;
            foreach (var p in points)
            {
                long lat = (long)Math.Round(p.Lat * 1e5), lng = (long)Math.Round(p.Lng * 1e5);
                foreach (var delta in new[] { lat - lastLat, lng - lastLng })
                {
                    var value = delta < 0 ? ~(delta << 1) : delta << 1;
                    for (; value >= 0x20; value >>= 5)
                    {
                        text.Append((char)((0x20 | (value & 0x1f)) + 63));
                    }
                    text.Append((char)(value + 63));
                }
                lastLat = lat;
                lastLng = lng;
            }
            return text.ToString();
        }
    }
}
