using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms.GoogleMaps;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Models.GoogleModels;
using Map = Xamarin.Forms.GoogleMaps.Map;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.Helpers
{
    public static partial class Helper
    {
        /// <summary>
        /// Localization keys of the ride options an order can carry.
        /// </summary>
        static readonly Dictionary<string, string> RequestKeys = new Dictionary<string, string>
        {
            ["animal"] = "Animal",
            ["check"] = "Check",
            ["courier"] = "Courier",
            ["baggage"] = "Baggage",
            ["conditioner"] = "Conditioner",
            ["incity"] = "ByTaximeter",
            ["preliminary"] = "PreliminaryOrder"
        };

        /// <summary>
        /// The map of the page shown last.
        /// </summary>
        public static Map CurrentMap { get; private set; }

        #region Users

        /// <summary>
        /// Every user signed in on this phone, kept as a JSON list under "Users"; "ID" is the
        /// current one.
        /// </summary>
        static List<User> GetUsers() =>
            JsonSerializer.Deserialize<List<User>>(Preferences.Get("Users", "[]"));

        public static User GetUser(int id) => GetUsers().FirstOrDefault(x => x.Id == id);

        /// <summary>
        /// Adds a newly signed-in user and makes it the current one.
        /// </summary>
        public static void SetUser(User user)
        {
            var users = GetUsers();
            user.Id = users.Count == 0 ? 1 : users.Max(x => x.Id) + 1;
            users.Add(user);
            Preferences.Set("Users", JsonSerializer.Serialize(users));
            Preferences.Set("ID", user.Id);
        }

        public static void SaveUser(User user)
        {
            var users = GetUsers();
            users.RemoveAll(x => x.Id == user.Id);
            users.Add(user);
            Preferences.Set("Users", JsonSerializer.Serialize(users));
        }

        #endregion

        #region Text

        public static string Base64Encode(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        /// <summary>
        /// The card brand from the first digit of the mask: the icon's name, or the name shown.
        /// </summary>
        public static string ReturnBrand(string mask, bool forIcon)
        {
            switch (mask?.FirstOrDefault())
            {
                case '4':
                    return forIcon ? "visa" : "Visa";
                case '2':
                case '5':
                    return forIcon ? "mastercard" : "Mastercard";
                default:
                    return forIcon ? "credit_card_24px" : "Card";
            }
        }

        /// <summary>
        /// The ride options and the comment as one line, e.g. "Baggage, By taximeter. Call me".
        /// </summary>
        public static string FillRequests(IEnumerable<string> parameters, string notes)
        {
            var requests = string.Join(", ", (parameters ?? Enumerable.Empty<string>())
                .Select(x => RequestKeys.TryGetValue(x, out var key) ? LocalizationResourceManager.Current[key] : x));
            var text = string.Join(". ", new[] { requests, notes }.Where(x => !string.IsNullOrEmpty(x)));
            return text.Length > 0 ? text : LocalizationResourceManager.Current["NoRequests"];
        }

        /// <summary>
        /// The embedded image of a car type, by its id.
        /// </summary>
        public static string GetCarIcon(CarType carType) => $"ZensaBex.Images.car_type_{carType?.Id}.png";

        #endregion

        #region Search results

        /// <summary>
        /// Map-service answers as points: geocoded addresses, or autocomplete predictions. The
        /// first flag keeps only the best match, the second drops repeated addresses.
        /// </summary>
        public static List<Point> TransformGoogleResult(GoogleResult result, bool onlyFirst = false, bool distinct = false)
        {
            var points = (result?.Predictions ?? new List<GooglePrediction>()).Select(x => new Point
            {
                IsGoogleAutoComplete = true,
                GoogleId = x.PlaceId,
                Main = x.StructuredFormatting?.MainText ?? x.Description,
                Description = x.StructuredFormatting?.SecondaryText
            }).Concat((result?.Results ?? new List<GoogleAddress>()).Select(x => new Point
            {
                GoogleId = x.PlaceId,
                ObjectName = Component(x, "point_of_interest"),
                StreetName = Component(x, "route"),
                BuildingNumber = Component(x, "street_number"),
                SettlementName = Component(x, "locality"),
                RegionName = Component(x, "administrative_area_level_1"),
                Latitude = x.Geometry?.Location?.Lat ?? 0,
                Longitude = x.Geometry?.Location?.Lng ?? 0
            }));
            return Filter(points, onlyFirst, distinct);
        }

        static string Component(GoogleAddress address, string type) =>
            address.AddressComponents?.FirstOrDefault(x => x.Types?.Contains(type) == true)?.LongName;

        /// <summary>
        /// Taxi-backend places, nearest to location first; the flags as for TransformGoogleResult.
        /// </summary>
        public static List<Point> TransformLocalSearchResult(PointsResponse result, Location location, bool onlyFirst = false, bool distinct = false)
        {
            var points = result?.Points ?? new List<Point>();
            foreach (var point in points)
            {
                point.DistanceFromCenter = Location.CalculateDistance(location, point.Latitude, point.Longitude, DistanceUnits.Kilometers);
            }
            return Filter(points.OrderBy(x => x.DistanceFromCenter), onlyFirst, distinct);
        }

        static List<Point> Filter(IEnumerable<Point> points, bool onlyFirst, bool distinct)
        {
            if (distinct)
            {
                points = points.GroupBy(x => (x.Main, x.Description)).Select(x => x.First());
            }
            return (onlyFirst ? points.Take(1) : points).ToList();
        }

        #endregion

        #region Map

        /// <summary>
        /// Route length in kilometres, one decimal.
        /// </summary>
        public static double GetRouteDistance(GoogleRoute route) =>
            Math.Round((route.Legs ?? new List<GoogleLeg>()).Sum(x => x.Distance?.Value ?? 0) / 1000.0, 1);

        public static void SetMap(Map map)
        {
            CurrentMap = map;
        }

        /// <summary>
        /// Shows both positions, e.g. the car and the rider.
        /// </summary>
        public static Task MoveMap(Map map, Position first, Position second) =>
            map.AnimateCamera(CameraUpdateFactory.NewBounds(Bounds.FromPositions(new[] { first, second }), 60), TimeSpan.FromSeconds(1));

        /// <summary>
        /// Shows the whole route with the car, when there is one, and the rider.
        /// </summary>
        public static Task MoveMapWithRoutePositions(Map map, Polyline route, Position? car, Position me)
        {
            var positions = (route?.Positions ?? Enumerable.Empty<Position>()).Append(me).ToList();
            if (car.HasValue)
            {
                positions.Add(car.Value);
            }
            return map.AnimateCamera(CameraUpdateFactory.NewBounds(Bounds.FromPositions(positions), 60), TimeSpan.FromSeconds(1));
        }

        #endregion

        #region LiqPay

        /// <summary>
        /// LiqPay's data: Base64 of the request JSON. "pay" verifies a card (1 ₴, kept for
        /// payments by token); "status" asks how that order went.
        /// </summary>
        public static string GenerateLiqPayData(string orderId, PaymentServerObject paymentServerObject, string action)
        {
            var request = new Dictionary<string, object>
            {
                ["version"] = 3,
                ["public_key"] = paymentServerObject.PaymentsSetting.PublicKey,
                ["action"] = action,
                ["order_id"] = orderId
            };
            if (action == "pay")
            {
                request["amount"] = 1;
                request["currency"] = "UAH";
                request["description"] = "Card verification";
                request["recurringbytoken"] = "1";
            }
            return Base64Encode(JsonSerializer.Serialize(request));
        }

        /// <summary>
        /// base64(sha1(private_key + data + private_key)).
        /// </summary>
        public static string GenerateSignature(string data, PaymentServerObject paymentServerObject)
        {
            var privateKey = paymentServerObject.PaymentsSetting.PrivateKey;
            return Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(privateKey + data + privateKey)));
        }

        #endregion
    }
}
