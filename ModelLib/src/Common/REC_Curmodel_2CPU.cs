using System.Runtime.InteropServices;
using IXInterface.CPComms;

namespace ModelLib.Common
{
    /// <summary>
    /// The model information the CP keeps with the current model (field 0x99/0x80). Layout, this
    /// project's own: unique id (u64), model match, bind info, wait for preflight, start with RF
    /// (u8 each); 12 bytes, packed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REC_Curmodel_2CPU : ICurModel2CPU
    {
        public ulong uniqueID;
        public byte modelMatch;
        public byte bindInfo;
        public byte waitForPreflight;
        public byte startWithRF;

        public static FieldDataX FieldData()
        {
            return new FieldDataX { GroupId = 0x99, SubGroupId = 0x80 };
        }

        public REC_Curmodel_2CPU Copy()
        {
            return this;
        }
    }
}
