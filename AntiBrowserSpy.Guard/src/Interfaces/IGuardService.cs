/*
 * Contract for guard services that start, stop and report whether stopping is allowed.
 */
namespace AntiBrowserSpy.Guard.Interfaces
{
    internal interface IGuardService
    {
        void Start();
        void Stop();
        bool CanStop();
    }
}
