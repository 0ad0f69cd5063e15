/*
 * Lights the wiper telltale from the Wipers bus key, alongside the base ignition and engine
 * subscriptions. The handler is built from the descriptor before base initialization, because that
 * is the point where OnWipers gets subscribed.
 */
namespace TellaDor.HUD
{
    public class HCOM_AbsAsrOthers : GenericPanelHandler
    {
        private AbsAsrOthersHandler _handler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _handler = new AbsAsrOthersHandler((HDES_TP_AbsAsrOthers)descriptor);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Wipers, OnWipers);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Wipers, OnWipers);
        }

        private void OnWipers(DataBusObject obj)
        {
            // With the key off (KeyState -1) the telltale stays dark whatever the bus holds.
            _handler.SetWipers(KeyState != -1 && (bool)obj.Value);
        }

        protected override void DisplayIndicators(bool state)
        {
            // No key check here; a missing Wipers key falls back to the requested state.
            _handler.SetWipers(GetValue(DataBusKey.Wipers, state));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            _handler.SetWipers(state);
        }
    }
}
