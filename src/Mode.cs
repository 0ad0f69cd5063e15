namespace TellaDor.SimulatorModes
{
    /// <summary>RoadTesting reads the simulator's data bus, Telemetry the remote vehicle's telemetry.</summary>
    public enum Mode
    {
        RoadTesting,
        Telemetry
    }
}
