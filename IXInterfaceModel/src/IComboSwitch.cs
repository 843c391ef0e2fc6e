/*
 * Declares a combo switch that can be cloned: two condition DEVIDs, each with its own
 * ActivePositions value, plus a UInt32 Relation between them.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Combo switch settings interface.
    /// </summary>
    public interface IComboSwitch
    {
        #region Public Interface

        IComboSwitch Clone();

        DEVID ConditionId1 { get; set; }

        DEVID ConditionId2 { get; set; }

        UInt32 Relation { get; set; }

        UInt32 ActivePositions1 { get; set; }

        UInt32 ActivePositions2 { get; set; }

        #endregion
    }
}
