/*
 * Describes one servo output's settings: device IDs for its source, condition and trim, speeds,
 * sub-trim, travel and absolute limits, a reverse value, names and a balance curve.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface IServo
    {
        IServo Clone();
        DEVID SourceId { get; set; }
        DEVID ConditionId { get; set; }
        uint ActivePositions { get; set; }
        uint Speed { get; set; }
        uint SpeedDown { get; set; }
        int SubTrim { get; set; }
        int TravelLimitHigh { get; set; }
        int TravelLimitLow { get; set; }
        uint Reverse { get; set; }
        ChName Name { get; set; }
        uint AbsLimitHigh { get; set; }
        uint AbsLimitLow { get; set; }
        VSourceId VSource { get; set; }
        DEVID TrimId { get; set; }
        uint UseManualName { get; set; }
        string NameShort { get; set; }
        string NameLong { get; set; }
        /// <summary>
        /// Only a getter is declared, so callers using this interface cannot swap in a different
        /// curve object.
        /// </summary>
        ICurve Balance { get; }
        int InhPosition { get; set; }
    }
}
