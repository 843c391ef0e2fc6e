namespace Shared.Events
{
    /// <summary>
    /// Progress runs from 0 to 1.
    /// </summary>
    public class UpdateProgressEvent : GenericCPEvent
    {
        public float Progress { get; set; }
    }
}
