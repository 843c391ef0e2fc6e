using System;
using System.Linq;

namespace AirWare.ChannelProcessor.FwdPgm
{
    /// <summary>
    /// A decoded forward programming reply. The reply packet has the 16-byte form of a telemetry
    /// packet: byte 0 the packet id, byte 1 the command (<see cref="FwdPgmRx.Cmd"/>), bytes 2-15
    /// the command's fields, little-endian, as each class lists them.
    /// </summary>
    public class FwdPgmReturn
    {
        public FwdPgmRx.Cmd fwdRx;

        protected static ushort U16(byte[] data, int offset) => BitConverter.ToUInt16(data, offset);
    }

    /// <summary>
    /// Bytes 2-3 receiver type, 4-6 firmware version (major, minor, build), 7 the receiver's
    /// forward programming version.
    /// </summary>
    public class STRU_FWD_INITACK : FwdPgmReturn
    {
        public ushort typeID;
        public byte fwVerMajor;
        public byte fwVerMinor;
        public byte fwVerBuild;
        public byte rxFwdProgVersion;

        public STRU_FWD_INITACK Copy()
        {
            return (STRU_FWD_INITACK)MemberwiseClone();
        }

        internal STRU_FWD_INITACK(byte[] data)
        {
            typeID = U16(data, 2);
            fwVerMajor = data[4];
            fwVerMinor = data[5];
            fwVerBuild = data[6];
            rxFwdProgVersion = data[7];
        }
    }

    /// <summary>
    /// Bytes 2-3 page, 4-5 title, 6-7 previous, 8-9 next, 10-11 parent page.
    /// </summary>
    public class STRU_FWD_NEWPAGE : FwdPgmReturn
    {
        public ushort page;
        public ushort pageTitleID;
        public ushort prevPageID;
        public ushort nextPageID;
        public ushort parentPageID;

        internal STRU_FWD_NEWPAGE(byte[] data)
        {
            page = U16(data, 2);
            pageTitleID = U16(data, 4);
            prevPageID = U16(data, 6);
            nextPageID = U16(data, 8);
            parentPageID = U16(data, 10);
        }
    }

    /// <summary>
    /// Bytes 2-3 page, 4 line, 5 mode, 6-7 prompt, 8-9 variable, 10-11 minimum, 12-13 maximum,
    /// 14-15 default value (s16 each).
    /// </summary>
    public class STRU_FWD_FIELDINFO : FwdPgmReturn
    {
        public ushort page;
        public byte pageLine;
        public byte mode;
        public ushort promptID;
        public ushort variableID;
        public short minValue;
        public short maxValue;
        public short defaultValue;

        internal STRU_FWD_FIELDINFO(byte[] data)
        {
            page = U16(data, 2);
            pageLine = data[4];
            mode = data[5];
            promptID = U16(data, 6);
            variableID = U16(data, 8);
            minValue = (short)U16(data, 10);
            maxValue = (short)U16(data, 12);
            defaultValue = (short)U16(data, 14);
        }
    }

    /// <summary>
    /// Bytes 2-3 page, 4-5 variable, 6-7 its value.
    /// </summary>
    public class STRU_FWD_FIELDVALUE : FwdPgmReturn
    {
        public ushort page;
        public ushort variableID;
        public ushort currentValue;

        internal STRU_FWD_FIELDVALUE(byte[] data)
        {
            page = U16(data, 2);
            variableID = U16(data, 4);
            currentValue = U16(data, 6);
        }
    }

    /// <summary>
    /// Bytes 2-5 the request mask (least significant byte first), 6 the output servo, 7 the
    /// balance curve size.
    /// </summary>
    public class STRU_FWD_CHANASSIGN_ACK : FwdPgmReturn
    {
        public byte[] requestMask;
        public byte outputServo;
        public byte balanceSize;

        internal STRU_FWD_CHANASSIGN_ACK(byte[] data)
        {
            requestMask = data.Skip(2).Take(4).ToArray();
            outputServo = data[6];
            balanceSize = data[7];
        }
    }

    /// <summary>
    /// Bytes 2-5 the receiver's capability bits.
    /// </summary>
    public class STRU_FWD_RXCAPS : FwdPgmReturn
    {
        public uint capabilities;

        internal STRU_FWD_RXCAPS(byte[] data)
        {
            capabilities = BitConverter.ToUInt32(data, 2);
        }
    }
}
