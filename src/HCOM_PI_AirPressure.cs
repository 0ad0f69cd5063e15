/*
 * Telemetry-polled variant of the needle air-pressure component. Instead of bus subscriptions, it
 * reads BrakePressure from _telemetryService on every Update and animates the needles through
 * AirPressure and a NeedleHandler built on that service. Engine and ignition changes arrive as
 * plain bool and int overrides, each guarded by Initialized, and read telemetry again to refresh
 * the needles and telltales. The display hooks follow the bus version's rules: a false state
 * during the initial animation leaves the needles alone, and KeyState -1 with a false state zeroes
 * them.
 */
namespace TellaDor.HUD
{
    public class HCOM_PI_AirPressure : GenericPanelHandlerPI
    {
        private HDES_TP_AirPressure _descriptor;
        private AirPressure _airPressure;
        protected NeedleHandler _needleHandler;

        /// <summary>
        /// Last polled pressure; it starts at 0, so a first reading of exactly 0 is not treated as
        /// a change.
        /// </summary>
        private float _brakePressure;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_AirPressure)descriptor;
            _airPressure = new AirPressure(_descriptor, coroutineService);
            _needleHandler = new NeedleHandler(5, _telemetryService, coroutineService);

            base.InitializeComponent(screen, descriptor);
            Initialized = true;
            _airPressure.SetInitialValues(_needleHandler);
        }

        protected override void Update()
        {
            if (!Initialized) return;
            base.Update();
            CheckBrakePressure();
        }

        private void CheckBrakePressure()
        {
            if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.BrakePressure, out float brakePressure))
            {
                // Exact float comparison, so any different reading counts as a change. The cache
                // is updated even when the engine or key gate blocks the needles, so polling does
                // not reapply that reading; the ignition and display paths read telemetry again
                // instead.
                if (brakePressure != _brakePressure)
                {
                    _brakePressure = brakePressure;

                    if (IsEngineRunning && KeyState >= 0)
                        _airPressure.SetAirPressureNeedles(_needleHandler, brakePressure);
                }
            }
        }

        protected override void SetInitialValues()
        {
            _airPressure.SetInitialValues(_needleHandler);
            base.SetInitialValues();
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            if (!Initialized) return;
            base.OnEngineRunning(isEngineRunning);
            if (IsEngineRunning)
            {
                // The current key position from telemetry is passed to OnIgnitionKey so the
                // needles and telltales refresh as if the key had just changed.
                var ignitionKey = (int)_telemetryService.GetValue(TellaDor.Services.Telemetry.TelemetryId.IgnitionKey);
                OnIgnitionKey(ignitionKey);
            }
        }

        protected override void OnIgnitionKey(int keyState)
        {
            if (!Initialized) return;
            base.OnIgnitionKey(keyState);
            if (KeyState > 0)
            {
                SetAirPressureNeedles();
                ForceDisplayIndicators(true);
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            SetTelltales(state);
            // A false state during the initial animation hides only the telltales.
            if (IsInitialAnimation && !state) return;
            SetAirPressureNeedles();
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetTelltales(state);
            if (IsInitialAnimation)
            {
                if (state)
                {
                    SetAirPressureNeedles();
                    return;
                }
            }
            if (KeyState == -1 && !state)
            {
                _airPressure.SetInitialValues(_needleHandler);
            }
        }

        private void SetTelltales(bool state)
        {
            if (_descriptor.MainPressureTelltale.IsNotNull())
                SetActive(_descriptor.MainPressureTelltale, state);

            if (_descriptor.SecondaryPressureTelltale.IsNotNull())
                SetActive(_descriptor.SecondaryPressureTelltale, state);
        }

        private void SetAirPressureNeedles()
        {
            var telemetryValue = _telemetryService.GetValue(TellaDor.Services.Telemetry.TelemetryId.BrakePressure);
            _airPressure.SetAirPressureNeedles(_needleHandler, telemetryValue);
        }
    }
}
