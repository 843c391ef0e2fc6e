/*
 * Declares swashplate mix settings that can be cloned: four signed rates, high and low for AilEle
 * and EleAil, one condition DEVID with ActivePositions, a mix name, and one IOtf named after each
 * rate.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{

    public interface IMixSwashPlate
    {
        IMixSwashPlate Clone();

        Int32 RateHighAilEle { get; set; }

        Int32 RateLowAilEle { get; set; }

        Int32 RateHighEleAil { get; set; }
        Int32 RateLowEleAil { get; set; }
        UInt32 ActivePositions { get; set; }

        DEVID ConditionId { get; set; }

        String MixName { get; set; }

        IOtf OtfHighAilEleFuture { get; set; }

        IOtf OtfLowAilEleFuture { get; set; }

        IOtf OtfHighEleAilFuture { get; set; }

        IOtf OtfLowEleAilFuture { get; set; }
    }
}
