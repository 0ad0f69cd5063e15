/*
 * Base for dial handlers. Either initializer creates a NeedleHandler fed by the data bus or by
 * telemetry; SetUpNeedle then reads the dial settings and maps 0..ValueMax onto the dial's angles
 * before the subclass registers the needle. _dashboardDescriptor and _dashboardSettings are read
 * here but never assigned, so a subclass sets them before calling an initializer.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using VehicleDatabase;
using VehicleDynamics;

namespace TellaDor.HUD
{
    /// <summary>A dial (speedometer, tachometer) whose needle range comes from the vehicle's serialized settings.</summary>
    public abstract class DashboardHandler
    {
        protected HDES_Dashboard _dashboardDescriptor;
        protected UserVehicleHelper _userVehicleHelper;
        protected DashboardSettings _dashboardSettings;
        protected NeedleHandler _needleHandler;
        protected IDriverTargetService _driverTargetService;
        protected DriverTargetService.TargetKey _targetKey;

        protected float _valueMax;
        protected float _percentage;
        protected float _sectorAngle;

        public virtual void InitializeComponent(IDataBusService dataBusService, ICoroutineService coroutineService, IDriverTargetService driverTargetService)
        {
            _driverTargetService = driverTargetService;
            _needleHandler = new NeedleHandler(5f, dataBusService, coroutineService);
            SetUpNeedle(Mode.RoadTesting);
        }

        public virtual void InitializeComponent(ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            _needleHandler = new NeedleHandler(5f, telemetryService, coroutineService);
            SetUpNeedle(Mode.Telemetry);
        }

        /// <summary>Reads the dial's settings: its maximum, the value of 1 % and the angle of 1 %.</summary>
        public virtual void GetSerializedSetting()
        {
            _valueMax = _dashboardSettings.ValueMax;
            // Both are per-percent values: a ValueMax of 120 gives _percentage 1.2.
            _percentage = _dashboardSettings.ValueMax / 100f;
            _sectorAngle = (_dashboardSettings.ZeroValueAngle - _dashboardSettings.MaxValueAngle) / 100f;
        }

        protected abstract void OverwriteAndRegisterNeedle(AbstractHComponentDescriptor.Needle needle, Mode simMode);

        private void SetUpNeedle(Mode simMode)
        {
            GetSerializedSetting();

            var needle = _dashboardDescriptor._needle;
            needle.MinValue = 0f;
            needle.MaxValue = _valueMax;
            needle.MinAngle = _dashboardSettings.ZeroValueAngle;
            // For the test speed dial (ValueMax 120, angles 120 to -120), _percentage is 1.2 and
            // _sectorAngle 2.4, so MaxAngle = 120 - 2.4 * 120 / 1.2 = -120; for any non-zero
            // ValueMax the expression reduces to MaxValueAngle.
            needle.MaxAngle = _dashboardSettings.ZeroValueAngle - _sectorAngle * _valueMax / _percentage;

            OverwriteAndRegisterNeedle(needle, simMode);
        }
    }
}
