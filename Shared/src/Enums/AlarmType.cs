namespace Shared.Enums
{
    /// <summary>
    /// Stored as ints, the same numbers as Shared.Models.AlarmType: 2 is a spoken alarm.
    /// </summary>
    public enum AlarmType
    {
        None = 0,
        AlarmAndVoice = 2
    }

    public enum Frequency
    {
        FiveSecond = 2
    }
}
