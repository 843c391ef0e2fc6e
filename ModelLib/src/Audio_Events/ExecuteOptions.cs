namespace ModelLib.Audio_Events
{
    /// <summary>
    /// Starts at 1, so an unset field holds 0, which has no named member.
    /// </summary>
    public enum ExecuteOptions
    {
        INHIBIT = 1,
        EVERY_FLIGHT,
        PER_SENSOR,

        // Names the screens use: never, at every power-up, once per session.
        Inhibit = INHIBIT,
        Off = INHIBIT,
        NoCheck = INHIBIT,
        Every_Flight = EVERY_FLIGHT,
        Always = EVERY_FLIGHT,
        EachTimePowerIsApplied = EVERY_FLIGHT,
        per_Session = PER_SENSOR,
        First = PER_SENSOR,
        FirstTimeIfEnabled = PER_SENSOR
    }
}
