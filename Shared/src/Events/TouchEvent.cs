/*
 * Event that carries a DEVID touch id, its position and a switch position.
 */
using IXInterface.Constants;

namespace Shared.Events
{
    public class TouchEvent : GenericCPEvent
    {
        public DEVID TouchId { get; set; }
        public int Position { get; set; }
        public int SwitchPosition { get; set; }
    }
}
