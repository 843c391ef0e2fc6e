namespace Shared.Events
{
    public enum EventType
    {
        /// <summary>
        /// The members have no explicit values, so their numbers follow declaration order. New
        /// entries should be added at the end.
        /// </summary>
        TrimInfo,                               // Subscribers already know enough to get the data directly
        ThrottleCut,
        SwitchToggle,
        CenterReport,   // sent to stop the trim (center clicked)
        FlightModeChanged,
        AirRuntime,
        CpUpdateProgress,
        CustomMonitor,// For V-Tail
        ExportProgress,
        ImportProgress,
        ChannelMonitor, // For CGM
        PowerDoubleClick,
        Touch,
        OtfInfo,
        PowerButton,

        /// <summary>
        /// The IX12 and IX20 channel processors and their listeners name the same events
        /// differently; each name below is the same value as the member it stands for.
        /// </summary>
        TrimClick = TrimInfo,
        CpTrimClickInfo = TrimInfo,
        CpThrottleCut = ThrottleCut,
        ButtonClick = SwitchToggle,
        CpButtonClick = SwitchToggle,
        CenterTone = CenterReport,
        CpCenterReport = CenterReport,
        CpFlightModeChanged = FlightModeChanged,
        RunTimeData = AirRuntime,
        CpRunTimeData = AirRuntime,
        CommandModeOutputs = AirRuntime,
        UpdateFirmware = CpUpdateProgress,
        UpdateProgress = CpUpdateProgress,
        CPUpdateProgress = CpUpdateProgress,
        CpCustomMonitorData = CustomMonitor,
        ExportModel = ExportProgress,
        CpExportProgress = ExportProgress,
        TouchEvent = Touch,
        TouchPosition = Touch,
        OtfDialEvent = OtfInfo,
        OtfValueAdjust = OtfInfo,
        PowerTap = PowerButton
    }
}
