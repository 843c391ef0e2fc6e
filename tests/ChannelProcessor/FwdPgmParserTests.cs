/*
 * Builds forward-programming reply bytes by hand and runs them through the raw packet reader and
 * FwdPgmParser. A field-info reply must yield its page line's fields, and a reply with an unknown
 * command must give null.
 */
using System.Runtime.InteropServices;
using AirWare.ChannelProcessor.FwdPgm;
using Xunit;

namespace Tests.ChannelProcessor
{
    public class FwdPgmParserTests
    {
        private static FwdPgmReturn Parse(params byte[] bytes)
        {
            // Bytes not given stay zero, so a test lists only the leading bytes it cares about and
            // the reader still gets a full-length packet.
            var data = new byte[RawFwdPgmReturn.PacketLength];
            bytes.CopyTo(data, 0);
            // The array is pinned so the native-pointer reader sees a fixed address; the finally
            // block unpins it even when parsing throws.
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return FwdPgmParser.ParsePacket(RawFwdPgmReturn.ParsePacket(handle.AddrOfPinnedObject()));
            }
            finally
            {
                handle.Free();
            }
        }

        [Fact]
        public void FieldInfoReplyGivesTheLine()
        {
            // Two-byte fields are little-endian: 0x10,0x01 gives page 0x0110, 0x34,0x12 gives
            // 0x1234, 0x9C,0xFF gives -100, 0x64,0x00 gives 100 and 0x0A,0x00 gives 10.
            var info = (STRU_FWD_FIELDINFO)Parse(0x09, (byte)FwdPgmRx.Cmd.FIELDINFO, 0x10, 0x01, 3, 0x90,
                0x05, 0x00, 0x34, 0x12, 0x9C, 0xFF, 0x64, 0x00, 0x0A, 0x00);

            Assert.Equal(FwdPgmRx.Cmd.FIELDINFO, info.fwdRx);
            Assert.Equal(0x0110, info.page);
            Assert.Equal(3, info.pageLine);
            // Only bits 0x1C carry the mode; 0x90 & 0x1C is 0x10, which must be pickAList.
            Assert.Equal(FwdPgmRx.Mode.pickAList, (FwdPgmRx.Mode)(info.mode & 0x1C));
            Assert.Equal(0x1234, info.variableID);
            Assert.Equal(-100, info.minValue);
            Assert.Equal(100, info.maxValue);
            Assert.Equal(10, info.defaultValue);
        }

        [Fact]
        public void UnknownCommandIsDropped()
        {
            Assert.Null(Parse(0x09, 0x7E));
        }
    }
}
