using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Center report settings interface.
    /// </summary>
    public interface ICenterReport
    {
        #region Public Interface

        ICenterReport Clone();

        /// <summary>
        /// Alarm target.
        /// </summary>
        UInt32 Alarm { get; set; }

        UInt32 Action { get; set; }

        UInt32 PosAlert { get; set; }

        UInt32[] PosAction { get; }

        #endregion
    }
}
