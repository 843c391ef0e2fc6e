/*
 * Same as IThrottleCut but without the ramp speed, stick reset and IOtf members.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface IThrottleKill
    {
        IThrottleKill Clone();
        DEVID CutSwitchId { get; set; }
        int Percent { get; set; }
        uint ActivePositions { get; set; }
    }
}
