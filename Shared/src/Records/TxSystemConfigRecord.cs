/*
 * Serializes the transmitter system configuration to and from a fixed 68-byte little-endian
 * layout, and converts it to a view model. ToBytes and FromBytes must write and read the fields in
 * exactly the same order, because the layout has no tags or lengths. Copy relies on that by
 * round-tripping through bytes. NumBytes is the single length that both directions and the
 * caller's read offset agree on.
 */
using IXInterface.CPComms;
using Shared.ViewModels;
using System.IO;
using System.Text;

namespace Shared.Records
{
    /// <summary>
    /// The transmitter's system configuration as the CP sends it for TX_SYSTEM_CONFIG_VALUES
    /// (group 171, sub id 0x80): the view model's fields in its order, little-endian, the user
    /// name in 20 ASCII bytes padded with zeros.
    /// </summary>
    public class TxSystemConfigRecord : ICPStruct
    {
        /// <summary>
        /// Fixed width of the name slot; longer names are cut to 20 characters.
        /// </summary>
        private const int UserNameLength = 20;

        public uint Switches;
        public uint Functional;
        public uint Configured;
        public byte LeftSwitchType;
        public byte RightSwitchType;
        public byte NagCounter;
        public byte StickMode;
        public byte Region;
        public string UserName = string.Empty;
        public byte TrimRepeat;
        public byte TrimNextRepeat;
        public byte TrimNextDelta;
        public byte TrimMinRepeat;
        public byte Units;
        public byte Language;
        public byte RollerSensitivity;
        public short UtcOffset;
        public byte SdScreenPrIntSwitch;
        public byte Initialized;
        public byte ClearSwitch;
        public byte BackSwitch;
        public byte VibeDuty;
        public byte GuiSwRev;
        public uint ModelMemoryBase;
        public uint ModelMemoryEnd;
        public uint ModelDefaults;
        public uint Checksum;

        public int NumBytes()
        {
            // 48 bytes of numeric fields (12 + 5 + 4 + 3 + 2 + 6 + 16) plus the 20-byte name gives
            // 68. Keep this in step with ToBytes and FromBytes.
            return 48 + UserNameLength;
        }

        public ICPStruct Copy()
        {
            // Goes through ToBytes, so the copy's name loses characters past 20, and non-ASCII
            // characters come back as '?'.
            TxSystemConfigRecord c = new TxSystemConfigRecord();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(Switches); w.Write(Functional); w.Write(Configured);
            w.Write(LeftSwitchType); w.Write(RightSwitchType); w.Write(NagCounter); w.Write(StickMode); w.Write(Region);
            var name = new byte[UserNameLength];
            // Copies at most 20 characters into a zeroed buffer, so shorter names are zero-padded.
            // A null name is written as empty, and non-ASCII characters become '?'.
            Encoding.ASCII.GetBytes(UserName ?? string.Empty, 0, System.Math.Min((UserName ?? string.Empty).Length, UserNameLength), name, 0);
            // Always writes all 20 bytes, keeping the offsets of every later field fixed.
            w.Write(name);
            w.Write(TrimRepeat); w.Write(TrimNextRepeat); w.Write(TrimNextDelta); w.Write(TrimMinRepeat);
            // UtcOffset is the only 16-bit field, written as a signed little-endian short.
            w.Write(Units); w.Write(Language); w.Write(RollerSensitivity); w.Write(UtcOffset);
            w.Write(SdScreenPrIntSwitch); w.Write(Initialized); w.Write(ClearSwitch); w.Write(BackSwitch); w.Write(VibeDuty); w.Write(GuiSwRev);
            w.Write(ModelMemoryBase); w.Write(ModelMemoryEnd); w.Write(ModelDefaults); w.Write(Checksum);
            return stream.ToArray();
        }

        /// <summary>
        /// Reads the record from start and returns the index just past it. The user name ends at
        /// its first zero byte.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            // The stream is bounded to NumBytes from start, so an array shorter than start + 68
            // throws here. Bytes past the record are ignored.
            var r = new BinaryReader(new MemoryStream(bytes, start, NumBytes()));
            Switches = r.ReadUInt32(); Functional = r.ReadUInt32(); Configured = r.ReadUInt32();
            LeftSwitchType = r.ReadByte(); RightSwitchType = r.ReadByte(); NagCounter = r.ReadByte(); StickMode = r.ReadByte(); Region = r.ReadByte();
            // Cut at the first zero byte, so the padding is dropped. A name filling all 20 bytes
            // has no zero and is kept whole.
            UserName = Encoding.ASCII.GetString(r.ReadBytes(UserNameLength)).Split('\0')[0];
            TrimRepeat = r.ReadByte(); TrimNextRepeat = r.ReadByte(); TrimNextDelta = r.ReadByte(); TrimMinRepeat = r.ReadByte();
            Units = r.ReadByte(); Language = r.ReadByte(); RollerSensitivity = r.ReadByte(); UtcOffset = r.ReadInt16();
            SdScreenPrIntSwitch = r.ReadByte(); Initialized = r.ReadByte(); ClearSwitch = r.ReadByte(); BackSwitch = r.ReadByte(); VibeDuty = r.ReadByte(); GuiSwRev = r.ReadByte();
            ModelMemoryBase = r.ReadUInt32(); ModelMemoryEnd = r.ReadUInt32(); ModelDefaults = r.ReadUInt32(); Checksum = r.ReadUInt32();
            // Always advances by 68, so callers can read records back to back.
            return start + NumBytes();
        }

        public TxSystemConfigViewModel ToViewModel()
        {
            // Copies every field one for one, with no conversion.
            return new TxSystemConfigViewModel
            {
                Switches = Switches, Functional = Functional, Configured = Configured,
                LeftSwitchType = LeftSwitchType, RightSwitchType = RightSwitchType, NagCounter = NagCounter,
                StickMode = StickMode, Region = Region, UserName = UserName,
                TrimRepeat = TrimRepeat, TrimNextRepeat = TrimNextRepeat, TrimNextDelta = TrimNextDelta, TrimMinRepeat = TrimMinRepeat,
                Units = Units, Language = Language, RollerSensitivity = RollerSensitivity, UtcOffset = UtcOffset,
                SdScreenPrIntSwitch = SdScreenPrIntSwitch, Initialized = Initialized, ClearSwitch = ClearSwitch,
                BackSwitch = BackSwitch, VibeDuty = VibeDuty, GuiSwRev = GuiSwRev,
                ModelMemoryBase = ModelMemoryBase, ModelMemoryEnd = ModelMemoryEnd, ModelDefaults = ModelDefaults, Checksum = Checksum
            };
        }
    }
}
