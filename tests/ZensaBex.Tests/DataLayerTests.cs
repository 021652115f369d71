using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xunit;
using ZensaBex.Helpers;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Services;

namespace ZensaBex.Tests
{
    /// <summary>
    /// The app's data layer (ApiService, Helper, the models) against the server stand-in.
    /// </summary>
    [Collection("server")]
    public class DataLayerTests
    {
        const int TaxiServiceId = 256;
        readonly ServerFixture fixture;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own ApiService built
        /// from the current Settings.
        /// </summary>
        readonly ApiService api = new ApiService();

        public DataLayerTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task LocalSearchFindsBakuPlacesNearestFirst()
        {
            var result = await api.GetLocalResultsExact(TaxiServiceId, "en", "prospekti");
            // Helper turns the search result into points carrying their distance from the given
            // location in Baku.
            var points = Helper.TransformLocalSearchResult(result, new Location(40.3661, 49.8372));

            Assert.True(result.Success);
            Assert.True(points.Count > 1);
            Assert.All(points, p => Assert.Contains("prospekti", p.Main + p.Description));
            // OrderBy is stable, so this equality holds only if the helper already returned the
            // points nearest first.
            Assert.Equal(points.OrderBy(p => p.DistanceFromCenter), points);
        }

        [Fact]
        public async Task RouteRunsThroughTheStopAndMeasuresItsLegs()
        {
            var stops = new List<Point>
            {
                new Point { Latitude = 40.35955, Longitude = 49.82637 },
                new Point { Latitude = 40.38004, Longitude = 49.84913 },
                new Point { Latitude = 40.39580, Longitude = 49.86790 }
            };
            // The first and last of the three stops repeat the route's own start and end. Single
            // requires the answer to hold exactly one route.
            var route = (await api.GetGoogleDirections(40.35955, 49.82637, 40.39580, 49.86790, stops)).Routes.Single();
            var positions = PolylineHelper.Decode(route.OverviewPolyline.Points).ToList();

            // The middle stop must lie on the decoded overview polyline, within 1e-5 degrees.
            Assert.Contains(positions, p => System.Math.Abs(p.Latitude - 40.38004) < 1e-5 && System.Math.Abs(p.Longitude - 49.84913) < 1e-5);
            Assert.InRange(Helper.GetRouteDistance(route), 5.0, 6.0);
        }

        [Fact]
        public void PolylineDecodesTheDocumentedExample()
        {
            // Rounding to five decimals matches the format's precision of 1e-5 degrees, so
            // decoding noise cannot break the comparison.
            var positions = PolylineHelper.Decode("_p~iF~ps|U_ulLnnqC_mqNvxq`@").ToList();

            Assert.Equal(new[] { (38.5, -120.2), (40.7, -120.95), (43.252, -126.453) },
                positions.Select(p => (System.Math.Round(p.Latitude, 5), System.Math.Round(p.Longitude, 5))));
        }

        [Fact]
        public async Task FailedCallAnswersUnsuccessfulInsteadOfNull()
        {
            // The addresses point at port 1 on the local host only while offline is constructed,
            // and are then restored so that other tests in the collection keep the real server.
            var (address, maps) = (Settings.TaxiServerUrl, Settings.MapsServerUrl);
            Settings.TaxiServerUrl = Settings.MapsServerUrl = "http://127.0.0.1:1";
            var offline = new ApiService();
            (Settings.TaxiServerUrl, Settings.MapsServerUrl) = (address, maps);

            // Each failed call must come back as an answer with Success false, or with an empty
            // Routes list for directions, rather than throwing or returning null.
            Assert.False((await offline.Authorize("Basic eA==", TaxiServiceId)).Success);
            Assert.False((await offline.GetHistory("Basic eA==", TaxiServiceId, 1, true)).Success);
            Assert.Empty((await offline.GetGoogleDirections(0, 0, 1, 1, new List<Point>())).Routes);
        }
    }
}
