using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// The On-The-Fly (OTF) min/max settings interface.
    /// </summary>
    public interface IOtf
    {
        #region Public Interface

        IOtf Clone();

        /// <summary>
        /// The channel input to use as OTF condition, or DEVID.NONE to disable OTF.
        /// </summary>
        DEVID ConditionId { get; set; }

        /// <summary>
        /// The lower OTF adjustment limit.
        /// </summary>
        Int32 Min { get; set; }

        /// <summary>
        /// The upper OTF adjustment limit.
        /// </summary>
        Int32 Max { get; set; }

        #endregion
    }
}
