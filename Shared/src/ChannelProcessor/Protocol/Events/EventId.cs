namespace AirWare.ChannelProcessor.Protocol.Events
{
    /// <summary>
    /// The id the native event callback passes with each event. The numbers are this project's
    /// own (the CP stand-in follows them); the second block gives the names the IX12 side uses
    /// for the same events.
    /// </summary>
    public enum EventId : byte
    {
        TrimClickChange = 1,
        DebugMessage = 2,
        ThrottleCut = 3,
        ButtonClick = 4,
        CenterReport = 5,
        AirRuntimeData = 6,
        FlightModeChanged = 7,
        PowerDoubleClick = 8,
        AirG3RuntimeData = 9,
        ButtonClickEx = 10,
        TouchEvent = 11,
        OtfEvent = 12,
        PowerButtonEvent = 13,

        TRIM_EVENT = TrimClickChange,
        DEBUG_EVENT = DebugMessage,
        THROTTLE_CUT_EVENT = ThrottleCut,
        BUTTON_CLICK_EVENT = ButtonClick,
        CENTER_REPORT_EVENT = CenterReport,
        RUNTIME_DATA = AirRuntimeData,
        FLIGHT_MODE_CHANGED = FlightModeChanged,
        POWER_DOUBLECLICK = PowerDoubleClick,
        AIR_G3_5_RUNTIME_DATA = AirG3RuntimeData,
        POWER_BUTTON = PowerButtonEvent
    }
}
