using System;

namespace Shared.DataStructures.TrimSetup
{
    /// <summary>
    /// Type of control that invoked the trim operation
    /// </summary>
    public enum TrimSetupInvoker
    {
        /// <summary>
        /// Zero is the default value of a field of this type that has not been set.
        /// </summary>
        Undefined   = 0x0,    // Default setting
        Throttle    = 0x1,
        Aileron     = 0x2,
        Elevator    = 0x3,
        Rudder      = 0x4,
        Left        = 0x5,    // Left
        Right       = 0x6,    // Right
        Crossed     = 0x7,
        SxNameThr   = 0x8,
        SxNamePit   = 0x9,
        Gyro        = 0xA,
        Governor    = 0xB
    }

    /// <summary>
    /// Type of function that invoked the trim operation
    /// </summary>
    public enum TrimMode
    {
        /// <summary>
        /// Zero is the default value of a field of this type that has not been set.
        /// </summary>
        Undefined       = 0x0,    // Default setting
        Common          = 0x1,
        FlightMode      = 0x2,
        TwoPosition     = 0x3,
        ThreePosition   = 0x4,
        RightKnob       = 0x5,
        LeftLever       = 0x6,
        RightLever      = 0x7,
        Inhibit         = 0x8,
        LeftTrimDigital = 0x9,
        RightTrimDigital= 0xA,

        /// <summary>
        /// The trim setup screen's names, the values its mode and type choices hold (1 to 7);
        /// None is a trim of none of them.
        /// </summary>
        None = Undefined,
        Normal = Common,
        Flight = FlightMode,
        NumPosUp = TwoPosition,
        NumPosDown = ThreePosition,
        AnalogAuxThr = RightKnob,
        AnalogAuxPit = LeftLever,
        AnalogAuxRud = RightLever
    }
}
