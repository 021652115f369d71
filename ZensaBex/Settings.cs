/*
 * Holds app-wide configuration as static members shared by every caller: backend and map
 * addresses, API keys, a paging limit, a rounding step, an OTP lifetime and a preset list of
 * cities with landmark points. Fields without initializers, such as ServerUrl, VisicomApiKey,
 * FirebaseUrl and SettingsResult, stay null until something assigns them. PointsEventArgs carries
 * a list of points alongside an event.
 */
using System;
using System.Collections.Generic;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using Xamarin.CommunityToolkit.Helpers;

namespace ZensaBex
{
    public static class Settings
    {
        public static string VisicomApiKey;

        public static SettingsResponse SettingsResult { get; set; }        

        public static string ServerUrl;

        /// <summary>
        /// Base address of the taxi backend (ICalveViaApi); this machine's stand-in server by default.
        /// </summary>
        public static string TaxiServerUrl = "http://localhost:5080";

        /// <summary>
        /// Base address of the map web services (IGoogleApi).
        /// </summary>
        public static string MapsServerUrl = "http://localhost:5080/maps/api";

        public const string BaseLiqPayUrl = "https://www.liqpay.ua/api/";

        public const string GoogleMapsApiKeyAndroid = "YOUR_GOOGLE_MAPS_API_KEY_ANDROID";
        public const string GoogleMapsApiKeyiOS = "YOUR_GOOGLE_MAPS_API_KEY_IOS";
        public const string GoogleMapsApiKeyWeb = "YOUR_GOOGLE_MAPS_API_KEY_WEB";

        public static string FirebaseUrl;

        public const int FirebaseServerId = 4;      

        public const int Limit = 50;

        public const double RoundingValue = 0.01;

        /// <summary>
        /// The list is built once, when Settings is first used, so the landmark names are read from
        /// LocalizationResourceManager.Current in whatever culture is active then and do not follow
        /// a later language switch.
        /// </summary>
        public static List<City> Cities = new List<City>()
        {
            new City()
            {
                TaxiServiceId = 256,
                Name="Bakı",
                Center =new Point() { Latitude=40.372643,Longitude=49.853434},
                RailwayStation= new Point() {ObjectName = LocalizationResourceManager.Current["RailwayStation"],Latitude= 40.380038, Longitude=49.84913},
                Airport= new Point() {ObjectName = LocalizationResourceManager.Current["Airport"],Latitude= 40.463826, Longitude=50.052454},
                BusStation= new Point {ObjectName = LocalizationResourceManager.Current["BusStation"],Latitude=40.41756, Longitude= 49.798835}
            }
        };

        public static int OtpValidity = 300;
    }

    public class PointsEventArgs : EventArgs
    {
        /// <summary>
        /// Has no initializer, so handlers see null unless the sender sets it.
        /// </summary>
        public List<Point> Points { get; set; }
    }
}
