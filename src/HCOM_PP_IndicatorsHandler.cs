/*
 * Bus-driven component for the drivetrain indicators that forwards Transfer and DifferentialLock
 * changes to a PPIndicatorsHandler, which draws the wheel, transfer and lock sprites.
 * ShowComponent seeds the handler with the current bus values before the base shows the panel. The
 * IsEngineRunning override keeps the handler's engine flag in step. Subscriptions added in
 * SubscribeToBus are removed in UnsubscribeToBus with the same delegates.
 */
namespace TellaDor.HUD
{
    public class HCOM_PP_IndicatorsHandler : GenericPanelHandler
    {
        private HDES_PP_Indicators _descriptor;
        private PPIndicatorsHandler _handler;

        private bool _isEngineRunning;
        private bool _differentialLock;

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
        /// The handler must exist before base.InitializeComponent, since the IsEngineRunning setter
        /// writes through to it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_PP_Indicators)descriptor;
            _handler = new PPIndicatorsHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        public override void ShowComponent(object screenData)
        {
            // Seeding falls back to TwoH and false when the bus has no value, so the handler holds
            // a known state before anything is displayed.
            TransferPosition(new DataBusObject(DataBusKey.Transfer, GetValue(DataBusKey.Transfer, VehicleDynamics.TransferState.TwoH)));
            LockPosition(new DataBusObject(DataBusKey.DifferentialLock, GetValue(DataBusKey.DifferentialLock, false)));
            base.ShowComponent(screenData);
        }

        protected override void InitDict()
        {
            AddSprite(DataBusKey.DifferentialLock, _descriptor.Differential);
            AddSprite(DataBusKey.DifferentialLock, _descriptor.Block1);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.Transfer, TransferPosition);
            databus.SubscribeOnChangeValue(DataBusKey.DifferentialLock, LockPosition);
        }

        public void LockPosition(DataBusObject dataBusObject)
        {
            // The boxed payload is unboxed straight to bool, so a DifferentialLock value of any
            // other type throws InvalidCastException.
            _differentialLock = (bool)dataBusObject.Value;
            _handler.SetLock(_differentialLock);
        }

        private void TransferPosition(DataBusObject obj)
        {
            // Unboxing to the enum accepts a boxed TransferState or a value of its underlying
            // integral type; other payload types throw.
            _handler.TransferPosition((VehicleDynamics.TransferState)obj.Value);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.Transfer, TransferPosition);
            databus.UnsubscribeOnChangeValue(DataBusKey.DifferentialLock, LockPosition);
        }

        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descriptor.Block1, GetValue(DataBusKey.DifferentialLock, state));
            SetActive(_descriptor.Differential, _handler.IsTransmissionBroken || GetValue(DataBusKey.DifferentialLock, state));

            // With the engine running, the transfer layout is redrawn lit whatever the state;
            // SetTransfer also reapplies the lock sprites.
            if (IsEngineRunning)
            {
                _handler.SetTransfer(true);
            }

        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descriptor.Differential, state);
            SetActive(_descriptor.Block1, state);
            _handler.SetTransfer(state);
        }
    }
}
