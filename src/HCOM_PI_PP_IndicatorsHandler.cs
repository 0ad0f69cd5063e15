/*
 * Telemetry-polled component for the drivetrain indicators (transfer mode, differential lock and
 * wheels) that forwards state to a PPIndicatorsHandler. Update polls Transfer and DifferentialLock
 * and passes on only changed values. The IsEngineRunning override mirrors every assignment into
 * the handler so its engine gate stays in step.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_PI_PP_IndicatorsHandler : GenericPanelHandlerPI
    {
        private HDES_PP_Indicators _descriptor;
        private PPIndicatorsHandler _handler;

        private bool _isEngineRunning;
        private float _transferState;
        private float _differentialLock;

        protected override bool IsEngineRunning
        {
            get => _isEngineRunning;
            set
            {
                _isEngineRunning = value;
                _handler.IsEngineRunning = _isEngineRunning;
            }
        }

        /// <summary>
        /// The handler is created before base.InitializeComponent because the IsEngineRunning
        /// setter writes through to it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_PP_Indicators)descriptor;
            _handler = new PPIndicatorsHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void InitDict()
        {
            AddSprite(TelemetryId.DifferentialLock, _descriptor.Differential);
            AddSprite(TelemetryId.DifferentialLock, _descriptor.Block1);
        }

        protected override void Update()
        {
            base.Update();
            // The cached values start at 0, so a first reading of 0 is not passed on; each changed
            // value is cached inside TransferPosition or LockPosition.
            if (_telemetryService.TryGetValue(TelemetryId.Transfer, out float value)
                && _transferState != value)
            {
                TransferPosition(value);
            }

            if (_telemetryService.TryGetValue(TelemetryId.DifferentialLock, out value)
                && _differentialLock != value)
            {
                LockPosition(value);
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descriptor.Block1, GetValue(TelemetryId.DifferentialLock, state));
            // Differential stays lit for a broken transmission even when the lock value is off.
            SetActive(_descriptor.Differential, _handler.IsTransmissionBroken || GetValue(TelemetryId.DifferentialLock, state));

            if (IsEngineRunning)
            {
                // With the engine running, the transfer layout is redrawn lit whatever the state.
                _handler.SetTransfer(true);
            }
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descriptor.Differential, state);
            SetActive(_descriptor.Block1, state);
            _handler.SetTransfer(state);
        }

        private void TransferPosition(float value)
        {
            _transferState = value;
            _handler.TransferPosition((VehicleDynamics.TransferState)_transferState);
        }

        public void LockPosition(float value)
        {
            _differentialLock = value;
            // Only an exact 1 counts as locked; values such as 0.5 or 2 unlock.
            _handler.SetLock(_differentialLock == 1);
        }
    }
}
