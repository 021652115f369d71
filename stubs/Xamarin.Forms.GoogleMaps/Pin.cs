// Stand-in for Xamarin.Forms.GoogleMaps' Pin and PinType, written for this project.
namespace Xamarin.Forms.GoogleMaps
{
    public enum PinType
    {
        Generic,
        Place
    }

    /// <summary>
    /// A marker on the map.
    /// </summary>
    public class Pin
    {
        public PinType Type { get; set; }

        public string Label { get; set; }

        public string Address { get; set; }

        public Position Position { get; set; }

        public BitmapDescriptor Icon { get; set; }

        /// <summary>
        /// Lies flat on the map and turns with it.
        /// </summary>
        public bool Flat { get; set; }

        /// <summary>
        /// Degrees clockwise.
        /// </summary>
        public float Rotation { get; set; }

        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// Whatever the app keeps with the pin.
        /// </summary>
        public object Tag { get; set; }
    }
}
