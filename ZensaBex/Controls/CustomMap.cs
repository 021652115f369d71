using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.GoogleMaps;
using Point = ZensaBex.Models.CalveViaModels.Point;
using ScreenPoint = Xamarin.Forms.Point;

namespace ZensaBex.Controls
{
    /// <summary>
    /// The app's map. GetScreenPoints places route points on the map's area above its bottom
    /// padding, so MainPage can keep its start and end pin images on them while the camera moves.
    /// </summary>
    public class CustomMap : Map
    {
        /// <summary>
        /// Where the first point of the last GetScreenPoints call lies, in SizePosition's units.
        /// </summary>
        public ScreenPoint StartPosition { get; private set; }

        /// <summary>
        /// Where the last point of the last GetScreenPoints call lies.
        /// </summary>
        public ScreenPoint EndPosition { get; private set; }

        /// <summary>
        /// The size of the area the positions are measured in: the map's width and its height
        /// above the bottom padding.
        /// </summary>
        public ScreenPoint SizePosition { get; private set; }

        /// <summary>
        /// Projects the points as the map shows them (Web Mercator, 256 units per world tile at
        /// zoom 0) around the camera's target, which sits at the middle of the unpadded area.
        /// </summary>
        public List<ScreenPoint> GetScreenPoints(List<Point> points)
        {
            SizePosition = new ScreenPoint(Width, Height - Padding.Bottom);
            double worldSize = 256 * Math.Pow(2, CameraPosition.Zoom);
            ScreenPoint center = Project(CameraPosition.Target);
            var screenPoints = points.Select(point =>
            {
                ScreenPoint world = Project(new Position(point.Latitude, point.Longitude));
                return new ScreenPoint(SizePosition.X / 2 + (world.X - center.X) * worldSize, SizePosition.Y / 2 + (world.Y - center.Y) * worldSize);
            }).ToList();
            // With no points (the order was just reset) the last positions stay.
            if (screenPoints.Count > 0)
            {
                StartPosition = screenPoints[0];
                EndPosition = screenPoints[screenPoints.Count - 1];
            }
            return screenPoints;
        }

        /// <summary>
        /// The position on a world of size 1 (x east from 180°W, y south from the top).
        /// </summary>
        static ScreenPoint Project(Position position)
        {
            double sinLatitude = Math.Sin(position.Latitude * Math.PI / 180);
            return new ScreenPoint((position.Longitude + 180) / 360, 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI));
        }
    }
}
