/*
 * Declares a generic curve that can be cloned: an analog DEVID with a get-only ICurve that cannot
 * be replaced.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Generic curve settings interface.
    /// </summary>
    public interface IGenCurve
    {
        #region Public Interface

        IGenCurve Clone();

        DEVID AnalogId { get; set; }

        ICurve Curve { get; }

        #endregion
    }
}
