/*
 * Checks or requests notification permission, returning Xamarin.Essentials PermissionStatus
 * values.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace ZensaBex.Services
{
	public interface INotificationPermissionService
	{
		Task<PermissionStatus> CheckStatusAsync();

		Task<PermissionStatus> RequestAsync();
	}
}
