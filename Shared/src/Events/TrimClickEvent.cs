namespace Shared.Events
{
    /// <summary>
    /// TrimId is a Shared.DataStructures.Trim value.
    /// </summary>
    public class TrimClickEvent : GenericCPEvent
    {
        public byte TrimId { get; set; }
        public int Position { get; set; }
        public int ClicksAwayFromZero { get; set; }
        public int PercentAwayFromZero { get; set; }
    }
}
