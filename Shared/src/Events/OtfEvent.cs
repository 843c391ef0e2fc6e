using IXInterface.Constants;

namespace Shared.Events
{
    /// <summary>
    /// An on-the-fly adjustment: the device OtfId set NewValue on item ItemIndex of the function
    /// FuncType, at position PosIndex.
    /// </summary>
    public class OtfEvent : GenericCPEvent
    {
        public DEVID OtfId { get; set; }
        public OtfFunction FuncType { get; set; }
        public int SubFuncType { get; set; }
        public short NewValue { get; set; }
        public int Dir { get; set; }
        public int ItemIndex { get; set; }
        public int PosIndex { get; set; }
    }
}
