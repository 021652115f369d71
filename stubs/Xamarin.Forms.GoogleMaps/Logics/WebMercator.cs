// Part of the Xamarin.Forms.GoogleMaps stand-in, written for this project: the map projection the
// camera uses.
using System;

namespace Xamarin.Forms.GoogleMaps.Logics
{
    /// <summary>
    /// Web-Mercator world coordinates: at zoom 0 the world is 256 x 256 dp, x grows eastwards from
    /// longitude -180 and y southwards from the top; each zoom step doubles the size.
    /// </summary>
    public static class WebMercator
    {
        public const double WorldSize = 256;

        public static Point ToWorld(Position position)
        {
            double sin = Math.Sin(position.Latitude * Math.PI / 180);
            double x = (position.Longitude + 180) / 360 * WorldSize;
            double y = (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * WorldSize;
            return new Point(x, y);
        }

        public static Position FromWorld(Point point)
        {
            double longitude = point.X / WorldSize * 360 - 180;
            double latitude = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * point.Y / WorldSize))) * 180 / Math.PI;
            return new Position(latitude, longitude);
        }
    }
}
