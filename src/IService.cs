/*
 * Readiness contract: a ready flag, plus an event that carries the service that became ready.
 */
namespace TellaDor.Services
{
    public delegate void ServiceReady(IService service);

    public interface IService
    {
        bool IsServiceReady { get; }

        event ServiceReady OnServiceReady;
    }
}
