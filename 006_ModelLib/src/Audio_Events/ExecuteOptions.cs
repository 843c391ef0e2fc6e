namespace ModelLib.Audio_Events
{
    /// <summary>
    /// Starts at 1, so an unset field holds 0, which has no named member.
    /// </summary>
    public enum ExecuteOptions
    {
        INHIBIT = 1,
        EVERY_FLIGHT,
        PER_SENSOR
    }
}
