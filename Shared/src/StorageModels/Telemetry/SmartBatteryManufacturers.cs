namespace Shared.StorageModels.Telemetry
{
    public enum SmartBatteryManufacturers
    {
        /// <summary>
        /// BattGo is zero, so it is the default manufacturer when none is set.
        /// </summary>
        BattGo    = 0,    // BattGo
        FBT,              // FBT

        /// <summary>
        /// Names the rest of the program uses, numbered on from the members above.
        /// </summary>
        Futaba = 2
    }
}
