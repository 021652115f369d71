// Stand-in for Xamarin.Forms.GoogleMaps' BitmapDescriptor and BitmapDescriptorFactory, written for
// this project.
namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// A pin icon.
    /// </summary>
    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor(string bundleName)
        {
            BundleName = bundleName;
        }

        /// <summary>
        /// The name of the image among the app's bundled resources.
        /// </summary>
        public string BundleName { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBundle(string bundleName) => new BitmapDescriptor(bundleName);
    }
}
