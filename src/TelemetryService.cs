/*
 * Keeps the latest float for each TelemetryId; SetValue overwrites an id's earlier value. The
 * service reports ready from creation and raises OnServiceReady nowhere here.
 */
using System.Collections.Generic;

namespace TellaDor.Services.Telemetry
{
    /// <summary>The observer's copy of the remote vehicle's values, as the telemetry receiver sets them.</summary>
    public class TelemetryService : ITelemetryService
    {
        private readonly Dictionary<TelemetryId, float> _values = new Dictionary<TelemetryId, float>();

        public bool IsServiceReady => true;

        public event ServiceReady OnServiceReady;

        public void SetValue(TelemetryId id, float value)
        {
            _values[id] = value;
        }

        public float GetValue(TelemetryId id)
        {
            // An id that was never set reads as 0, the same as a real zero; TryGetValue or
            // ContainsId tells the two apart.
            return _values.TryGetValue(id, out float value) ? value : 0f;
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            return _values.TryGetValue(id, out value);
        }

        public bool ContainsId(TelemetryId id)
        {
            return _values.ContainsKey(id);
        }

        public bool ExistsTelemetryInfo()
        {
            // True once any id has been set, since nothing here removes entries.
            return _values.Count > 0;
        }
    }
}
