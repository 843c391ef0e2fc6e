namespace Shared.DataStructures
{
    /// <summary>
    /// The values are byte-sized. Members without a value count up from the one before, so
    /// TrimAileron is 0x97 and TrimGovernor is 0x9F.
    /// </summary>
    public enum GlobalDeviceId : byte
    {
        SxNameThr = 0x01,

        SxNamePit = 0x06,
        TrimThrottle = 0x96,
        TrimAileron,
        TrimElevator,
        TrimRudder,
        TrimLeft,
        TrimRight,
        TrimFlap,
        TrimPitch,
        TrimGyro,
        TrimGovernor,

        /// <summary>
        /// This block restarts at 0xA2, leaving 0xA0 and 0xA1 unused. TrimSliderB ends up as 0xA5.
        /// </summary>
        TrimLeftKnob = 0xA2,
        TrimRightKnob,
        TrimSliderA,
        TrimSliderB,
    }
    /// <summary>
    /// Trim numbers are separate from GlobalDeviceId and TrimBitMask. Converting between them needs
    /// a mapping, not a cast.
    /// </summary>
    public enum Trim
    {
        Undefined = 0,
        Throttle = 1,
        Aileron = 2,
        Elevator = 3,
        Rudder = 4,
        Left = 5,
        Right = 6,
        Flap = 7,
        Pitch = 8,
        Gyro = 9,
        Governor = 10,
        LeftHor = 11,
        RightHor = 12,
        SxNamePit = 13,
        SxNameThr = 14,

        /// <summary>
        /// The names the channel processors and the screens use. TrimN is trim number N of the list above
        /// (the four stick trims, then Left, Right, ...); Aux1 to Aux4 are the side trims Left, Right,
        /// LeftHor and RightHor. The RevE_TRA_* names are the trims by their logical places in the trim
        /// map of the trim monitor (TELE_DEVICE_TRIM_*): L_V throttle, L_H aileron, R_V elevator, R_H
        /// rudder, L and R the side trims, L_A and R_A the horizontal ones.
        /// </summary>
        RevE_TRA_TRIM_L = Left,
        RevE_TRA_TRIM_L_A = LeftHor,
        RevE_TRA_TRIM_L_H = Aileron,
        RevE_TRA_TRIM_L_V = Throttle,
        RevE_TRA_TRIM_R = Right,
        RevE_TRA_TRIM_R_A = RightHor,
        RevE_TRA_TRIM_R_H = Rudder,
        RevE_TRA_TRIM_R_V = Elevator,
        Trim_Pitch = 23,
        Trim_Pitch_tw,
        Trim_Roll,
        Trim_Roll_tw,
        Aile = Aileron,
        Aux1 = Left,
        Aux2 = Right,
        Aux3 = LeftHor,
        Aux4 = RightHor,
        None = Undefined,
        Trim1 = Throttle,
        Trim2 = Aileron,
        Trim3 = Elevator,
        Trim4 = Rudder,
        Trim5 = Left,
        Trim6 = Right,
        Trim7 = Flap,
        Trim8 = Pitch,
        Trim9 = Gyro,
        Trim10 = Governor,
        Trim11 = LeftHor,
        Trim12 = RightHor,
        TrimInvalid = Undefined
    }

    /// <summary>
    /// Each member is a single bit, so several trims can be combined with bitwise OR. For example,
    /// Aileron|Elevator gives 0x0006.
    /// </summary>
    public enum TrimBitMask
    {
        Throttle        = 0x0001,
        Aileron         = 0x0002,
        Elevator        = 0x0004,
        Rudder          = 0x0008,
        Left            = 0x0010,
        Right           = 0x0020,
        Flap            = 0x0040,
        Pitch           = 0x0080,
        Gyro            = 0x0100,
        Governor        = 0x0200,
        LeftTop         = 0x0400,
        RightTop        = 0x0800,
        /// <summary>
        /// A zero value adds nothing when ORed into a mask and always fails a bitwise test.
        /// </summary>
        SxNameThr       = 0x0000, // Invalid in masking. Valid trim types only
        /// <summary>
        /// 0xFFFF sets every defined bit, so a bitwise test against it matches every trim.
        /// </summary>
        SxNamePit       = 0xFFFF, // Invalid in masking. Valid trim types only

        /// <summary>
        /// The names the trim setup screen uses for the same bits; AuxThr and AuxPit are the top levers.
        /// </summary>
        Aile = Aileron,
        AuxPit = RightTop,
        AuxThr = LeftTop,
        Elev = Elevator,
        Rudd = Rudder
    }
}
