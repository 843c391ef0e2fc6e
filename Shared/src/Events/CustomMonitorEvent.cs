/*
 * Event that adds one integer output value to GenericCPEvent.
 */
namespace Shared.Events
{
    public class CustomMonitorEvent : GenericCPEvent
    {
        public int OutputValue { get; set; }
    }
}
