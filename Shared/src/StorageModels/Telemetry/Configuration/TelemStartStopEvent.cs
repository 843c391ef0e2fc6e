namespace Shared.StorageModels.Telemetry.Configuration
{
    /// <summary>
    /// The side of the start threshold that starts file logging, as
    /// <see cref="TelemetryFileLoggingConfiguration.StartEvent"/> holds it (the settings screen's
    /// "Over" 1 and "Under" 0).
    /// </summary>
    public static class TelemStartStopEvent
    {
        public const byte Low = TelemetryFileLoggingConfiguration.TimerStartRunWhenBelow;
        public const byte High = TelemetryFileLoggingConfiguration.TimerStartRunWhenAbove;
    }
}
