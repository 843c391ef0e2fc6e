/*
 * Declares a logical switch that can be cloned, built from two switch DEVIDs, A and B, with
 * get-only OutputTable and Position arrays.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Logical switch settings interface.
    /// </summary>
    public interface ILogicalSwitch
    {
        #region Public Interface

        ILogicalSwitch Clone();

        DEVID SwitchA { get; set; }

        DEVID SwitchB { get; set; }

        UInt32[] OutputTable { get; }

        Int32[] Position { get; }

        #endregion
    }
}
