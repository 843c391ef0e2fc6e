namespace ModelLib.Audio_Events
{
    /// <summary>
    /// TIMER1 is the default value.
    /// </summary>
    public enum TimerAlertsType
    {
        TIMER1,
        TIMER2,
        LAPTIMER,

        // The alert screens' names for the same reports: timer 1's (NULL), timer 2's (AIRBORNE)
        // and the lap timer's (Timer_Alerts).
        Timer1 = TIMER1,
        Timer2 = TIMER2,
        LapTimer = LAPTIMER,
        NULL = TIMER1,
        Timer_Alerts = LAPTIMER,
        AIRBORNE = TIMER2
    }
}
