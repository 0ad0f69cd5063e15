namespace TellaDor
{
    /// <summary>The values on the simulator's data bus. The comment gives the type each key carries.</summary>
    public enum DataBusKey
    {
        /// <summary>
        /// Read&lt;int&gt; gives 0 (contact) for this key when it was never written, so the panels
        /// pass -1 to GetValue as the default.
        /// </summary>
        IgnitionKey,            // int: -1 off, 0 contact, 1 start
        EngineRunning,          // bool
        Velocity,               // float
        RPM,                    // float
        BrakePressure,          // float
        BrakePedal,             // float
        EngineTemperature,      // float
        FillRate,               // float
        EnginePower,            // float
        EnergyPerHour,          // float: kWh/h
        EnergyPerKm,            // float: kWh/km
        MotorOilTem,            // float
        MotorOilPressure,       // float
        /// <summary>
        /// Reads convert the stored object, so an int written here reads back as a float, and the
        /// other way round.
        /// </summary>
        OilLevel,               // int or float, as the panel reads it
        BatteryLevel,           // int or float, as the panel reads it
        Odometer,               // float
        Autonomy,               // float
        DistanceTraveled,       // float
        AverageVelocity,        // float
        TimeTravelInSeconds,    // float
        SufficientSpeed,        // bool
        SufficientMeanSpeed,    // bool
        Gear,                   // int
        GearInSecuencial,       // int
        /// <summary>
        /// TP_GearHandler.AutomaticGearLetter shows 2, 3 and 4 as R, N and D, and any other value
        /// as an empty label.
        /// </summary>
        AutomaticGear,          // int
        IsAutomatic,            // bool
        IsManual,               // bool
        IsPreselectedGear,      // bool
        IsGearboxShifting,      // bool
        IsTemporalMode,         // bool
        Retarder,               // int
        RetarderTorque,         // int
        Transfer,               // VehicleDynamics.TransferState
        DifferentialLock,       // bool
        BeamLights,             // bool
        FrontFogLights,         // bool
        RearFogLights,          // bool
        WarningLights,          // bool
        FullBeamLights,         // bool
        PositionLights,         // bool
        LeftBlinkerLights,      // bool
        RightBlinkerLights,     // bool
        Wipers                  // bool
    }
}
