namespace Shared.StorageModels.Telemetry.Configuration
{
    public enum TelemLogMode
    {
        /// <summary>
        /// Auto is zero, so it is the default log mode.
        /// </summary>
        Auto,
        Manual,
        Disabled
    };
}
