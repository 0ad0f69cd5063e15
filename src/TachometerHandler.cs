/*
 * RPM dashboard logic. GetSerializedSetting loads the vehicle's RPM settings into the base
 * dashboard settings. Either InitializeComponent overload then calls Initialize, which sets the
 * Tachometer target key, writes the units label and, when the descriptor has circles, places the
 * coloured range arcs. The needle reads RPM from the data bus in road testing and from telemetry
 * otherwise. Initialize needs _dashboardSettings and, for the arcs, _tachometerSettings, both of
 * which are assigned only in GetSerializedSetting.
 */
using TellaDor.Configuration;
using TellaDor.SimulatorModes;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using System;
using UnityEngine;
using UnityEngine.UI;
using VehicleDatabase;
using VehicleDynamics.RPMSerializedSettings;

namespace TellaDor.HUD
{
    public class TachometerHandler : DashboardHandler
    {
        private readonly HDES_Tachometer _tachometerDescriptor;
        private Settings _tachometerSettings;

        public TachometerHandler(HDES_Tachometer descriptor, UserVehicleHelper userVehicleHelper)
        {
            _tachometerDescriptor = descriptor;
            _dashboardDescriptor = _tachometerDescriptor;
            _userVehicleHelper = userVehicleHelper;
        }

        public override void InitializeComponent(IDataBusService dataBusService, ICoroutineService coroutineService, IDriverTargetService driverTargetService)
        {
            base.InitializeComponent(dataBusService, coroutineService, driverTargetService);
            Initialize();
        }

        public override void InitializeComponent(ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            base.InitializeComponent(telemetryService, coroutineService);
            Initialize();
        }
        void Initialize()
        {
            _targetKey = DriverTargetService.TargetKey.Tachometer;
            // Produces "rpm", a line break, then "x" and the multiplier; a TextPercentage of 1000
            // gives "rpm\nx1000".
            _tachometerDescriptor._unitsText.text = string.Format("rpm{0}x{1}", Environment.NewLine, _dashboardSettings.TextPercentage);
            if (_tachometerDescriptor._hasCircles)
                CreateRPMLabels();
        }
        public override void GetSerializedSetting()
        {
            _tachometerSettings = _userVehicleHelper.MotorVehicle.SerializedSettings.RPMSettings;

            _dashboardSettings = _tachometerSettings;
            base.GetSerializedSetting();
        }

        protected override void OverwriteAndRegisterNeedle(AbstractHComponentDescriptor.Needle needle
            , Mode simMode)
        {
            if (simMode == Mode.RoadTesting)
            {
                _needleHandler.RegisterNeedleInBounds(
                    needle, 
                    () => _needleHandler.NeedleValueFor(DataBusKey.RPM)
                );
            }
            else
            {
                _needleHandler.RegisterNeedleInBounds(
                    needle, 
                    () => _needleHandler.NeedleValueFor(TelemetryId.RPM)
                );
            }
        }

        #region RPM BG Details

        public void CreateRPMLabels()
        {
            // Thresholds are divided by _percentage into dial units; for example, 3000 with
            // _percentage 1000 gives 3.
            float greenValue = _tachometerSettings.OriginGreenRange / _percentage;
            float orangeValue = _tachometerSettings.OriginOrangeRange / _percentage;
            float redValue = _tachometerSettings.OriginRedRange / _percentage;
            float maxValue = _tachometerSettings.ValueMax / _percentage;

            // Each image is rotated to one threshold and filled for the span to the next
            // threshold: G covers green to orange, O covers orange to red, and R covers red to
            // max. Angles drop by each span. With _sectorAngle 30, ZeroValueAngle 0 and values 3,
            // 5, 6 and 7: G sits at z 0 with fill 60/360, O at -60 with 30/360, and R at -90 with
            // 30/360.
            float circleSectorAngle = _sectorAngle * greenValue;
            // Starting from the current Euler angles keeps x and y; only z is replaced, and the
            // position is passed back unchanged.
            Vector3 previousRot = _tachometerDescriptor._circleGTransform.eulerAngles;
            previousRot.z = (_tachometerSettings.ZeroValueAngle + 90) - circleSectorAngle;
            _tachometerDescriptor._circleGTransform.SetPositionAndRotation(_tachometerDescriptor._circleGTransform.position, Quaternion.Euler(previousRot));

            circleSectorAngle = _sectorAngle * (orangeValue - greenValue);
            // fillAmount is the span as a fraction of 360 degrees.
            _tachometerDescriptor._circleGTransform.GetComponent<Image>().fillAmount = circleSectorAngle / 360;
            previousRot.z -= circleSectorAngle;
            _tachometerDescriptor._circleOTransform.SetPositionAndRotation(_tachometerDescriptor._circleOTransform.position, Quaternion.Euler(previousRot));

            circleSectorAngle = _sectorAngle * (redValue - orangeValue);
            _tachometerDescriptor._circleOTransform.GetComponent<Image>().fillAmount = circleSectorAngle / 360;
            previousRot.z -= circleSectorAngle;
            _tachometerDescriptor._circleRTransform.SetPositionAndRotation(_tachometerDescriptor._circleRTransform.position, Quaternion.Euler(previousRot));

            circleSectorAngle = _sectorAngle * (maxValue - redValue);
            _tachometerDescriptor._circleRTransform.GetComponent<Image>().fillAmount = circleSectorAngle / 360;
        }
        #endregion
    }
}
