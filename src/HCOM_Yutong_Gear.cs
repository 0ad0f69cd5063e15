/*
 * Data-bus variant of the gear indicator. It subscribes to AutomaticGear changes in SubscribeToBus
 * and removes the same handler in UnsubscribeToBus. Setters copy the gear and the start-key flag
 * into a Yutong_Gear_Handler. Ignition, engine and gear events each redraw through it. Here
 * IsEngineRunning has no mirroring property, so OnEngineRunning copies it into the handler by
 * hand.
 */
namespace TellaDor.HUD
{
    public class HCOM_Yutong_Gear : GenericPanelHandler
    {
        HDES_Yutong_Gear _descriptor;
        Yutong_Gear_Handler _gearHandler;

        bool _isStartPositionKey;
        public bool IsStartPositionKey
        {
            get { return _isStartPositionKey; }
            set { _isStartPositionKey = value; _gearHandler.IsStartPositionKey = value; }
        }

        int _automaticGear;
        public int AutomaticGear
        {
            get { return _automaticGear; }
            set { _automaticGear = value; _gearHandler.AutomaticGear = value; }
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
            // Only stores the gear; no redraw happens here, so the sprites keep their state until
            // the next event.
            AutomaticGear = GetValue<int>(DataBusKey.AutomaticGear, 3);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // Unsubscribing with the same method group SetGear yields an equal delegate, which
            // lets UnsubscribeToBus remove exactly this subscription.
            databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            int key = (int)dataBusObject.Value;

            // Key 0 or 1 with the engine stopped shows the gear as start position. Key -1 hides
            // every gear sprite. Other keys change nothing.
            if ((key == 0 || key == 1) && !IsEngineRunning)
            {
                IsStartPositionKey = true;
                _gearHandler.SetAutomaticGear();
            }
            else if (key == -1)
            {
                IsStartPositionKey = false;
                _gearHandler.InitialValues();
            }
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;
            // Required because the inherited IsEngineRunning does not forward to the handler.
            // Without this copy, SetAutomaticGear would test a stale flag.
            _gearHandler.IsEngineRunning = IsEngineRunning;
            _gearHandler.SetAutomaticGear();
        }

        void SetGear(DataBusObject data)
        {
            // A message with another Id keeps the current gear but still triggers a redraw.
            AutomaticGear = data.Id.Equals(DataBusKey.AutomaticGear) ? (int)data.Value : AutomaticGear;
            _gearHandler.SetAutomaticGear();
        }
    }
}
