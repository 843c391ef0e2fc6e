namespace ModelLib.Audio_Events
{
    /// <summary>
    /// Marks the parts of an alert that decide when it fires.
    /// </summary>
    public interface ICondition
    {
    }
}
