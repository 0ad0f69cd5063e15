/*
 * Sets the oil temperature and oil pressure sliders and the oil and battery level images of a
 * panel from data bus values. Initialization is deferred until the vehicle service is ready and
 * provides static info. The helper only gates the creation of the slider handler. Bus
 * subscriptions send level changes straight to the handler, while slider updates first check
 * engine and key state. Engine changes reset the sliders to zero or refresh them.
 */
using VehicleDatabase;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PressionHeatBattery_Sliders : GenericPanelHandler
    {
        private HDES_TP_PressionHeatBattery_Sliders _descriptor;
        private PressionHeatBatteryHandler_Sliders _pressionHeatBatteryHandlerSliders;
        private UserVehicleHelper _userVehicleHelper;

        /// <summary>
        /// When the service is not ready, the screen is kept so that the ready callback can call
        /// this method again.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_PressionHeatBattery_Sliders)descriptor;

            if (vehicleService.IsServiceReady)
            {
                _userVehicleHelper = vehicleService.StaticInfo;
            }
            else
            {
                Screen = screen;
                vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }

            if (_userVehicleHelper != null)
            {
                base.InitializeComponent(screen, descriptor);
                _pressionHeatBatteryHandlerSliders = new PressionHeatBatteryHandler_Sliders(_descriptor);
                Initialized = true;
            }
        }

        private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
        {
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = vehicleService.StaticInfo;
            InitializeComponent(Screen, _descriptor);
            ShowComponent(null);
        }

        /// <summary>
        /// Also covers the case where the service never became ready before the component was
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.OilLevel, OnOilLevel);
            databus.SubscribeOnChangeValue(DataBusKey.BatteryLevel, OnBatteryLevel);
            // Temperature uses the write subscription and the others use change subscriptions;
            // UnsubscribeToBus removes each one with the matching call.
            databus.SubscribeOnWriteValue(DataBusKey.MotorOilTem, OnMotorOilTem);
            databus.SubscribeOnChangeValue(DataBusKey.MotorOilPressure, OnMotorOilPressure);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.OilLevel, OnOilLevel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryLevel, OnBatteryLevel);
            databus.UnsubscribeOnWriteValue(DataBusKey.MotorOilTem, OnMotorOilTem);
            databus.UnsubscribeOnChangeValue(DataBusKey.MotorOilPressure, OnMotorOilPressure);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _pressionHeatBatteryHandlerSliders.SetInitialValues();
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            // The float defaults here and the 6f and 0f literals below keep each boxed value a
            // float. This matches the (float) unbox in OnOilLevel and OnBatteryLevel, which throws
            // for a boxed int.
            OnOilLevel(new DataBusObject(DataBusKey.OilLevel, GetValue(DataBusKey.OilLevel, 4f)));
            OnBatteryLevel(new DataBusObject(DataBusKey.BatteryLevel, GetValue(DataBusKey.BatteryLevel, 5f)));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);
            // With state true, 6 lights the level images at index 0 to 5; with false, 0 hides the
            // logo and every level.
            OnOilLevel(new DataBusObject(DataBusKey.OilLevel, state ? 6f : 0f));
            OnBatteryLevel(new DataBusObject(DataBusKey.BatteryLevel, state ? 6f : 0f));
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;

            // With the key at -1 and the engine off, the sliders go to zero and every level image
            // is hidden, and the method returns before DisplayIndicators.
            if (KeyState == -1 && !IsEngineRunning)
            {
                _pressionHeatBatteryHandlerSliders.SetInitialValues();
                ForceDisplayIndicators(false);
                return;
            }

            if (!IsEngineRunning)
            {
                _pressionHeatBatteryHandlerSliders.SetInitialValues();
            }
            else
            {
                OnMotorOilTem(null);
                OnMotorOilPressure(null);
            }

            DisplayIndicators(false);
        }

        private void OnOilLevel(DataBusObject obj)
        {
            var value = (float)obj.Value;
            _pressionHeatBatteryHandlerSliders.OnOilLevel(value);
        }

        private void OnBatteryLevel(DataBusObject obj)
        {
            var value = (float)obj.Value;
            _pressionHeatBatteryHandlerSliders.OnBatteryLevel(value);
        }

        private void OnMotorOilTem(DataBusObject obj)
        {
            // Skips when the descriptor has no heat slider; Unity's Slider clamps values outside
            // its range.
            if (_descriptor.heatSlider.IsNull()) return;

            if (IsEngineRunning && KeyState >= 0)
            {
                var value = GetValue(DataBusKey.MotorOilTem, 0.0f);
                _pressionHeatBatteryHandlerSliders.SetHeatSlider(value);
            }
        }

        private void OnMotorOilPressure(DataBusObject obj)
        {
            if (_descriptor.barSlider.IsNull()) return;

            if (IsEngineRunning && KeyState >= 0)
            {
                var value = GetValue(DataBusKey.MotorOilPressure, 0.0f);
                _pressionHeatBatteryHandlerSliders.SetBarSlider(value);
            }
        }
    }
}
