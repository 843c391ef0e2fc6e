/*
 * Event that adds one integer flight mode to GenericCPEvent.
 */
namespace Shared.Events
{
    public class FlightModeEvent : GenericCPEvent
    {
        public int FlightMode { get; set; }
    }
}
