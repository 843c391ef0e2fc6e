/*
 * Declares flight mode switch settings that can be cloned: switch DEVIDs A to D, two
 * ActivePositions values, and get-only PriorityMode, OutputTable, Speed and Analog arrays.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Flight mode switch settings interface.
    /// </summary>
    public interface IFlightMode
    {
        #region Public Interface

        IFlightMode Clone();

        DEVID SwitchA { get; set; }

        DEVID SwitchB { get; set; }

        DEVID SwitchC { get; set; }

        DEVID SwitchD { get; set; }

        UInt32[] PriorityMode { get; }

        UInt32[] OutputTable { get; }

        UInt32 ActivePositions { get; set; }

        UInt32 PriorityModeActivePositions { get; set; }

        UInt32[] Speed { get; }

        Int32[] Analog { get; }

        #endregion
    }
}
