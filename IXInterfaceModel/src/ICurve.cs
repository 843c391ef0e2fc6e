using System;
using IXInterface.SupportStructs;

namespace IXInterface.Model
{
    /// <summary>
    /// Curve settings interface.
    /// </summary>
    public interface ICurve
    {
        #region Public Interface

        ICurve Clone();

        /// <summary>
        /// Points gives how many entries of XValues and YValues are in use.
        /// </summary>
        UInt32 Points { get; set; }

        Int32[] XValues { get; }

        Int32[] YValues { get; }

        /// <summary>
        /// Converts to and from the Curve support struct.
        /// </summary>
        Curve ToSupportCurve();

        void FromSupportCurve(Curve curve);

        /// <summary>
        /// Used specifically for cubic spline rates, this indicates if
        /// the cubic spline is active. If the cp does not support cubic
        /// a false value will always be returned.
        /// </summary>
        bool SplineActive { get; set; }

        /// <summary>
        /// Read alongside SplineActive and ShowCurved.
        /// </summary>
        UInt32 CurveMode { get; set; }

        /// <summary>
        /// Used specifically for cubic spline rates, this indicates to
        /// the UI if these points should be named DRP # or referenced as
        /// curve points.
        /// </summary>
        bool ShowCurved { get; set; }

        IAugment Augment { get; }

        #endregion
    }
}
