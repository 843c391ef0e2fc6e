namespace Shared.Models
{
    /// <summary>
    /// Stored as the int of a (label, value) pair; 2 is a spoken (voice) alarm.
    /// </summary>
    public enum AlarmType
    {
        Voice = 2
    }

    /// <summary>
    /// Repeat option index: 2 repeats every five seconds.
    /// </summary>
    public enum AlarmFrequency
    {
        Sec5 = 2
    }
}
