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
        PowerButton
    }
}
