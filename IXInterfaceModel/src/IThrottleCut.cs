/*
 * Cloneable throttle cut settings: a cut switch ID, signed percent, ramp speed, active positions,
 * a stick reset value and an IOtf entry.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface IThrottleCut
    {
        IThrottleCut Clone();
        DEVID CutSwitchId { get; set; }
        int Percent { get; set; }
        uint RampSpeed { get; set; }
        uint ActivePositions { get; set; }
        uint ForceStickRst { get; set; }
        IOtf OtfFuture { get; set; }
    }
}
