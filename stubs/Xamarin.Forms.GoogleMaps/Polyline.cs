// Stand-in for Xamarin.Forms.GoogleMaps' Polyline, written for this project.
using System.Collections.Generic;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// A line on the map through Positions in order.
    /// </summary>
    public sealed class Polyline
    {
        public IList<Position> Positions { get; } = new List<Position>();

        public Color StrokeColor { get; set; }

        public float StrokeWidth { get; set; }
    }
}
