namespace Shared.StorageModels.Telemetry
{
    public enum SmartBatteryManufacturers
    {
        /// <summary>
        /// BattGo is zero, so it is the default manufacturer when none is set.
        /// </summary>
        BattGo    = 0,    // BattGo
        FBT,              // FBT
    }
}
