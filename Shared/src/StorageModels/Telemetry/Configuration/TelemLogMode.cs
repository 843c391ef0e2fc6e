namespace Shared.StorageModels.Telemetry.Configuration
{
    public enum TelemLogMode
    {
        /// <summary>
        /// Auto is zero, so it is the default log mode.
        /// </summary>
        Auto,
        Manual,
        Disabled,

        /// <summary>
        /// The names the screens and the importers use: the settings screen stores its spinner index
        /// (AutoLog 0, DataLog 1, FileReplay 2), and only DataLog logs on its own (Enabled). An imported
        /// model with logging enabled gets Simple, which is therefore DataLog.
        /// </summary>
        AutoLog = Auto,
        Automatic = Auto,
        DataLog = Manual,
        FileReplay = Disabled,
        Full = Auto,
        Simple = Manual
    };
}
