/*
 * Asynchronous contract for triggering an app update from shared code.
 */
using System.Threading.Tasks;

namespace ZensaBex.Services
{
    public interface IUpdateService
    {
        Task UpdateApp();
    }
}
