/*
 * Event that carries a DEVID condition id and an integer position.
 */
using IXInterface.Constants;

namespace Shared.Events
{
    public class ThrottleCutEvent : GenericCPEvent
    {
        public DEVID ConditionId { get; set; }
        public int Position { get; set; }
    }
}
