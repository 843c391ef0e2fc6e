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
        TaileronBTwoRud
    }
}
