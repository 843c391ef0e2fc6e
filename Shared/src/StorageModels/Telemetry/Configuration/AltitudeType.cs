namespace Shared.StorageModels.Telemetry.Configuration
{
    /// <summary>
    /// The GPS sensor's altitude reference, stored as the value of GpsSensorConfiguration.Altitude
    /// (1 is AGL, its default).
    /// </summary>
    public enum AltitudeType
    {
        AGL = 1,
        MSL
    }
}
