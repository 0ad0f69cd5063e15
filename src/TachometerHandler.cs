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
        private Settings _tacometerSettings;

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
            _tachometerDescriptor._unitsText.text = string.Format("rpm{0}x{1}", Environment.NewLine, _dashboardSettings.TextPercentage);
            if (_tachometerDescriptor._hasCircles)
                CreateRPMLabels();
        }
        public override void GetSerializedSetting()
        {
            _tacometerSettings = _userVehicleHelper.MotorVehicle.SerializedSettings.RPMSettings;

            _dashboardSettings = _tacometerSettings;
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
            float val1 = _tacometerSettings.OriginGreenRange / _percentage;
            float val2 = _tacometerSettings.OriginOrangeRange / _percentage;
            float val3 = _tacometerSettings.OriginRedRange / _percentage;
            float val4 = _tacometerSettings.ValueMax / _percentage;

            float circleSectorAngle = _sectorAngle * val1;
            Vector3 previousRot = _tachometerDescriptor._circleGTransform.eulerAngles;
            previousRot.z = (_tacometerSettings.ZeroValueAngle + 90) - circleSectorAngle;
            _tachometerDescriptor._circleGTransform.SetPositionAndRotation(_tachometerDescriptor._circleGTransform.position, Quaternion.Euler(previousRot));

            circleSectorAngle = _sectorAngle * (val2 - val1);
            _tachometerDescriptor._circleGTransform.GetComponent<Image>().fillAmount = circleSectorAngle / 360;
            previousRot.z -= circleSectorAngle;
            _tachometerDescriptor._circleOTransform.SetPositionAndRotation(_tachometerDescriptor._circleOTransform.position, Quaternion.Euler(previousRot));

            circleSectorAngle = _sectorAngle * (val3 - val2);
            _tachometerDescriptor._circleOTransform.GetComponent<Image>().fillAmount = circleSectorAngle / 360;
            previousRot.z -= circleSectorAngle;
            _tachometerDescriptor._circleRTransform.SetPositionAndRotation(_tachometerDescriptor._circleRTransform.position, Quaternion.Euler(previousRot));

            circleSectorAngle = _sectorAngle * (val4 - val3);
            _tachometerDescriptor._circleRTransform.GetComponent<Image>().fillAmount = circleSectorAngle / 360;
        }
        #endregion
    }
}
