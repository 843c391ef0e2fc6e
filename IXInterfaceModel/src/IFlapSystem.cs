using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// The flap system (flaps with elevator and aileron compensation) interface.
    /// </summary>
    public interface IFlapSystem
    {
        #region Public Interface

        IFlapSystem Clone();

        DEVID AnalogId { get; set; }

        DEVID ConditionId { get; set; }

        DEVID TrimId { get; set; }

        /// <summary>
        /// Speed and the three target arrays are indexed in parallel, one entry per flap position.
        /// </summary>
        UInt32[] Speed { get; }

        Int32[] FlapTarget { get; }
        Int32[] ElevatorTarget { get; }
        Int32[] AileronTarget { get; }

        /// <summary>
        /// The flap curve.
        /// </summary>
        ICurve Curve { get; }

        /// <summary>
        /// The aileron compensation curve.
        /// </summary>
        ICurve CurveAileron { get; }

        /// <summary>
        /// The elevator compensation curve.
        /// </summary>
        ICurve CurveFlap { get; }

        IOtf OtfFlap { get; set; }

        IOtf OtfElev { get; set; }

        IOtf OtfAileron { get; set; }

        #endregion
    }
}
