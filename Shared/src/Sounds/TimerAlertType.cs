namespace Shared.Sounds
{
    public enum TimerAlertType
    {
        /// <summary>
        /// Expired is zero, so it is the default when the alert type is unset.
        /// </summary>
        Expired     = 0,    // Timer countdown elapsed
        TimeValue   = 1     // Minute remainder after timer start
    }
}
