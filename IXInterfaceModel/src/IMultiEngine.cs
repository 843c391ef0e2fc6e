/*
 * Declares multi-engine settings that can be cloned: an engine count, two start-lock DEVIDs, start
 * mode and all-engine position values, and a get-only IEngine array.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Multiple engine settings interface.
    /// </summary>
    public interface IMultiEngine
    {
        #region Public Interface

        IMultiEngine Clone();

        /// <summary>
        /// NumEngines can be set, but the Engine array itself cannot be replaced through this
        /// interface.
        /// </summary>
        UInt32 NumEngines { get; set; }

        DEVID StartLockA { get; set; }

        DEVID StartLockB { get; set; }

        UInt32 StartMode { get; set; }

        UInt32 AllEnginePos { get; set; }

        IEngine[] Engine { get; }

        #endregion
    }
}
