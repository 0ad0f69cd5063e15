/*
 * Shows engine temperature on a UI Slider. HCOM_EngineTemp_Slider waits until the vehicle service
 * is ready before it initializes. It then writes the bus's EngineTemperature value straight into
 * the slider through EngineTemp_Slider, and sets the slider to 0 when the key reaches -1.
 */
using UnityEngine;
using UnityEngine.UI;
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class EngineTemp_Slider
    {
        private HDES_TP_EngineTemp_Slider _descriptor;

        public EngineTemp_Slider(HDES_TP_EngineTemp_Slider descriptor)
        {
            _descriptor = descriptor;
        }

        internal void SetInitialValues()
        {
            if (ObjectUtil.IsNotNull(_descriptor.engineTempSlider))
            {
                SetEngineTempSlider(0);
            }
        }

        /// <summary>
        /// Writes the value unchanged and without a null check, so callers test the slider first.
        /// Unity's Slider clamps the value to its own minimum and maximum.
        /// </summary>
        internal void SetEngineTempSlider(float value)
        {
            _descriptor.engineTempSlider.value = value;
        }
    }

    public class HCOM_EngineTemp_Slider : GenericPanelHandler
    {
        private HDES_TP_EngineTemp_Slider _descriptor;
        private UserVehicleHelper _userVehicleHelper;
        private EngineTemp_Slider _engineTempHandler;

        /// <summary>
        /// If the vehicle service is not ready, saves the screen and subscribes to OnServiceReady,
        /// then stops. Base setup, handler creation and Initialized happen only once StaticInfo is
        /// available, and the callback provides it by calling this method again.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_EngineTemp_Slider)descriptor;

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

                _engineTempHandler = new EngineTemp_Slider(_descriptor);

                Initialized = true;
            }
        }

        private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
        {
            // Unsubscribes first so that a repeated ready event cannot start initialization a
            // second time; it then initializes and shows the component.
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;

            _userVehicleHelper = vehicleService.StaticInfo;
            InitializeComponent(Screen, _descriptor);
            ShowComponent(null);
        }

        private void OnDestroy()
        {
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
        }


        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            _engineTempHandler.SetInitialValues();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // Unity's bool conversion of the slider is false for null or destroyed objects, so no
            // subscription is made without a slider.
            if (_descriptor.engineTempSlider)
                databus.SubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemp);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            if (_descriptor.engineTempSlider)
                databus.UnsubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemp);
        }

        private void OnEngineTemp(DataBusObject obj)
        {
            if (ObjectUtil.IsNull(_descriptor.engineTempSlider)) return;

            // Live updates happen only while the engine runs with the key at 0 or above. The value
            // defaults to 0 when the bus has none.
            if (IsEngineRunning && KeyState >= 0)
                _engineTempHandler.SetEngineTempSlider(GetValue<float>(DataBusKey.EngineTemperature, 0f));
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // Sets KeyState itself instead of calling the base handler.
            KeyState = (int)dataBusObject.Value;

            // A key of 0 or above shows the current temperature even with the engine stopped. Only
            // -1 resets the slider, and lower values change nothing.
            if (KeyState >= 0)
            {
                if (_descriptor.engineTempSlider)
                    _engineTempHandler.SetEngineTempSlider(GetValue<float>(DataBusKey.EngineTemperature, 0f));
            }
            else if (KeyState == -1)
            {
                _engineTempHandler.SetInitialValues();
            }
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;

            // Replays the current ignition key (default 0) so the slider catches up when the
            // engine starts. Stopping the engine changes nothing here.
            if (IsEngineRunning)
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, GetValue<int>(DataBusKey.IgnitionKey, 0)));
        }
    }
}
