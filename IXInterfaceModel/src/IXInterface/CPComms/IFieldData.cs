namespace IXInterface.CPComms
{
    /// <summary>
    /// Address of one channel processor field: group, group index, subgroup and subgroup index.
    /// </summary>
    public interface IFieldData
    {
        /// <summary>
        /// The four address bytes packed into the id the protocol library takes.
        /// </summary>
        uint FieldId { get; }

        byte GroupId { get; set; }
        byte GroupIndex { get; set; }
        byte SubGroupId { get; set; }
        byte SubGroupIndex { get; set; }
    }

    /// <summary>
    /// Field address packed as GroupId | GroupIndex &lt;&lt; 8 | SubGroupId &lt;&lt; 16 | SubGroupIndex &lt;&lt; 24,
    /// the same order makeFieldId takes its arguments in.
    /// </summary>
    public class FieldDataX : IFieldData
    {
        public uint FieldId
        {
            get { return (uint)(GroupId | GroupIndex << 8 | SubGroupId << 16 | SubGroupIndex << 24); }
        }

        public byte GroupId { get; set; }
        public byte GroupIndex { get; set; }
        public byte SubGroupId { get; set; }
        public byte SubGroupIndex { get; set; }
    }
}
