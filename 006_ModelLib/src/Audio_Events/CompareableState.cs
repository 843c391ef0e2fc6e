namespace ModelLib.Audio_Events
{
    /// <summary>
    /// INHIBIT is 0, so a new value defaults to no comparison.
    /// </summary>
    public enum CompareableState
    {
        INHIBIT = 0, Under, OVER, EQUAL
    }
}
