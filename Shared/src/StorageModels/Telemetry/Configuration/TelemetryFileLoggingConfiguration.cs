/*
 * Holds the settings for writing telemetry to a log file: name and path, mode, the switch source,
 * start event and threshold, and the stick positions that trigger logging. Copy produces an
 * independent duplicate.
 */
using IXInterface.Constants;

// ReSharper disable InconsistentNaming
// ReSharper disable MemberCanBePrivate.Global
namespace Shared.StorageModels.Telemetry.Configuration
{
    public class TelemetryFileLoggingConfiguration
    {
        #region Member Variables

        public string FileName { get; set; } = "TelemetryLog";

        public bool Enabled { get; set; }

        public TelemLogMode Mode { get; set; }

        public bool OneTime { get; set; }

        public DEVID SwitchSource { get; set; }

        public byte StartEvent;

        public short StartThreshold;

        public string FilePath { get; set; }

        public bool LogStickInput { get; set; }

        public int[] TriggeringPositions { get; set; } = new int[0];

        public const byte TimerStartRunWhenBelow = 0;

    public const byte TimerStartRunWhenAbove = 1;

    #endregion

    #region Public Methods

    /// <summary>
    /// Looks only at Mode and never consults Enabled, so an instance can report active while
    /// Enabled is false.
    /// </summary>
    public bool IsActive() => Mode != TelemLogMode.Disabled;

        /// <summary>
        /// TriggeringPositions is cloned so the copy and the original never share one array. If
        /// that property has been set to null, Clone throws here.
        /// </summary>
        public TelemetryFileLoggingConfiguration Copy() => new TelemetryFileLoggingConfiguration
        {
            Enabled = Enabled,
            Mode = Mode,
            FileName = FileName,
            OneTime = OneTime,
            SwitchSource = SwitchSource,
            StartEvent = StartEvent,
            StartThreshold = StartThreshold,
            FilePath = FilePath,
            LogStickInput = LogStickInput,
            TriggeringPositions = (int[])TriggeringPositions.Clone()
        };
        #endregion
    }
}
