/*
 * Drives the oil temperature and oil pressure sliders and the oil and battery level images of a
 * panel from polled telemetry. Initialization waits until the vehicle service is ready and has
 * remote static info. Until then Initialized stays false and Update does nothing. Each frame,
 * Update reads the two telemetry values and compares them with the last readings seen. Only on a
 * change does it push a value into the slider handler, and only while the engine runs and the key
 * state is not negative. Engine state changes reset the sliders or refresh them.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_PressionHeatBattery_Sliders : GenericPanelHandlerPI
    {
        [Inject]
        private VehicleDynamics.IVehicleService _vehicleService;

        private HDES_TP_PressionHeatBattery_Sliders _descriptor;
        private PressionHeatBatteryHandler_Sliders _pressionHeatBatteryHandlerSliders;
        private VehicleDatabase.UserVehicleHelper _userVehicleHelper;

        private float _motorOilTem;
        private float _motorOilPressure;

        /// <summary>
        /// When the service is not ready, the screen is stored so that the ready callback can run
        /// this method again with the same arguments. A null helper leaves the component
        /// uninitialized and the handler uncreated.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_PressionHeatBattery_Sliders)descriptor;

            if (_vehicleService.IsServiceReady)
            {
                _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            }
            else
            {
                Screen = screen;
                _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }

            if (_userVehicleHelper != null)
            {
                base.InitializeComponent(screen, descriptor);
                _pressionHeatBatteryHandlerSliders = new PressionHeatBatteryHandler_Sliders(_descriptor);
                Initialized = true;
            }
        }

        /// <summary>
        /// Unsubscribes first so this callback runs only once, then retries initialization and
        /// shows the component.
        /// </summary>
        private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
        {
            _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            InitializeComponent(Screen, _descriptor);
            ShowComponent(null);
        }

        /// <summary>
        /// Removes the ready handler in case the service never became ready; removing a handler
        /// that is not attached to a C# event does nothing.
        /// </summary>
        private void OnDestroy()
        {
            _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _pressionHeatBatteryHandlerSliders.SetInitialValues();
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            // These are fixed values, not telemetry: with 4, level images at index 0 to 3 are
            // shown and any later ones are hidden.
            _pressionHeatBatteryHandlerSliders.OnOilLevel(4f);
            _pressionHeatBatteryHandlerSliders.OnBatteryLevel(5f);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);
            _pressionHeatBatteryHandlerSliders.OnOilLevel(state ? 6 : 0);
            _pressionHeatBatteryHandlerSliders.OnBatteryLevel(state ? 6 : 0);
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;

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
                OnMotorOilTem();
                OnMotorOilPressure();
            }

            DisplayIndicators(false);
        }

        protected override void Update()
        {
            if (!Initialized) return;

            base.Update();
            CheckMotorOilTemperature();
            CheckMotorOilPressure();
        }

        private void CheckMotorOilTemperature()
        {
            // The cached fields start at 0, so a first reading of exactly 0 is not treated as a
            // change and does not update the slider.
            if (_telemetryService.TryGetValue(TelemetryId.MotorOilTem, out float motorOilTem)
                && motorOilTem != _motorOilTem)
            {
                _motorOilTem = motorOilTem;
                OnMotorOilTem();
            }
        }

        private void OnMotorOilTem()
        {
            if (ObjectUtil.IsNull(_descriptor.heatSlider)) return;

            if (IsEngineRunning && KeyState >= 0)
            {
                var value = GetValue(TelemetryId.MotorOilTem, 0f);
                _pressionHeatBatteryHandlerSliders.SetHeatSlider(value);
            }
        }

        private void CheckMotorOilPressure()
        {
            if (_telemetryService.TryGetValue(TelemetryId.MotorOilPressure, out float motorOilPressure)
                && motorOilPressure != _motorOilPressure)
            {
                _motorOilPressure = motorOilPressure;
                OnMotorOilPressure();
            }
        }

        private void OnMotorOilPressure()
        {
            if (ObjectUtil.IsNull(_descriptor.barSlider)) return;

            if (IsEngineRunning && KeyState >= 0)
            {
                var value = GetValue(TelemetryId.MotorOilPressure, 0f);
                _pressionHeatBatteryHandlerSliders.SetBarSlider(value);
            }
        }
    }
}
