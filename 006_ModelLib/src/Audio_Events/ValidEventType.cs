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
        TOUCHEVENT
    }
}
