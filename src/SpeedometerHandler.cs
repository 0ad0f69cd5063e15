/*
 * Speedometer dashboard logic. GetSerializedSetting picks km/h or mph speed settings from the
 * configured language, labels the units and caps the scale. Both InitializeComponent overloads set
 * the Speedometer target key after base setup. OverwriteAndRegisterNeedle reads velocity from the
 * data bus in road testing and from telemetry otherwise, scaled to miles in mph mode. _isUSA is
 * set only in GetSerializedSetting, so a needle registered before it runs reads km/h.
 */
using TellaDor.SimulatorModes;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDynamics.SpeedSerializedSettings;
using TellaDor.HUD;
using VehicleDatabase;
using TellaDor.Configuration;
using System;

namespace TellaDor.HUD
{
    public class SpeedometerHandler : DashboardHandler
    {
        private HDES_Speedometer _speedometerDescriptor;
        private Settings _speedSettings;
        private IConfiguration _configuration;
        /// <summary>
        /// Only ever set to true, never back to false, so a later call with another language stays
        /// in mph.
        /// </summary>
        private bool _isUSA;

        public SpeedometerHandler(HDES_Speedometer descriptor, UserVehicleHelper userVehicleHelper, IConfiguration configuration)
        {
            _speedometerDescriptor = descriptor;
            _dashboardDescriptor = _speedometerDescriptor;
            _userVehicleHelper = userVehicleHelper;
            _configuration = configuration;
        }

        public override void InitializeComponent(IDataBusService dataBusService, ICoroutineService coroutineService, IDriverTargetService driverTargetService)
        {
            base.InitializeComponent(dataBusService, coroutineService, driverTargetService);
            _targetKey = DriverTargetService.TargetKey.Speedometer;
        } 
        
        public override void InitializeComponent(ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            base.InitializeComponent(telemetryService, coroutineService);
            _targetKey = DriverTargetService.TargetKey.Speedometer;
        }

        public override void GetSerializedSetting()
        {
            // ToLower makes the check case-insensitive, so "EN-US" also selects mph. A null value
            // keeps the metric path.
            _configuration.TryGetValue("Configuration_Language", out string lang);
            if (lang != null && lang.ToLower().Equals("en-us"))
            {
                _isUSA = true;
            }
            if (!_isUSA)
            {
                _speedSettings = _userVehicleHelper.MotorVehicle.SerializedSettings.SpeedSettings;
                
                if (_speedometerDescriptor._unitsText != null)
                {
                    _speedometerDescriptor._unitsText.text = "km/h";
                }


            }
            else
            {
                _speedSettings = _userVehicleHelper.MotorVehicle.SerializedSettings.MilesSpeedSettings;
                if (_speedometerDescriptor._unitsText != null)
                {
                    _speedometerDescriptor._unitsText.text = "mph";
                }
            }

            _dashboardSettings = _speedSettings;
            base.GetSerializedSetting();

            // Runs after base.GetSerializedSetting, so this cap is the last write to _valueMax
            // here. For example, a target dial with ValueMax 180 is limited to 140.
            if (_dashboardDescriptor._hasTarget && _dashboardSettings.ValueMax > 140)
            {
                _valueMax = 140;
            }
        }

        protected override void OverwriteAndRegisterNeedle(AbstractHComponentDescriptor.Needle needle, Mode simMode)
        {
            // Road testing reads velocity from the data bus key; every other mode reads the
            // telemetry id.
            if (simMode == Mode.RoadTesting)
            {
                if (!_isUSA)
                {

                    _needleHandler.RegisterNeedleInBounds(
                        needle,
                        () => _needleHandler.NeedleValueFor(DataBusKey.Velocity)
                    );
                }
                else
                {
                    // Multiplying by 0.6214, the kilometre-to-mile factor, turns a reading of 100
                    // into 62.14.
                    _needleHandler.RegisterNeedleInBounds(
                         needle,
                         () => _needleHandler.NeedleValueFor(DataBusKey.Velocity) * 0.6214f
                    );
                }

            }
            else
            {
                if (!_isUSA)
                {
                    _needleHandler.RegisterNeedleInBounds(
                        needle,
                        () => _needleHandler.NeedleValueFor(TelemetryId.Velocity)
                    );
                }
                else
                {
                    _needleHandler.RegisterNeedleInBounds(
                         needle,
                         () => _needleHandler.NeedleValueFor(TelemetryId.Velocity) * 0.6214f
                    );
                }


            }
        }
    }
}
