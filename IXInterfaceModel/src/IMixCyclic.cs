/*
 * Declares cyclic mix settings that can be cloned. It holds six signed rates named by High or Low
 * and by Ail, Ele or Rud with Thr, plus a condition DEVID with its ActivePositions and a mix name.
 * Each rate has one IOtf named to match it.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{

    public interface IMixCyclic
    {
        IMixCyclic Clone();

        Int32 RateHighAilThr { get; set; }
        Int32 RateLowAilThr { get; set; }
        Int32 RateHighEleThr { get; set; }
        Int32 RateLowEleThr { get; set; }
        Int32 RateHighRudThr { get; set; }
        Int32 RateLowRudThr { get; set; }

        UInt32 ActivePositions { get; set; }

        DEVID ConditionId { get; set; }

        String MixName { get; set; }

        IOtf OtfHighAilThrFuture { get; set; }

        IOtf OtfLowAilThrFuture { get; set; }

        IOtf OtfHighEleThrFuture { get; set; }

        IOtf OtfLowEleThrFuture { get; set; }

        IOtf OtfHighRudThrFuture { get; set; }

        IOtf OtfLowRudThrFuture { get; set; }
    }
}
