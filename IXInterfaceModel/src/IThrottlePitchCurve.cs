/*
 * Cloneable curve mix settings with analog, condition and trimmer device IDs, a delay, a mix name,
 * an IOtf entry and active positions.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface IThrottlePitchCurve
    {
        IThrottlePitchCurve Clone();
        DEVID AnalogId { get; set; }
        DEVID ConditionId { get; set; }
        DEVID TrimmerId { get; set; }
        /// <summary>
        /// AssignedCurve and Curve are get-only, so the arrays themselves cannot be replaced,
        /// though their elements can still be assigned.
        /// </summary>
        uint[] AssignedCurve { get; }
        ICurve[] Curve { get; }
        uint TrimActiveMask { get; set; }
        uint Delay { get; set; }
        string MixName { get; set; }
        IOtf OtfFuture { get; set; }
        uint ActivePositions { get; set; }
    }
}
