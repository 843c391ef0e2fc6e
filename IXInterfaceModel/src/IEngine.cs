/*
 * Declares the settings of one engine, held in IMultiEngine.Engine, that can be cloned: trim and
 * analog DEVIDs, signed StartHold and TrimValue numbers, and short and long names.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Engine settings interface.
    /// </summary>
    public interface IEngine
    {
        #region Public Interface

        IEngine Clone();

        DEVID TrimId { get; set; }

        DEVID AnalogId { get; set; }

        Int32 StartHold { get; set; }

        Int32 TrimValue { get; set; }

        String NameShort { get; set; }

        String NameLong { get; set; }

        #endregion
    }
}
