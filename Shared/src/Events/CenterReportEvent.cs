using IXInterface.Constants;

namespace Shared.Events
{
    /// <summary>
    /// Stick reached its centre.
    /// </summary>
    public class CenterReportEvent : GenericCPEvent
    {
        public DEVID Stick { get; set; }
    }
}
