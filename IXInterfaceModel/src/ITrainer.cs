/*
 * Cloneable trainer settings: type, condition ID, mode values, mix ratio, destination slot and
 * condition ID arrays, override, active positions, wireless and bind values and a 64-bit WltGUId.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface ITrainer
    {
        ITrainer Clone();
        uint Type { get; set; }
        DEVID ConditionId { get; set; }
        uint MixOrNormal { get; set; }
        /// <summary>
        /// MixRatio, DestSlot and ConditionIdF have only getters, so callers fill the existing
        /// arrays instead of assigning new ones.
        /// </summary>
        int[] MixRatio { get; }
        uint[] DestSlot { get; }
        DEVID[] ConditionIdF { get; }
        uint MasterOverride { get; set; }
        uint ActivePositions { get; set; }
        uint Wireless { get; set; }
        uint BindType { get; set; }
        ulong WltGUId { get; set; }
    }
}
