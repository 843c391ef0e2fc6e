/*
 * Cloneable group of three signed left values and three signed right values, plus a condition
 * device ID.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface ISubSailArAf
    {
        ISubSailArAf Clone();
        int Left { get; set; }
        int Left1 { get; set; }
        int Left2 { get; set; }
        int Right { get; set; }
        int Right1 { get; set; }
        int Right2 { get; set; }
        DEVID ConditionId { get; set; }
    }
}
