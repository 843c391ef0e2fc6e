/*
 * Declares an IPMix record that can be cloned: source, condition, trim and output DEVIDs,
 * ActivePositions, a mix name, two IOtf limits, a combo switch, and AssignedCurve, Curve and Speed
 * arrays.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{

    public interface IPMix
    {
        IPMix Clone();

        DEVID AnalogId { get; set; }

        DEVID ConditionId { get; set; }

        DEVID TrimId { get; set; }

        /// <summary>
        /// The output destination of this mix.
        /// </summary>
        DEVID OutChan { get; set; }

        UInt32 ActivePositions { get; set; } 

        String MixName { get; set; }

        IOtf OtfY0 { get; set; }

        IOtf OtfY2 { get; set; }

        /// <summary>
        /// Combo has no setter, so an IPMix cannot be given a different IComboSwitch object through
        /// this interface.
        /// </summary>
        IComboSwitch Combo { get; }

        UInt32[] AssignedCurve { get; }

        ICurve[] Curve { get; }

        UInt32[] Speed { get; } 
    }
}
