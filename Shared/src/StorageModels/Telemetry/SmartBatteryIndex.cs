/*
 * Indexes smart batteries 0 and 1; Count is 2, their number.
 */
namespace Shared.StorageModels.Telemetry
{
    public enum SmartBatteryIndex
    {
        Battery0    = 0,
        Battery1,
        Count
    }
}
