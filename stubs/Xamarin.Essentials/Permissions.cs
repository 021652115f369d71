// Stand-in for Xamarin.Essentials' Permissions and Platform (Android), written for this project:
// the phone answers a permission request as the device does (declared in the manifest: granted).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AndroidPermission = Android.Content.PM.Permission;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public class PermissionException : System.UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }

    public static class Platform
    {
        private static readonly Dictionary<int, TaskCompletionSource<AndroidPermission[]>> Requests = new Dictionary<int, TaskCompletionSource<AndroidPermission[]>>();
        private static int nextRequestCode = 1000;

        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
            Requests.Clear();
        }

        /// <summary>The app's activity hands the permission answers on here, as on Android.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, AndroidPermission[] grantResults)
        {
            if (Requests.Remove(requestCode, out var request))
            {
                request.TrySetResult(grantResults);
            }
        }

        internal static Task<AndroidPermission[]> RequestPermissions(string[] permissions)
        {
            var request = new TaskCompletionSource<AndroidPermission[]>();
            int code = nextRequestCode++;
            Requests[code] = request;
            CurrentActivity.RequestPermissions(permissions, code);
            return request.Task;
        }
    }

    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().CheckStatusAsync();
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();

            public abstract Task<PermissionStatus> RequestAsync();
        }

        public class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => new (string, bool)[0];

            /// <summary>
            /// On Android, Xamarin.Essentials also throws PermissionException when a required
            /// permission is not declared in the manifest; this stub only asks the activity about
            /// the runtime permissions.
            /// </summary>
            public override Task<PermissionStatus> CheckStatusAsync()
            {
                var activity = Platform.CurrentActivity;
                bool granted = RequiredPermissions.Where(p => p.isRuntime).All(p => activity.CheckSelfPermission(p.androidPermission) == AndroidPermission.Granted);
                return Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Denied);
            }

            public override async Task<PermissionStatus> RequestAsync()
            {
                if (await CheckStatusAsync() == PermissionStatus.Granted)
                {
                    return PermissionStatus.Granted;
                }
                var results = await Platform.RequestPermissions(RequiredPermissions.Where(p => p.isRuntime).Select(p => p.androidPermission).ToArray());
                return results.All(r => r == AndroidPermission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied;
            }
        }

        public class LocationWhenInUse : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[]
            {
                (Android.Manifest.Permission.AccessCoarseLocation, true),
                (Android.Manifest.Permission.AccessFineLocation, true)
            };
        }
    }
}
