/*
 * Cloneable virtual input with a condition ID, a get-only signed value array, a maximum position
 * and a mode.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface IVirtualInput
    {
        IVirtualInput Clone();
        DEVID ConditionId { get; set; }
        int[] Value { get; }
        uint MaxPos { get; set; }
        uint Mode { get; set; }
    }
}
