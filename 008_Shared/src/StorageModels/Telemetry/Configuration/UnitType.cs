namespace Shared.StorageModels.Telemetry.Configuration
{
    /// <summary>
    /// The members are numbered by position. None is 4, so a default UnitType is Acceleration, not
    /// None.
    /// </summary>
    public enum UnitType
    {
        Acceleration,
        Capacity,
        Current,
        Distance,
        None,
        RPM,
        Temperature,
        Velocity_hour,
        Velocity_second,
        Voltage,
        Volume,
        FlowRate,
        VoltagePerCell,
        DBm,
        Percent,
        Degree,
        DegreePerSecond,
    };
}
