/*
 * Collects manual city setup values (a numeric service id, a name and coordinate strings) and
 * turns them into a City that is passed to the phone entry page. The centre point is required,
 * while the railway station, airport and bus station points are added only when their text is
 * non-empty. Any parsing failure lands in a single catch that shows a toast asking the user to
 * check the points.
 */
using Acr.UserDialogs;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.ViewModels
{
    public class EnterIPPageViewModel : BaseViewModel
    {
        private string _id;
        public string Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        private string _cityName;
        public string CityName
        {
            get { return _cityName; }
            set { SetProperty(ref _cityName, value); }
        }

        private string _centerPoint;
        public string CenterPoint
        {
            get { return _centerPoint; }
            set { SetProperty(ref _centerPoint, value); }
        }

        private string _railwayPoint;
        public string RailwayPoint
        {
            get { return _railwayPoint; }
            set { SetProperty(ref _railwayPoint, value); }
        }

        private string _airportPoint;
        public string AirportPoint
        {
            get { return _airportPoint; }
            set { SetProperty(ref _airportPoint, value); }
        }

        private string _busStationPoint;
        public string BusStationPoint
        {
            get { return _busStationPoint; }
            set { SetProperty(ref _busStationPoint, value); }
        }

        public Command GoForwardCommand { get; }

        public EnterIPPageViewModel()
        {
            GoForwardCommand = new Command<bool>(async (bool isActive) =>
            {
                try
                {
                    if (isActive)
                    {
                        // Each point is typed as "latitude,longitude": the text is split on commas
                        // and only the first two parts are read, so "52.1,21.0" gives latitude
                        // 52.1 and longitude 21.0, and any extra parts are ignored.
                        var strArr = CenterPoint.Split(',');
                        // int.Parse and double.Parse follow the current culture's number format; a
                        // null CenterPoint or Id, a missing comma or non-numeric text throws and
                        // is handled by the catch below.
                        var city = new City()
                        {
                            Name = CityName,
                            TaxiServiceId = int.Parse(Id),
                            Center = new Point
                            {
                                Latitude = double.Parse(strArr[0]),
                                Longitude = double.Parse(strArr[1])
                            }
                        };

                        // The null-conditional length check means null or empty text skips the
                        // point, leaving that City property unset.
                        if (RailwayPoint?.Length > 0)
                        {
                            strArr = RailwayPoint.Split(',');
                            // ObjectName gets a localized label, so the point carries a display
                            // name alongside its coordinates.
                            city.RailwayStation = new Point
                            {
                                ObjectName = LocalizationResourceManager.Current["RailwayStation"],
                                Latitude = double.Parse(strArr[0]),
                                Longitude = double.Parse(strArr[1])
                            };
                        }
                        if (AirportPoint?.Length > 0)
                        {
                            strArr = AirportPoint.Split(',');
                            city.Airport = new Point
                            {
                                ObjectName = LocalizationResourceManager.Current["Airport"],
                                Latitude = double.Parse(strArr[0]),
                                Longitude = double.Parse(strArr[1])
                            };
                        }
                        if (BusStationPoint?.Length > 0)
                        {
                            strArr = BusStationPoint.Split(',');
                            city.BusStation = new Point
                            {
                                ObjectName = LocalizationResourceManager.Current["BusStation"],
                                Latitude = double.Parse(strArr[0]),
                                Longitude = double.Parse(strArr[1])
                            };
                        }

                        await Application.Current.MainPage.Navigation.PushAsync(new PhonePage(city));
                    }
                }
                catch
                {
                    // Any exception in the try block, including one raised by the navigation call,
                    // ends here with this same toast.
                    UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CheckPoints"]);
                }
            });
        }
    }
}
