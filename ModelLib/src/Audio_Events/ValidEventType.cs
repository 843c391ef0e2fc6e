namespace ModelLib.Audio_Events
{
    /// <summary>
    /// Event streams handled by IEvent.GetAssociatedEvent. Any value without its own case falls
    /// back to the button stream.
    /// </summary>
    public enum ValidEventType
    {
        BUTTONCLICKEVENT,
        TRIMCLICKEVENT,
        CENTERTONEEVENT,
        FLIGHTMODEEVENT,
        TELEMETRYEVENT,
        AIRRUNTIMEDATAEVENT,
        CHANNELMONITOREVENT,
        THROTTLECUTEVENT,
        SERVOOUTPUTEVENT,
        TOUCHEVENT,

        // Names the screens use for the streams above.
        Center_Tone = CENTERTONEEVENT,
        Flight_Mode = FLIGHTMODEEVENT,
        State = FLIGHTMODEEVENT,
        Trim = TRIMCLICKEVENT,
        Telemetry = TELEMETRYEVENT,
        Analog_Input = AIRRUNTIMEDATAEVENT,

        /// <summary>The touch report screen's name for the touch stream its reports read.</summary>
        NO_EVENT = TOUCHEVENT,

        // Alerts with no stream of their own, which get the button stream.
        Neither = TOUCHEVENT + 1,
        LINEAR = Neither + 2,
        AudioOutputNone
    }
}
