using System.ComponentModel;
namespace Shared
{
    /// <summary>
    /// Normal through DualEle use the same description strings as the first four TailType members.
    /// </summary>
    public enum SailPlaneTailType
    {
        [Description("4421-31002")]
        Normal,
        [Description("4422-31003")]
        VTail,
        [Description("4423-31004")]
        VTailB,
        [Description("4424-31005")]
        DualEle,

        /// <summary>
        /// The same tail types under the names of the channel name tables.
        /// </summary>
        Conventional = Normal,
        TwoServo = VTailB,
        TwoServoRh = DualEle
    }

    /// <summary>
    /// A sailplane's SubTypeC: 0 is a glider with no motor; a motor glider holds its motor switch.
    /// </summary>
    public enum SailPlaneSubType
    {
        Glider = 0
    }

    /// <summary>
    /// Values are fixed and skip 2 to 4, so members cannot be renumbered.
    /// </summary>
    public enum SailPlaneWingType
    {
        [Description("2153-3698")]
        Servo = 0,
        [Description("2154-3699")]
        DualAil = 1,
        [Description("2158-3703")]
        TwoAilOneFlap = 5,
        [Description("2159-18057")]
        TwoAilTwoFlap = 6,
        [Description("2160-18056")]
        FourAilTwoFlap = 7,

        /// <summary>
        /// Names the rest of the program uses, numbered on from the members above.
        /// </summary>
        TwoPlusAileron = 8,
        TwoPlusAileronWithFlaperons,
        TwoPlusFlaperons,
        TwoPlusFlaps,

        /// <summary>
        /// The same wing types under the names of the channel name tables, in the order above.
        /// </summary>
        Conventional = Servo,
        Dual = DualAil,
        DualSplit = TwoAilOneFlap,
        Quad = TwoAilTwoFlap,
        QuadFlap = FourAilTwoFlap,

        /// <summary>
        /// The same wing types under the names of the dashboard menu's check for two or more ailerons.
        /// </summary>
        SailPlaneTwoPlusAil = DualAil,
        SailPlaneFourPlusAil = TwoAilOneFlap,
        SailPlaneSixPlusAil = TwoAilTwoFlap,
        SailPlaneEightPlusAil = FourAilTwoFlap,

        /// <summary>
        /// The same wing types under the names of the sailplane type screen's labels (each label's
        /// string is the wing type picker's name of the type).
        /// </summary>
        Unset = Servo,
        Standard = DualAil,
        HStabWing = TwoAilOneFlap,
        TwoAileron = TwoAilTwoFlap,
        FourAileron = FourAilTwoFlap,

        /// <summary>
        /// The same wing types under the names of the checks of the mixing list (two or more
        /// ailerons, by their types' numbers), the camber, differential and elevator-to-flap
        /// screens (one aileron servo, two, with one or two flaps, four ailerons with tips).
        /// </summary>
        TWO_PLUS_AILRON = DualAil,
        FIVE_PLUS_AILRON = TwoAilOneFlap,
        SIX_PLUS_AILRON = TwoAilTwoFlap,
        SEVEN_PLUS_AILRON = FourAilTwoFlap,
        One_Servo_Aileron = Servo,
        Two_Servo_Aileron = DualAil,
        Two_Aileron_One_Flap = TwoAilOneFlap,
        Seven_Servo_Aileron = FourAilTwoFlap,
        Camber_Flaperon = TwoAilOneFlap,
        Camber_Tiperon = TwoAilTwoFlap,
        Camber_4Ail = FourAilTwoFlap,
        Flap = TwoAilOneFlap,
        Flaperon = TwoAilTwoFlap,
        DualFlapAilMix = TwoAilOneFlap,
        DualFlapDual = TwoAilTwoFlap,
        DualFlapFourAileron = FourAilTwoFlap
    }

    /// <summary>
    /// Values are implicit, starting with Normal = 0, so inserting a member shifts every later one.
    /// </summary>
    public enum SwashType
    {
        Normal,
        SwashType2_180,
        SwashType3_90,
        SwashType3_120,
        SwashType3_135,
        SwashType3_140,
        SwashType4_90
    }
}
