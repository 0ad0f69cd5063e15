/*
 * Store of float values keyed by TelemetryId, with plain, try-get and presence lookups and a check
 * for whether any data exists.
 */
namespace TellaDor.Services.Telemetry
{
    public interface ITelemetryService : IService
    {
        void SetValue(TelemetryId id, float value);

        float GetValue(TelemetryId id);

        bool TryGetValue(TelemetryId id, out float value);

        bool ContainsId(TelemetryId id);

        bool ExistsTelemetryInfo();
    }
}
