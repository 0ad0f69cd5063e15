// Stand-in for the simulator's dial settings in VehicleDynamics (vehicle model; not this program's code): plain data the host loads.
namespace VehicleDynamics
{
    /// <summary>A dial's range: the needle's angle at 0 and at ValueMax, and the factor printed under the dial.</summary>
    public class DashboardSettings
    {
        public float ValueMax;
        public float ZeroValueAngle;
        public float MaxValueAngle;
        public float TextPercentage;
    }
}

namespace VehicleDynamics.SpeedSerializedSettings
{
    public class Settings : DashboardSettings
    {
    }
}

namespace VehicleDynamics.RPMSerializedSettings
{
    public class Settings : DashboardSettings
    {
        public float OriginGreenRange;
        public float OriginOrangeRange;
        public float OriginRedRange;
    }
}
