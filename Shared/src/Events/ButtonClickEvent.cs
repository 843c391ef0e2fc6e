using IXInterface.Constants;

namespace Shared.Events
{
    /// <summary>
    /// A switch or button moved to Position; a flight mode change is also sent as a click on the
    /// flight-mode device.
    /// </summary>
    public class ButtonClickEvent : GenericCPEvent
    {
        public DEVID Button { get; set; }
        public int Position { get; set; }
    }
}
