/*
 * Declares ThrDelay and Growth arrays that can be cloned, each paired with its own IOtf limit
 * object.
 */
using System;

namespace IXInterface.Model
{

    public interface IFlightModeDelays
    {
        IFlightModeDelays Clone();

        UInt32[] ThrDelay { get; }

        UInt32[] Growth { get; }

        IOtf OtfThrDelayFuture { get; set; }

        IOtf OtfGrowthFuture { get; set; }

    }
}
