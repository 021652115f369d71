/*
 * Asynchronous contract for turning on device GPS from shared code.
 */
using System.Threading.Tasks;

namespace ZensaBex.Services
{
    public interface IGeoLocationService
    {
        Task TurnOnGPS();
    }
}
