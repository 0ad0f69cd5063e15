/*
 * Data-bus kWh panel. Energy per hour and per km arrive by subscription and are passed to the
 * handler as they are. The kW slider is polled each Update from EnginePower, or set to -110 while
 * the key is negative, with no change check.
 */
namespace TellaDor.HUD
{
    public class HCOM_Yutong_kWh : GenericPanelHandler
    {
        HDES_Yutong_kWh _descriptor;
        Yutong_kWh_Handler _handler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Yutong_kWh)descriptor;

            base.InitializeComponent(screen, descriptor);

            _handler = new Yutong_kWh_Handler(_descriptor);

            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.EnergyPerHour, SetkWh_hValue);
            databus.SubscribeOnChangeValue(DataBusKey.EnergyPerKm, SetkWh_kmValue);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.EnergyPerHour, SetkWh_hValue);
            databus.UnsubscribeOnChangeValue(DataBusKey.EnergyPerKm, SetkWh_kmValue);
        }
        void Update()
        {
            if (KeyState >= 0)
                SetkWValue(databus.Read<float>(DataBusKey.EnginePower));
            else
                SetkWValue(-110f);
        }
        void SetkWValue(float value)
        {
            _handler.SetkWValue(value);
        }
        void SetkWh_hValue(DataBusObject obj)
        {
            // The (float) cast unboxes, so Value must hold a boxed float. A boxed double or int
            // throws InvalidCastException.
            _handler.SetkWh_hValue((float)obj.Value);
        }
        void SetkWh_kmValue(DataBusObject obj)
        {
            _handler.SetkWh_kmValue((float)obj.Value);
        }
    }
}
