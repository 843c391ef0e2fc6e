/*
 * Declares crackroll settings that can be cloned: speed values for Ail, Ele and Rud together with
 * a condition DEVID and an ActivePositions value.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Crackroll settings interface.
    /// </summary>
    public interface ICrackroll
    {
        #region Public Interface

        ICrackroll Clone();

        UInt32 SpeedAil { get; set; }

        UInt32 SpeedEle { get; set; }

        UInt32 SpeedRud { get; set; }

        /// <summary>
        /// The Pct values are Int32, so unlike the UInt32 Speed values they can hold negative
        /// numbers.
        /// </summary>
        Int32 PctAil { get; set; }

        Int32 PctEle { get; set; }

        Int32 PctRud { get; set; }

        UInt32 ActivePositions { get; set; }

        DEVID ConditionId { get; set; }

        #endregion
    }
}
