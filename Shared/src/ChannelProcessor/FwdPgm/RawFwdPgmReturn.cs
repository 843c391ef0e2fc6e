using System;
using System.Runtime.InteropServices;

namespace AirWare.ChannelProcessor.FwdPgm
{
    /// <summary>
    /// A forward programming reply as the native callback delivered it (16 bytes).
    /// </summary>
    public class RawFwdPgmReturn
    {
        public const int PacketLength = 16;

        public byte[] Data { get; }

        public RawFwdPgmReturn(byte[] data)
        {
            Data = data;
        }

        public static RawFwdPgmReturn ParsePacket(IntPtr payload)
        {
            var data = new byte[PacketLength];
            Marshal.Copy(payload, data, 0, data.Length);
            return new RawFwdPgmReturn(data);
        }
    }
}
