using IXInterface.Constants;

namespace ModelLib.Audio_Events
{
    /// <summary>
    /// Two-condition switch combination. Relation and the position masks are raw unsigned values.
    /// </summary>
    public class ComboSW
    {
        /// <summary>
        /// How the two conditions combine; stored in Relation as the custom report screen stores it:
        /// 0 the first condition alone (XOR), 1 either (OR), 2 both (AND).
        /// </summary>
        public enum Contition
        {
            XOR,
            OR,
            AND,
            XNOR
        }

        public DEVID ConditionId1 { get; set; }

        public DEVID ConditionId2 { get; set; }

        public uint Relation { get; set; }

        public uint ActivePositions1 { get; set; }

        public uint ActivePositions2 { get; set; }

        /// <summary>
        /// All members are value types, so a member-wise copy is already independent.
        /// </summary>
        public ComboSW Copy()
        {
            return new ComboSW
            {
                ConditionId1 = ConditionId1,
                ConditionId2 = ConditionId2,
                Relation = Relation,
                ActivePositions1 = ActivePositions1,
                ActivePositions2 = ActivePositions2
            };
        }
    }
}
