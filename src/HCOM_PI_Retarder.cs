/*
 * Shows the retarder level and retarder torque indicators from polled telemetry. Update compares
 * each reading with the last one seen and passes it to RetarderHandler only when it changes.
 * Depending on engine and key state, the handler lights the level images and text or turns them
 * off.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_Retarder : GenericPanelHandlerPI
    {
        private HDES_TP_Retarder _descriptor;
        private RetarderHandler _handler;
        private float _retarder;
        private float _retarderTorque;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Retarder)descriptor;
            _handler = new RetarderHandler(_descriptor);

            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        /// <summary>
        /// Reads _descriptor, which InitializeComponent assigns before it calls the base
        /// initialization.
        /// </summary>
        protected override void InitDict()
        {
            if (_descriptor.RetarderTorque.IsNotNull())
            {
                AddSprite(TelemetryId.RetarderTorque, _descriptor.RetarderTorque);
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            OnRetarder(GetValue(TelemetryId.Retarder, 0.0f));
            OnRetarderTorque(GetValue(TelemetryId.RetarderTorque, 0.0f));
        }

        /// <summary>
        /// With state true the retarder shows level 5 and the torque image; with false both are
        /// cleared.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            OnRetarder(state ? 5.0f : 0.0f);
            OnRetarderTorque(state ? 1.0f : 0.0f);
        }

        protected override void Update()
        {
            if (!Initialized) return;

            base.Update();
            CheckValues();
        }

        private void CheckValues()
        {
            if (_telemetryService.TryGetValue(TelemetryId.Retarder, out float retarder)
                && retarder != _retarder)
            {
                _retarder = retarder;
                OnRetarder(retarder);
            }

            if (_telemetryService.TryGetValue(TelemetryId.RetarderTorque, out float retarderTorque)
                && retarderTorque != _retarderTorque)
            {
                _retarderTorque = retarderTorque;
                OnRetarderTorque(retarderTorque);
            }
        }

        private void OnRetarder(float value)
        {
            // && binds tighter than ||, so this is true when the engine runs or KeyState is 0.
            // Otherwise, for example with KeyState 1 and the engine off, the display is shut down.
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                // The cast truncates, so a reading of 2.7 shows level 2.
                _handler.SetRetarder((int)value);
                return;
            }
            _handler.ShutDownRetarder();
        }

        private void OnRetarderTorque(float value)
        {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                _handler.SetRetarderTorque((int)value > 0);
                return;
            }
            _handler.SetRetarderTorque(false);
        }
    }
}
