using System.Runtime.InteropServices;

namespace AirWare.ChannelProcessor.FwdPgm
{
    /// <summary>
    /// A forward programming message to the receiver, written as it is to the CP (6 bytes,
    /// packed): reply (a <see cref="FwdPgmTx.Cmd"/>), bytes used, two field words.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class STRU_QUEMSG
    {
        public byte reply;
        public byte bytesUsed;
        public ushort field1;
        public ushort field2;
    }
}
