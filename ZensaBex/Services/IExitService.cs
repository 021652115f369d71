/*
 * Contract for closing the application, called from shared code.
 */
namespace ZensaBex.Services
{
    public interface IExitService
    {
        void ExitApp();
    }
}
