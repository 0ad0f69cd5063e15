/*
 * Bus-driven panel component that shows brake air pressure on needle gauges and two pressure
 * telltales. It builds an AirPressure helper and a NeedleHandler at initialization, listens for
 * BrakePressure changes, and moves the needles only while the engine runs with KeyState at 0 or
 * above. Engine and ignition events replay the current pressure. The display hooks toggle the
 * telltales and either refresh the needles or, with the key at -1, return them to 0.
 */
namespace TellaDor.HUD
{
    public class HCOM_AirPressure : GenericPanelHandler
    {
        private HDES_TP_AirPressure _descriptor;
        private AirPressure _airPressure;
        protected NeedleHandler _needleHandler;

        /// <summary>
        /// The helpers are created before base.InitializeComponent because every override below
        /// dereferences them; the needles are zeroed only after Initialized is set.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_AirPressure)descriptor;
            _airPressure = new AirPressure(_descriptor, coroutineService);
            _needleHandler = new NeedleHandler(5, databus, coroutineService);

            base.InitializeComponent(screen, descriptor);
            Initialized = true;
            _airPressure.SetInitialValues(_needleHandler);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.BrakePressure, OnBrakePressure);
        }

        private void OnBrakePressure(DataBusObject obj)
        {
            // Changes that arrive with the engine off or the key below 0 are dropped; the needles
            // catch up later through OnIgnitionKey or DisplayIndicators, which read the value
            // again.
            if (IsEngineRunning && KeyState >= 0)
                _airPressure.SetAirPressureNeedles(_needleHandler, _needleHandler.NeedleValueFor(DataBusKey.BrakePressure));
        }

        protected override void SetInitialValues()
        {
            _airPressure.SetInitialValues(_needleHandler);
            base.SetInitialValues();
        }

        protected override void OnEngineRunning(DataBusObject obj)
        {
            base.OnEngineRunning(obj);
            // When the engine starts, this builds an IgnitionKey event from the current bus value
            // (0 if absent) so the refresh in OnIgnitionKey runs.
            if (IsEngineRunning)
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, this.GetValue<int>(DataBusKey.IgnitionKey, 0)));
        }

        protected override void OnIgnitionKey(DataBusObject obj)
        {
            base.OnIgnitionKey(obj);
            if (KeyState > 0)
            {
                _airPressure.SetAirPressureNeedles(_needleHandler, NeedleValueFor(DataBusKey.BrakePressure));
                ForceDisplayIndicators(true);
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            SetTelltales(state);
            // During the initial animation a false state only hides the telltales and leaves the
            // needles where the animation put them.
            if (IsInitialAnimation && !state) return;
            _airPressure.SetAirPressureNeedles(_needleHandler, NeedleValueFor(DataBusKey.BrakePressure));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetTelltales(state);
            if (IsInitialAnimation)
            {
                if (state)
                {
                    _airPressure.SetAirPressureNeedles(_needleHandler, NeedleValueFor(DataBusKey.BrakePressure));
                    return;
                }
            }
            // Needles reset to 0 only with the key at -1 and a false state; e.g. during the
            // initial animation with state false and KeyState -1, control falls through to this
            // reset.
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
    }
}
