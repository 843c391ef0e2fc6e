/*
 * Event that adds a PwrClickType click kind to GenericCPEvent.
 */
namespace Shared.Events
{
    public class PowerButtonEvent : GenericCPEvent
    {
        public PwrClickType ClickType { get; set; }
    }
}
