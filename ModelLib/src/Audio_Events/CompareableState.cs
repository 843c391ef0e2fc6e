namespace ModelLib.Audio_Events
{
    /// <summary>
    /// INHIBIT is 0, so a new value defaults to no comparison.
    /// </summary>
    public enum CompareableState
    {
        INHIBIT = 0, Under, OVER, EQUAL,

        // Names the screens use: below a threshold (or a minimum) is Under, above one (or a
        // maximum) is OVER, a matching switch state is EQUAL.
        kInhibit = INHIBIT,
        kActiveWhenSignalIsUnder = Under,
        UnderCondition = Under,
        BelowThresh = Under,
        BELOW_EQUALS = Under,
        InputLessThanThreshold = Under,
        LessThan = Under,
        Less_Than = Under,
        less_than = Under,
        LessThen = Under,
        LESS_THAN = Under,
        Min = Under,
        MIN = Under,
        Minimum = Under,
        MinState = Under,
        kActiveWhenSignalIsOver = OVER,
        OverCondition = OVER,
        AboveThresh = OVER,
        ABOVE_EQUALS = OVER,
        InputGreaterthanThrashold = OVER,
        GreaterThan = OVER,
        Greater_Than = OVER,
        Greater_than = OVER,
        GreaterThen = OVER,
        GREATER_THAN = OVER,
        Max = OVER,
        MAX = OVER,
        Maximum = OVER,
        MaxState = OVER,
        InputIsEqualtoThreshold = EQUAL,
        StateEqualto = EQUAL,
        Switch = EQUAL,

        // The telemetry warnings' names for the state that is fine: below a maximum (a warning
        // when over) and above a minimum (a warning when under).
        StateLessthan = OVER,
        StateMorethan = Under
    }
}
