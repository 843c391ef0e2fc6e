using Shared.Events;

namespace AirWare.ChannelProcessor
{
    /// <summary>
    /// One message on the channel processor's event streams; the payload's class follows the type.
    /// </summary>
    public class Event
    {
        public EventType Type { get; set; }
        public object Payload { get; set; }
    }
}
