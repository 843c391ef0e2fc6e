using System.ComponentModel;

namespace Shared
{
    /// <summary>
    /// Values are implicit, so the order matters. EleNormal and EleDualRud reuse the descriptions
    /// of Normal and DualRud.
    /// </summary>
    public enum TailType
    {
        [Description("4421-31002")]
        Normal,
        [Description("4422-31003")]
        VTail,
        [Description("4423-31004")]
        VTailB,
        [Description("4424-31005")]
        DualEle,
        [Description("4425-31006")]
        DualRud,
        [Description("4426-31007")]
        DualRudEle,
        [Description("4427-31008")]
        Tailless,
        [Description("4428-31009")]
        EleCanard1R,
        [Description("4429-31010")]
        EleCanard2R,
        [Description("4421-31002")]
        EleNormal,
        [Description("4425-31006")]
        EleDualRud,
        [Description("4430-31011")]
        Taileron,
        [Description("4431-31012")]
        TaileronB,
        [Description("4432-31013")]
        TaileronTwoRud,
        [Description("4433-31014")]
        TaileronBTwoRud,

        /// <summary>
        /// Names the rest of the program uses, numbered on from the members above.
        /// </summary>
        Fullflyelevator = 15,
        HelirCyclicRhPitch,
        HelirRudCtlrAutorotRhPitch,
        HelirStabcAutorotRhPitch,
        HelirStabcRhPitch,
        INV_VEE,
        ONE_INV_V_1,
        ONE_INV_V_2,
        ONE_V_TAIL_1,
        ONE_V_TAIL_2,
        Standard,
        TstabAileron,
        TstabFlap,
        TstabFlapAileron,
        VEE,
        VtailRudder,
        VtailRudderElevon,

        /// <summary>
        /// The same tail types under the names of the channel name tables (by their servos).
        /// </summary>
        Conventional = Normal,
        CentralStabilizer = VTail,
        TwoServo = VTailB,
        TwoServoRh = DualEle,
        TwoServoRudVtail = DualRud,
        FourServo = DualRudEle,
        HelirRudCtrlRhPitch = Taileron,
        HelirCyclicRhPitchRud = TaileronB,
        TwoServoVtail = TaileronTwoRud,
        ThreeServo = TaileronBTwoRud,

        /// <summary>
        /// The same tail types under the names of the dashboard menu's checks: V-tails (V-tail
        /// differential) and tailerons (differential).
        /// </summary>
        VTail_2_Plus_Rudder_2 = VTail,
        VTail_2_Separate_Rudder_2 = VTailB,
        StraightV_4Srv = Taileron,
        CrossedV_4Srv = TaileronB,
        VTail_2_Elevon = TaileronTwoRud,
        Stabilizer_2_Elevon = TaileronBTwoRud,

        /// <summary>
        /// The same tail types under the names of the tail type picker and of the aircraft type
        /// screen's labels (a label names the type whose picker entry has its string, or whose
        /// own string number it bears).
        /// </summary>
        VTailOne = VTail,
        VTailTwo = VTailB,
        DualElevator = DualEle,
        DualRudderOneElevator = DualRud,
        DualElevatorDualRudder = DualRudEle,
        CanardOneRudder = EleCanard1R,
        CanardDualRudder = EleCanard2R,
        TailerionOne = Taileron,
        TailerionTwo = TaileronB,
        TailerionOneDualRudder = TaileronTwoRud,
        TailerionTwoDualRudder = TaileronBTwoRud,
        StraightTail = Normal,
        Vtail = VTail,
        Ntail = VTailB,
        Canardrudder = DualEle,
        Sailplane = DualRudEle,
        TwoAil = EleCanard1R,
        TwoAilLeftRight = EleCanard2R,
        DualRudd = EleNormal,
        SafeSailplane = DualRud
    }
}
