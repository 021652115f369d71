// Stand-in for Plugin.FirebasePushNotification, written for this project: the device's push token.
using System;

namespace Plugin.FirebasePushNotification
{
    public interface IFirebasePushNotification
    {
        /// <summary>
        /// The token that addresses pushes to this device.
        /// </summary>
        string Token { get; }
    }

    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new DeviceToken();

        // No push service here: the token is made once per run of the app.
        sealed class DeviceToken : IFirebasePushNotification
        {
            public string Token { get; } = Guid.NewGuid().ToString("N");
        }
    }
}
