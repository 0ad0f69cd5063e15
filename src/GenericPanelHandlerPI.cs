/*
 * Polls telemetry each frame and turns changes in motor status and ignition key into the base
 * panel's ApplyEngineRunning and ApplyIgnitionKey calls. The two cached fields hold the last
 * values passed on, so only changes are forwarded.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>A panel of the observer that shows the remote vehicle by polling its telemetry.</summary>
    public abstract class GenericPanelHandlerPI : GenericPanelBase<TelemetryId>
    {
        [Inject] protected ITelemetryService _telemetryService;

        private bool _motorRunning;
        private int _ignitionKey = -1;

        protected override void ShowCurrentState()
        {
            // The assignment runs first, so the cache is refreshed even when the call is skipped.
            // A stopped motor is reported only while the panel still has the engine as running.
            if ((_motorRunning = MotorRunning()) || IsEngineRunning)
                OnEngineRunning(_motorRunning);
            OnIgnitionKey(_ignitionKey = GetValue(TelemetryId.IgnitionKey, -1));
        }

        protected virtual void Update()
        {
            if (MotorRunning() != _motorRunning)
                OnEngineRunning(_motorRunning = !_motorRunning);

            int ignitionKey = GetValue(TelemetryId.IgnitionKey, -1);
            if (ignitionKey != _ignitionKey)
                OnIgnitionKey(_ignitionKey = ignitionKey);
        }

        private bool MotorRunning()
        {
            // Only a status of exactly 1 counts as running.
            return _telemetryService.GetValue(TelemetryId.MotorStatus) == 1f;
        }

        protected virtual void OnIgnitionKey(int keyState)
        {
            ApplyIgnitionKey(keyState);
        }

        protected virtual void OnEngineRunning(bool isEngineRunning)
        {
            ApplyEngineRunning(isEngineRunning);
        }

        protected override T GetValue<T>(TelemetryId id, T defaultValue)
        {
            // A missing telemetry value gives the caller's default, for example -1 for the
            // ignition key, which the base panel treats as key off.
            return _telemetryService.TryGetValue(id, out float value) ? ValueConverter.To<T>(value) : defaultValue;
        }
    }
}
