// Stand-in for the simulator's VehicleDatabase (vehicle model data; not this program's code): it only holds what the host loads.
namespace VehicleDatabase
{
    /// <summary>A vehicle of the database as the HUD sees it.</summary>
    public class UserVehicleHelper
    {
        public HudData HudData = new HudData();
        public MotorVehicle MotorVehicle = new MotorVehicle();
    }

    public class HudData
    {
        public bool keepHeatAngleInBounds;
        public bool keepGasolineAngleInBounds;
        public bool logear;
        public bool lo2Gear;
        public int multiplier;
    }

    public class MotorVehicle
    {
        public MotorVehicleSettings SerializedSettings = new MotorVehicleSettings();
    }

    public class MotorVehicleSettings
    {
        public EngineTempSettings engineTempSettings = new EngineTempSettings();
        public VehicleDynamics.SpeedSerializedSettings.Settings SpeedSettings = new VehicleDynamics.SpeedSerializedSettings.Settings();
        public VehicleDynamics.SpeedSerializedSettings.Settings MilesSpeedSettings = new VehicleDynamics.SpeedSerializedSettings.Settings();
        public VehicleDynamics.RPMSerializedSettings.Settings RPMSettings = new VehicleDynamics.RPMSerializedSettings.Settings();
    }

    public class EngineTempSettings
    {
        public float minTemp;
        public float breakdownTemp;
    }
}
