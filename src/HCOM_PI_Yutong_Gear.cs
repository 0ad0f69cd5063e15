/*
 * Shows the automatic gear selector through a Yutong_Gear_Handler. Three properties hold the gear,
 * a start-position-key flag and the engine-running flag, and each setter copies its value into the
 * handler. Each event updates one of them and then asks the handler to redraw. Update polls
 * AutomaticGear telemetry and redraws only when the whole-number gear changes. The setters require
 * _gearHandler, which exists only after InitializeComponent.
 */
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_PI_Yutong_Gear : GenericPanelHandlerPI
    {
        HDES_Yutong_Gear _descriptor;

        Yutong_Gear_Handler _gearHandler;

        int _automaticGear;
        /// <summary>
        /// Setting this before InitializeComponent creates _gearHandler throws a
        /// NullReferenceException.
        /// </summary>
        public int AutomaticGear
        {
            get { return _automaticGear; }
            set { _automaticGear = value; _gearHandler.AutomaticGear = value; }
        }

        bool _isStartPositionKey;

        public bool IsStartPositionKey
        {
            get { return _isStartPositionKey; }
            set { _isStartPositionKey = value; _gearHandler.IsStartPositionKey = value; }
        }

        /// <summary>
        /// `new` hides the base property, so only writes made through this type reach the handler.
        /// Base class code that writes base.IsEngineRunning leaves the handler's copy stale.
        /// </summary>
        public new bool IsEngineRunning
        {
            get { return base.IsEngineRunning; }
            set { base.IsEngineRunning = value; _gearHandler.IsEngineRunning = value; }
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Yutong_Gear)descriptor;

            base.InitializeComponent(screen, descriptor);

            _gearHandler = new Yutong_Gear_Handler(_descriptor);

            Initialized = true;
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            // Passes 3 as the second argument. In Yutong_Gear_Handler, gear 3 lights gears[1].
            SetAutomaticGear(this.GetValue<int>(TelemetryId.AutomaticGear, 3));
        }
        void SetAutomaticGear(int value)
        {
            AutomaticGear = value;
            _gearHandler.SetAutomaticGear();
        }

        protected override void OnIgnitionKey(int keyState)
        {
            // Sets KeyState directly. base.OnIgnitionKey is not called.
            KeyState = keyState;

            // Key 0 or 1 with the engine stopped counts as start position, which lets the handler
            // show a gear without the engine running. Key -1 hides every gear sprite. Any other
            // key, such as 2, leaves the state as it is.
            if ((keyState == 0 || keyState == 1) && !IsEngineRunning)
            {
                IsStartPositionKey = true;
                _gearHandler.SetAutomaticGear();
            }
            else if (keyState == -1)
            {
                IsStartPositionKey = false;
                _gearHandler.InitialValues();
            }

        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            // Uses the hiding property, so the handler sees the new engine state before the
            // redraw.
            IsEngineRunning = isEngineRunning;
            _gearHandler.SetAutomaticGear();
        }

        protected override void Update()
        {
            base.Update();
            if (_telemetryService.TryGetValue(TelemetryId.AutomaticGear, out float value))
            {
                // The cast truncates, so a reading of 2.9 becomes gear 2.
                int gear = (int)value;
                if (AutomaticGear != gear)
                {
                    SetAutomaticGear(gear);
                }
            }
        }
    }
}
