// Stand-in for Xamarin.Forms.GoogleMaps' CameraPosition, CameraUpdate and CameraUpdateFactory,
// written for this project.
using System;
using Xamarin.Forms.GoogleMaps.Logics;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// Where the camera looks (Target), how close (Zoom, 0 = the whole world in 256 dp) and its
    /// rotation (Bearing, degrees).
    /// </summary>
    public sealed class CameraPosition
    {
        public CameraPosition(Position target, double zoom, double bearing = 0)
        {
            Target = target;
            Zoom = zoom;
            Bearing = bearing;
        }

        public Position Target { get; }

        public double Zoom { get; }

        public double Bearing { get; }
    }

    /// <summary>
    /// A camera move, turned into the camera position it ends at on a given map.
    /// </summary>
    public sealed class CameraUpdate
    {
        readonly Func<Map, CameraPosition> resolve;

        internal CameraUpdate(Func<Map, CameraPosition> resolve)
        {
            this.resolve = resolve;
        }

        internal CameraPosition ResolveOn(Map map) => resolve(map);
    }

    public static class CameraUpdateFactory
    {
        const double MaxZoom = 21;

        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(map => cameraPosition);

        /// <summary>
        /// Moves the target and keeps zoom and bearing.
        /// </summary>
        public static CameraUpdate NewPosition(Position position) =>
            new CameraUpdate(map => new CameraPosition(position, map.CameraPosition.Zoom, map.CameraPosition.Bearing));

        public static CameraUpdate NewPositionZoom(Position position, double zoom) =>
            new CameraUpdate(map => new CameraPosition(position, zoom, map.CameraPosition.Bearing));

        /// <summary>
        /// Centres the bounds with the largest zoom that shows all of them inside the map, keeping
        /// padding dp free on every side; bearing goes back to north.
        /// </summary>
        public static CameraUpdate NewBounds(Bounds bounds, int padding) => new CameraUpdate(map =>
        {
            var size = map.ScreenSize;
            var southWest = WebMercator.ToWorld(bounds.SouthWest);
            var northEast = WebMercator.ToWorld(bounds.NorthEast);
            double width = northEast.X - southWest.X;
            double height = southWest.Y - northEast.Y;
            double scale = Math.Min((size.Width - 2 * padding) / width, (size.Height - 2 * padding) / height);
            double zoom = Math.Clamp(Math.Log2(scale), 0, MaxZoom);
            var centre = WebMercator.FromWorld(new Point((southWest.X + northEast.X) / 2, (southWest.Y + northEast.Y) / 2));
            return new CameraPosition(centre, zoom);
        });
    }
}
