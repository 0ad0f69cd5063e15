/*
 * Fuel and engine temperature gauges for a databus panel. GasolineHandler_Slider writes a fuel
 * value into a UI Slider. HCOM_GasolineHandler waits for the vehicle service, sets the temperature
 * needle's range from the vehicle's engine settings, and forwards EngineTemperature and FillRate
 * readings to GasolineHandler, which animates the needles. Readings are applied only while the
 * engine runs with the key at 0 or above, and key changes refresh or reset both needles.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class GasolineHandler_Slider
    {
        private HDES_TP_Gasoline_Slider _descriptor;

        public GasolineHandler_Slider(HDES_TP_Gasoline_Slider descriptor)
        {
            _descriptor = descriptor;
        }

        internal void SetInitialValues()
        {
            if (ObjectUtil.IsNotNull(_descriptor.gasolineSlider))
            {
                SetFuelSlider(0);
            }
        }

        /// <summary>
        /// No null check here; SetInitialValues checks the slider before calling this.
        /// </summary>
        internal void SetFuelSlider(float value)
        {
            _descriptor.gasolineSlider.value = value;
        }
    }

    public class HCOM_GasolineHandler : GenericPanelHandler
    {
        private HDES_TP_Gasoline _descriptor;
        protected NeedleHandler _needleHandler;

        private UserVehicleHelper _userVehicleHelper;
        private GasolineHandler _gasolineHandler;

        /// <summary>
        /// Builds a new NeedleHandler on every call, including the second call from
        /// VehicleServiceOnServiceReady. Without StaticInfo, the method only subscribes and stops.
        /// Once StaticInfo is available, it runs base setup, creates GasolineHandler, marks the
        /// panel initialized and sets the temperature range.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Gasoline)descriptor;
            _needleHandler = new NeedleHandler(5f, databus, coroutineService);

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

                _gasolineHandler = new GasolineHandler(_descriptor, coroutineService, _userVehicleHelper, _needleHandler);
                Initialized = true;
            }

            if (_descriptor.EngineTemperatureNeedle.Pivot != null && _userVehicleHelper != null)
            {
                SetDefaultTempValues();
            }
        }

        private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
        {
            // Unsubscribes before re-running InitializeComponent so the deferred setup runs only
            // once, then shows the component.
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

            _gasolineHandler.SetInitialValues();
        }

        /// <summary>
        /// Overwrites the needle descriptor's range so that temperatures map between the vehicle's
        /// minTemp and breakdownTemp; for minTemp 40 and breakdownTemp 120, the needle spans
        /// 40..120.
        /// </summary>
        private void SetDefaultTempValues()
        {
            _descriptor.EngineTemperatureNeedle.MinValue = _userVehicleHelper.MotorVehicle.SerializedSettings.engineTempSettings.minTemp;
            _descriptor.EngineTemperatureNeedle.MaxValue = _userVehicleHelper.MotorVehicle.SerializedSettings.engineTempSettings.breakdownTemp;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // Subscribes only for needles that have a Pivot. Unity's bool conversion is false for
            // null or destroyed objects.
            if (_descriptor.EngineTemperatureNeedle.Pivot)
            {
                databus.SubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemperature);
            }

            if (_descriptor.FuelNeedle.Pivot)
            {
                databus.SubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
            }
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            if (_descriptor.EngineTemperatureNeedle.Pivot)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemperature);
            }

            if (_descriptor.FuelNeedle.Pivot)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
            }
        }

        private void OnEngineTemperature(DataBusObject obj)
        {
            if (ObjectUtil.IsNull(_descriptor.EngineTemperatureNeedle.Pivot)) return;

            // Live readings move the needle only while the engine runs with the key at 0 or above.
            if (IsEngineRunning && KeyState >= 0)
            {
                _gasolineHandler.SetEngineTemperatureNeedle(NeedleValueFor(DataBusKey.EngineTemperature));
            }
        }

        private void OnFillRate(DataBusObject obj)
        {
            if (ObjectUtil.IsNull(_descriptor.FuelNeedle.Pivot)) return;

            if (IsEngineRunning && KeyState >= 0)
            {
                _gasolineHandler.SetFuelNeedle(NeedleValueFor(DataBusKey.FillRate));
            }
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // Sets KeyState here instead of calling the base handler.
            KeyState = (int)dataBusObject.Value;

            // A key of 0 or above refreshes both present needles even with the engine stopped. Key
            // -1 sends both back to 0 through SetInitialValues, and lower values change nothing.
            if (KeyState >= 0)
            {
                if (_descriptor.FuelNeedle.Pivot)
                    _gasolineHandler.SetFuelNeedle(NeedleValueFor(DataBusKey.FillRate));

                if (_descriptor.EngineTemperatureNeedle.Pivot)
                    _gasolineHandler.SetEngineTemperatureNeedle(NeedleValueFor(DataBusKey.EngineTemperature));
            }
            else if (KeyState == -1)
            {
                _gasolineHandler.SetInitialValues();
            }
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;

            // An engine start replays the current key (default 0) so both needles catch up; a stop
            // leaves them where they are.
            if (IsEngineRunning)
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, GetValue<int>(DataBusKey.IgnitionKey, 0)));

        }
    }
}
