using System.Collections.Generic;
using Xamarin.Forms.GoogleMaps;

namespace ZensaBex.Helpers
{
    public static class PolylineHelper
    {
        /// <summary>
        /// Decodes a Google encoded polyline (overview_polyline.points) into its positions:
        /// each value is a zigzag-encoded delta in 1e-5 degrees, written in 5-bit chunks plus 63.
        /// </summary>
        public static IEnumerable<Position> Decode(string encodedPolyline)
        {
            int index = 0, latitude = 0, longitude = 0;
            while (index < encodedPolyline.Length)
            {
                latitude += NextValue(encodedPolyline, ref index);
                longitude += NextValue(encodedPolyline, ref index);
                yield return new Position(latitude / 1e5, longitude / 1e5);
            }
        }

        static int NextValue(string encodedPolyline, ref int index)
        {
            int result = 0, shift = 0, chunk;
            do
            {
                chunk = encodedPolyline[index++] - 63;
                result |= (chunk & 0x1f) << shift;
                shift += 5;
            }
            while (chunk >= 0x20);
            return (result & 1) != 0 ? ~(result >> 1) : result >> 1;
        }
    }
}
