// Stand-in for Xamarin.Forms.GoogleMaps' Bounds and MapRegion, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// A latitude/longitude rectangle given by its south-west and north-east corners.
    /// </summary>
    public class Bounds
    {
        public Bounds(Position southWest, Position northEast)
        {
            SouthWest = southWest;
            NorthEast = northEast;
        }

        public Position SouthWest { get; }

        public Position NorthEast { get; }

        public Position NorthWest => new Position(NorthEast.Latitude, SouthWest.Longitude);

        /// <summary>
        /// The smallest bounds holding every position; throws on an empty list.
        /// </summary>
        public static Bounds FromPositions(IEnumerable<Position> positions)
        {
            var list = positions.ToList();
            if (list.Count == 0)
                throw new ArgumentException("No positions given", nameof(positions));

            return new Bounds(
                new Position(list.Min(p => p.Latitude), list.Min(p => p.Longitude)),
                new Position(list.Max(p => p.Latitude), list.Max(p => p.Longitude)));
        }
    }

    /// <summary>
    /// The part of the earth the map shows: NearLeft is its bottom-left corner, FarRight its
    /// top-right one.
    /// </summary>
    public sealed class MapRegion
    {
        public MapRegion(Position nearLeft, Position farRight)
        {
            NearLeft = nearLeft;
            FarRight = farRight;
        }

        public Position NearLeft { get; }

        public Position FarRight { get; }
    }
}
