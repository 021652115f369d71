// Stand-in for Xamarin.Forms.GoogleMaps' Position, written for this project.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// A point on the earth in degrees; latitude is kept within [-90, 90], longitude within
    /// [-180, 180].
    /// </summary>
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Clamp(latitude, -90, 90);
            Longitude = Math.Clamp(longitude, -180, 180);
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }
}
