/*
 * Cloneable record that pairs a source device ID with unsigned Active and ControlMask values.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface ITweaker
    {
        ITweaker Clone();
        DEVID SourceId { get; set; }
        uint Active { get; set; }
        uint ControlMask { get; set; }
    }
}
