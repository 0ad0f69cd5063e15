/*
 * Data-bus counterpart of the telemetry battery panel. Ignition and engine events light or blank
 * the bars through a Yutong_BarBattTemp_Handler. Update rereads BatteryLevel and EngineTemperature
 * from the bus every frame while the key is not negative, and redraws with no change check.
 */
namespace TellaDor.HUD
{
    public class HCOM_Yutong_BarBattTemp : GenericPanelHandler
    {
        HDES_Yutong_BarBattTemp _descriptor;
        Yutong_BarBattTemp_Handler _handler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Yutong_BarBattTemp)descriptor;

            base.InitializeComponent(screen, descriptor);

            _handler = new Yutong_BarBattTemp_Handler(_descriptor);

            Initialized = true;
        }

        protected override void SetInitialValues()
        {
            _handler.SetInitialValues();

            base.SetInitialValues();
        }

        protected override void OnEngineRunning(DataBusObject obj)
        {
            base.OnEngineRunning(obj);

            if (IsEngineRunning)
            {
                // Replays the current ignition key, read with 0 as the second argument, so the
                // bars light as soon as the engine starts.
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, this.GetValue(DataBusKey.IgnitionKey, 0)));
            }
        }

        protected override void OnIgnitionKey(DataBusObject obj)
        {
            base.OnIgnitionKey(obj);

            if (KeyState >= 0)
            {
                _handler.SetBarLevel();
            }
            else
            {
                _handler.ShutOffIndicators();
            }
        }

        void Update()
        {
            if (KeyState >= 0)
            {
                SetBattTemp();
                SetBattLevel();
            }
        }
        void SetBattLevel()
        {
            // Abs makes a negative reading positive before the handler computes its square index;
            // for example, -0.5 becomes 0.5.
            _handler.SetBattLevel(System.Math.Abs(databus.Read<float>(DataBusKey.BatteryLevel)));
        }

        void SetBattTemp()
        {
            // The cast truncates before Abs: 45.7 becomes 45, and -12.3 becomes -12 and then 12.
            _handler.SetBattTemp(System.Math.Abs((int)databus.Read<float>(DataBusKey.EngineTemperature)));
        }
    }
}
