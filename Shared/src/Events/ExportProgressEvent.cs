namespace Shared.Events
{
    /// <summary>
    /// Only the last report (Progress 1) carries the exported file in FileData.
    /// </summary>
    public class ExportProgressEvent : GenericCPEvent
    {
        public float Progress { get; set; }
        public int ErrStatus { get; set; }
        public byte[] FileData { get; set; }
    }
}
