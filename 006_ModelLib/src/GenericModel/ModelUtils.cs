using IXInterface.Model;
using ModelLib.Audio_Events;
using Shared.StorageModels.Telemetry.Configuration;

namespace ModelLib.GenericModel
{
    /// <summary>
    /// Helpers that bring a model saved by an older version up to date.
    /// </summary>
    public static class ModelUtils
    {
        /// <summary>
        /// Gives a model from the first version the alert sections it did not have yet, with
        /// their defaults; sections it has are kept.
        /// </summary>
        public static void PatchAudioEvents(AudioEvents audioEvents, string generator)
        {
            var defaults = new AudioEvents(true);
            audioEvents.SwitchReports ??= defaults.SwitchReports;
            audioEvents.TelemetryWarnings ??= defaults.TelemetryWarnings;
            audioEvents.TimerReportList ??= defaults.TimerReportList;
            audioEvents.CenterTones ??= defaults.CenterTones;
            audioEvents.BindingAlerts ??= defaults.BindingAlerts;
            audioEvents.CustomReports ??= defaults.CustomReports;
            audioEvents.SteppingReports ??= defaults.SteppingReports;
            audioEvents.TrimReportList ??= defaults.TrimReportList;
            audioEvents.SpokenFlightModes ??= defaults.SpokenFlightModes;
            audioEvents.ModelStartWarningList ??= defaults.ModelStartWarningList;
            audioEvents.PreflightCheckLists ??= defaults.PreflightCheckLists;
            audioEvents.TouchReports ??= defaults.TouchReports;
            audioEvents.TrainerStateReport ??= defaults.TrainerStateReport;
        }

        /// <summary>
        /// The same for a model saved before version 4.
        /// </summary>
        public static void PatchAudioEventsForV4(AudioEvents audioEvents, string generator)
        {
            PatchAudioEvents(audioEvents, generator);
        }

        /// <summary>
        /// Gives a telemetry configuration saved before version 4 the file logging, gauge panel
        /// and dashboard sections it lacks.
        /// </summary>
        public static void PatchTelemetrySettingsForV4(TelemetryConfiguration configuration, string generator)
        {
            configuration.FileLoggingConfiguration ??= new TelemetryFileLoggingConfiguration();
            if (configuration.GaugePanel == null)
            {
                configuration.AddGaugePanelConfig();
            }
            if (configuration.TelemetryDashboard == null)
            {
                configuration.AddTelemetryDashboardConfig();
            }
        }

        /// <summary>
        /// The channel processor images of this project have one layout in every model version,
        /// so a version 3 image needs no change.
        /// </summary>
        public static void PatchV3Cp(IChanProc chanProc)
        {
        }

        /// <summary>
        /// As <see cref="PatchV3Cp"/>: reports whether the image was changed, which it never is.
        /// </summary>
        public static bool CheckPatchForV3Cp(IChanProc chanProc)
        {
            return false;
        }

        /// <summary>
        /// As <see cref="PatchV3Cp"/>, for a version 4 image.
        /// </summary>
        public static void PatchV4Cp(IChanProc chanProc)
        {
        }
    }
}
