// Stand-in for the map web services (Google Maps shaped), written for this project: the paths of
// the app's IGoogleApi under /maps/api, answered from the places data file; routes are straight
// segments between the stops.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace ZensaBex.Server
{
    internal static class MapServices
    {
        static LatLng Parse(string latLng)
        {
            var parts = latLng.Replace("via:", "").Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new(parts[0], parts[1]);
        }

        static object Answer<T>(string name, ICollection<T> items) => new Dictionary<string, object> { ["status"] = items.Count > 0 ? "OK" : "ZERO_RESULTS", [name] = items };

        public static void Map(WebApplication app)
        {
            var api = app.MapGroup("/maps/api");

            // By coordinates: the nearest places within 2 km; by address: see Places.Geocode.
            api.MapGet("/geocode/json", (string latlng, string address, Places places) =>
            {
                var found = latlng != null ? places.Nearest(Parse(latlng).Lat, Parse(latlng).Lng, 2000).Take(5) : places.Geocode(address ?? "");
                return Answer("results", found.Select(p => p.ToGoogle()).ToList());
            });

            api.MapGet("/place/autocomplete/json", (string input, string origin, Places places) =>
            {
                var from = origin == null ? null : Parse(origin);
                double? distance(Place p) => from == null ? null : Places.Distance(from.Lat, from.Lng, p.Latitude, p.Longitude);
                // Predictions are sorted by distance from origin (keeping file order without one)
                // and capped at ten; Google ranks them by relevance and returns at most five.
                return Answer("predictions", places.Find(input ?? "").OrderBy(p => distance(p) ?? 0).Take(10).Select(p => p.ToPrediction(distance(p))).ToList());
            });

            api.MapGet("/place/details/json", (string placeid, Places places) =>
            {
                var place = places.ByPlaceId(placeid);
                return new { Status = place == null ? "NOT_FOUND" : "OK", Result = place?.ToGoogle() };
            });

            // Waypoints come as "lat,lng|lat,lng", each possibly marked "via:".
            api.MapGet("/directions/json", (string origin, string destination, string waypoints) =>
            {
                // Stops marked "via:" still start a new leg here, unlike Google, where "via:"
                // waypoints are passed through without splitting a leg.
                var stops = new[] { origin }.Concat((waypoints ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries)).Append(destination).Select(Parse).ToList();
                var legs = stops.Zip(stops.Skip(1), (a, b) =>
                {
                    var metres = (int)Math.Round(Places.Distance(a.Lat, a.Lng, b.Lat, b.Lng));
                    return new Leg(new((metres / 1000.0).ToString("0.0", CultureInfo.InvariantCulture) + " km", metres), a, b);
                }).ToArray();
                return Answer("routes", new List<Route> { new(new(Places.Encode(stops)), legs) });
            });
        }
    }
}
