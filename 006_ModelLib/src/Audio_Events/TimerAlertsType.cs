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

        Timer1 = TIMER1,
        Timer2 = TIMER2,
        LapTimer = LAPTIMER,
        NULL,
        Timer_Alerts,
        AIRBORNE
    }
}
