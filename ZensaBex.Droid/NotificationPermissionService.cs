/*
 * Lets Xamarin.Essentials check and request Android's post-notifications permission through the
 * app's notification permission interface.
 */
using System.Collections.Generic;
using Xamarin.Essentials;

namespace ZensaBex.Droid
{
    public class NotificationPermissionService : Xamarin.Essentials.Permissions.BasePlatformPermission, ZensaBex.Services.INotificationPermissionService
    {
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions
        {
            get
            {
                var results = new List<(string, bool)>();

                // True marks it as a runtime permission that the user must grant, not one granted
                // at install.
                results.Add((global::Android.Manifest.Permission.PostNotifications, true));

                return results.ToArray();
            }
        }
    }
}
