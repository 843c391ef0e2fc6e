/*
 * Declares RaeMix settings that can be cloned: analog and condition DEVIDs with ActivePositions,
 * and four signed FpPercent values for aileron and elevator, each in a plain form and a Right
 * form. It also holds a mix name and one IOtf named after each FpPercent value.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Rudder to aileron (RAE) mix settings interface.
    /// </summary>
    public interface IRaeMix
    {
        #region Public Interface

        IRaeMix Clone();

        DEVID AnalogId { get; set; }

        DEVID ConditionId { get; set; }

        UInt32 ActivePositions { get; set; }

        Int32 FpPercentAileron { get; set; }

        Int32 FpPercentElevator { get; set; }

        Int32 FpPercentAileronRight { get; set; }

        Int32 FpPercentElevatorRight { get; set; }

        String MixName { get; set; }

        IOtf OtfAileron { get; set; }

        IOtf OtfElevator { get; set; }

        IOtf OtfAileronRight { get; set; }

        IOtf OtfElevatorRight { get; set; }

        #endregion
    }
}
