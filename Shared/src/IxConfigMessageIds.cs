namespace Shared
{
    public enum VectorId
    {
        /// <summary>
        /// Values are not contiguous: the low block counts up from zero, and the rest jump to
        /// higher codes. Other code may depend on these numbers, so a member must not be
        /// renumbered.
        /// </summary>
        Throttle = 0b000000,
        Aileron  = 0b000001, // Aeleron
        Elevator = 0b000010,
        Rudder   = 0b000011,
        Gear     = 0b000100,
        Pitch    = 0b000101, // Collective
        /// <summary>
        /// Auxiliary1 has the same value as Pitch. Casting 0b000101 back to this enum can give
        /// either name, and a switch cannot use both as separate cases.
        /// </summary>
        Auxiliary1 = 0b000101,
        Auxiliary2 = 0b000110,
        Auxiliary3 = 0b000111,
        Auxiliary4 = 0b001000,
        Auxiliary5 = 0b001001,
        Auxiliary6 = 0b001010,
        Auxiliary7 = 0b001011,

        Flap           = 0b101001,
        RightKnob      = 0b101011,
        SliderA        = 0b101100,
        SliderB        = 0b101101,
        Spoiler        = 0b110010,
        SwitchA        = 0b110110,
        SwitchB        = 0b110111,
        SwitchC        = 0b111000,
        SwitchD        = 0b111001,
        SwitchE        = 0b111010,
        SwitchF        = 0b111011,
        SwitchG        = 0b111100,
        SwitchH        = 0b111101,
        SwitchI        = 0b111110,
        /// <summary>
        /// From here the literals need more than six bits, and from Sequencer6B more than seven.
        /// The enum is int-backed, so none of them are truncated.
        /// </summary>
        SwitchTrainer  = 0b1001100,
        Sequencer1A    = 0b1110101,
        Sequencer1B    = 0b1110110,
        Sequencer2A    = 0b1110111,
        Sequencer2B    = 0b1111000,
        Sequencer3A    = 0b1111001,
        Sequencer3B    = 0b1111010,
        Sequencer4A    = 0b1111011,
        Sequencer4B    = 0b1111100,
        Sequencer5A    = 0b1111101,
        Sequencer5B    = 0b1111110,
        Sequencer6A    = 0b1111111,
        Sequencer6B    = 0b10000000,
        Sequencer7A    = 0b10000001,
        Sequencer7B    = 0b10000010,
        Sequencer8A    = 0b10000011,
        Sequencer8B    = 0b10000100,
        LeftTrim       = 0b10001001,
        RightTrim      = 0b10001010,
        FlightMode     = 0b10010100,

        /// <summary>
        /// The sequencer outputs, A and B side of sequencers 1 to 8 (the sequencer screen gives a
        /// channel one as its source): each is the virtual source of the same output.
        /// </summary>
        ThrottleA2Ch = (int)IXInterface.Constants.VSourceId.VRSEQA,
        ThrottleB2Ch = (int)IXInterface.Constants.VSourceId.VRSEQB,
        AileronA2Ch = (int)IXInterface.Constants.VSourceId.VRSEQC,
        AileronB2Ch = (int)IXInterface.Constants.VSourceId.VRSEQD,
        ElevatorA2Ch = (int)IXInterface.Constants.VSourceId.VRSEQE,
        ElevatorB2Ch = (int)IXInterface.Constants.VSourceId.VRSEQF,
        RudderA2Ch = (int)IXInterface.Constants.VSourceId.VRSEQG,
        RudderB2Ch = (int)IXInterface.Constants.VSourceId.VRSEQH,
        FlapA2Ch = (int)IXInterface.Constants.VSourceId.VRSEQI,
        FlapB2Ch = (int)IXInterface.Constants.VSourceId.VRSEQJ,
        TailPitchA2Ch = (int)IXInterface.Constants.VSourceId.VRSEQK,
        TailPitchB2Ch = (int)IXInterface.Constants.VSourceId.VRSEQL,
        MixA2Ch = (int)IXInterface.Constants.VSourceId.VRSEQM,
        MixB2Ch = (int)IXInterface.Constants.VSourceId.VRSEQN,
        CamberA2Ch = (int)IXInterface.Constants.VSourceId.VRSEQO,
        CamberAB2Ch = (int)IXInterface.Constants.VSourceId.VRSEQP
    }

    public enum VideoTxId : byte
    {
        Channel = 0x1,
        Band    = 0x2,
        Power   = 0x3,
        RacePit = 0x4,
        /// <summary>
        /// Record is a flag-like high bit (0x80). The low values 1 to 4 select a setting.
        /// </summary>
        Record = 0x80
    }
    public enum VideoTxSubId : byte
    {
        Record = 0x80
    }

    public enum WingType
    {
        /// <summary>
        /// Each Description holds two numbers joined by a hyphen, not display text. Code that reads
        /// these attributes must split the string rather than show it.
        /// </summary>
        [global::System.ComponentModel.Description("2153-3698")]
        Normal = 0,
        [global::System.ComponentModel.Description("2154-3699")]
        DualAil = 1,
        [global::System.ComponentModel.Description("2155-3700")]
        Flaperon = 2,
        [global::System.ComponentModel.Description("2156-3701")]
        OneAilOneFlap = 3,
        [global::System.ComponentModel.Description("2157-3702")]
        OneAilTwoFlap = 4,
        [global::System.ComponentModel.Description("2158-3703")]
        TwoAilOneFlap = 5,
        [global::System.ComponentModel.Description("2159-18057")]
        TwoAilTwoFlap = 6,  // ?302/315?
        [global::System.ComponentModel.Description("2160-18056")]
        Elevon = 7,
        [global::System.ComponentModel.Description("2161-20278")]
        ElevonB = 8,
        [global::System.ComponentModel.Description("2162-21799")]
        FourAil = 9,    // #307
        [global::System.ComponentModel.Description("2163-22834")]
        SixAil = 10,    // #318 / #321

        /// <summary>
        /// Names the rest of the program uses, numbered on from the members above.
        /// </summary>
        DualAilerons = 11,
        DualAileronsFlap,
        DualAileronsFlapAileron,
        DualAileronsFlaperon,
        DualAileronsFlaps,
        DualFlaperons,
        DualFlaperonsAileron,
        DualFlaperonsFlap,
        DualFlaperonsFlapAileron,
        DualFlaperonsFlaps,
        Flap4ail1,
        Four_Aileron,
        FourAileron_Flaps,
        SailPlaneSixPlusAil,
        STANDARD_DELTA_W_ELEVON,
        STANDARD_WING_DELTA,
        Two_Aileron_Flaps,
        WING_A1_2AIL_4FLAP,
        WING_A1_2AIL_4FLAP_CH8,
        WING_A1_2AIL_4FLAP_CH9,
        WING_A1_4AIL_2FLAP,
        WING_A1_4AIL_4FLAP,
        WING_A1_EXT_2AIL_4FLAP,
        WING_A1_EXT_4AIL_4FLAP,
        WingType_4Servo = FourAil,
        WingType_6Servo = SixAil,

        /// <summary>
        /// The same wing types under the names of the channel name tables, in the order above.
        /// </summary>
        Conventional = Normal,
        ConventionalFlap = DualAil,
        Dual = Flaperon,
        DualSplit = OneAilOneFlap,
        DualSplitFlap = OneAilTwoFlap,
        DualSplitFlapHelper = TwoAilOneFlap,
        Quad = TwoAilTwoFlap,
        QuadFlap = Elevon,
        QuadFlaps = ElevonB,
        QuadAilerons = FourAil,
        QuadFlapsHelper = SixAil,

        /// <summary>
        /// The same wing types under the names of the dashboard menu's checks: two or more ailerons
        /// (differential), flaps (flap system), or both.
        /// </summary>
        Aileron2 = DualAil,
        DELTA_2_AIL = Elevon,
        ModelSailPlane2 = ElevonB,
        Flaperon2 = Flaperon,
        Flap2Ail2 = TwoAilOneFlap,
        Flap3Ail2 = TwoAilTwoFlap,
        SailPlaneTwoPlusAil = FourAil,
        SailPlaneFourPlusAil = SixAil,
        Flap2ail1 = OneAilOneFlap,
        Flap3ail1 = OneAilTwoFlap,
        // and of the mixing list's check for the elevator-to-flap mix (two flaps)
        WING_A1_2FLAP = OneAilTwoFlap,
        WING_A1_2AIL_2FLAP = TwoAilTwoFlap,

        /// <summary>
        /// The same wing types under the names of the wing type picker (in the types' order) and
        /// of the aircraft type screen's labels (their strings' numbers are the types' own).
        /// </summary>
        DualAileron = DualAil,
        OneAileronOneFlap = OneAilOneFlap,
        OneAileronTwoFlaps = OneAilTwoFlap,
        TwoAileronOneFlap = TwoAilOneFlap,
        TwoAileronTwoFlaps = TwoAilTwoFlap,
        FourAileron = FourAil,
        SixAileronOneFlap = SixAil,
        Delta = DualAil,
        Biwing = Flaperon,
        Canard = OneAilOneFlap,
        Flyingwing = OneAilTwoFlap,
        Dualaileron = TwoAilOneFlap,
        Announniaca = TwoAilTwoFlap,
        SelectableFlaps = Elevon,
        AutoFlaps = ElevonB,
        Quadailerons = FourAil,
        QuadaileronsNoElevFlaps = SixAil
    }
}
