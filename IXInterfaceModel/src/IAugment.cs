/*
 * Declares an augment curve record that can be cloned. It ties an analog DEVID and a condition
 * DEVID, with an ActivePositions value, to signed low and high ends for both input and output.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Augment curve settings interface.
    /// </summary>
    public interface IAugment
    {
        #region Public Interface

        IAugment Clone();

        DEVID AnalogId { get; set; }

        DEVID ConditionId { get; set; }

        UInt32 ActivePositions { get; set; }

        Int32 InputLowEnd { get; set; }

        Int32 InputHighEnd { get; set; }

        Int32 OutputLowEnd { get; set; }

        Int32 OutputHighEnd { get; set; }

        #endregion
    }
}
