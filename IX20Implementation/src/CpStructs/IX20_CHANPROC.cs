/*
 * Holds one model's channel-processing settings and moves them between a flat byte image, a JSON
 * tree and a deep copy. ToBytes appends every field, including private padding and spare words, in
 * one fixed sequence. FromBytes walks the same sequence with a running offset and returns where it
 * stopped, so a derived class can read its own block after the shared layout. Deserialize only
 * overlays the public settings found in a JSON object onto the current state. The constructor must
 * run first: it creates the nested elements that all three paths call into without null checks.
 */
using IXInterface.Constants;
using IXInterface.CPComms;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Derived classes override Copy, ToBytes, FromBytes and Deserialize to add one model-specific
    /// block after this layout.
    /// </summary>
    public class IX20_CHANPROC : ICPStruct
    {
        /// <summary>
        /// Written as a 16-bit value in the byte image: ToBytes casts it to ushort and FromBytes
        /// casts the raw number back without checking it.
        /// </summary>
        public ModelType               AircraftType;
        public ushort                  SubTypeA;
        public ushort                  SubTypeB;
        public ushort                  SubTypeC;
        public ushort                  SubTypeD;
        /// <summary>
        /// Private padding that is kept only so its two bytes survive a FromBytes then ToBytes
        /// round trip. Deserialize never sets it, and the same holds for the other private align,
        /// spare, rfu and growth fields.
        /// </summary>
        private ushort                 spare16_1;
        public byte                    StickMode;
        public byte                    TrimMode;
        public byte                    ThrTrimRev;
        private byte                   spare8_1;
        public uint                    TrimTypeMask;

        /// <summary>
        /// Each array length here is repeated as a literal count in the constructor, ToBytes and
        /// FromBytes. Changing a size means changing all three, or every later field in the byte
        /// image shifts. Deserialize uses Length and adapts on its own.
        /// </summary>
        public IX20_INPUT_DATA[]       Analog = new IX20_INPUT_DATA[16];
        public IX20_SPECIAL_DATA[]     Special = new IX20_SPECIAL_DATA[2];
        public IX20_TOUCH[]            Touch = new IX20_TOUCH[53];
        /// <summary>
        /// The constructor leaves these entries at their defaults. Each entry is written as a raw
        /// 16-bit number and read back through DevIdMap.Int2DevId.
        /// </summary>
        public DEVID[]                 SoftSwitch = new DEVID[13];

        public IX20_INPUT_DATA[]       Digital = new IX20_INPUT_DATA[29];
        public IX20_INPUT_TRIM[]       Trim = new IX20_INPUT_TRIM[12];
        public IX20_LOG_SWITCH[]       LogicalSwitch = new IX20_LOG_SWITCH[16];
        public IX20_COMBOSW[]          ComboSwitch = new IX20_COMBOSW[16];
        public IX20_VIRTUAL_INPUT[]    VirtualSwitch = new IX20_VIRTUAL_INPUT[16];
        public IX20_ANTRIM[]           AnalogTrim = new IX20_ANTRIM[8];

        private ushort                 align_16;

        public IX20_FMODE              FlightMode = new IX20_FMODE();
        public DEVID[]                 TrimId = new DEVID[32];
        public IX20_DREXPO[]           DrExpo = new IX20_DREXPO[4];
        public IX20_PMIX[]             PMix = new IX20_PMIX[24];
        public IX20_THRCUT             ThrCut = new IX20_THRCUT();
        public IX20_THRCUT             ThrottleLimiter = new IX20_THRCUT();
        public IX20_THRKILL            ThrottleKill = new IX20_THRKILL();
        public IX20_THR_PIT            ThrCurve = new IX20_THR_PIT();
        /// <summary>
        /// Declared here but written after GenCurve. The byte order comes from ToBytes and
        /// FromBytes, not from the order of the field declarations.
        /// </summary>
        private uint                   align_32_1;
        public IX20_CRACKROLL          Crackroll = new IX20_CRACKROLL();
        private ushort[]               rfu = new ushort[12];

        private uint                   align_32_2;

        public IX20_SEQUENCER[]        Sequencer = new IX20_SEQUENCER[8];
        public IX20_GENCURVE[]         GenCurve = new IX20_GENCURVE[16];
        public IX20_TRAINER            Trainer = new IX20_TRAINER();

        public IX20_SERVO[]            Servo = new IX20_SERVO[32];

        private ushort                 align_16_2;

        public byte                    FrameRate;
        public byte                    SerialProtocol;
        public byte                    RfAllowMask;
        /// <summary>
        /// Starts at 20 for a new instance. FromBytes overwrites it, and Deserialize passes the
        /// current value into GetUIntVal.
        /// </summary>
        public byte                    OutputChannelCount = 20;

        public IX20_CENTER_REPORT[]    CenterReport = new IX20_CENTER_REPORT[13];
        private ushort                 align_16_3;
        /// <summary>
        /// 256 words, that is 1024 bytes, that close the image. They are only carried through byte
        /// round trips.
        /// </summary>
        private uint[]                 cpGrowthBuffer = new uint[256];

        /// <summary>
        /// Returns a fixed count rather than measuring ToBytes, so any change to the layout needs
        /// this number revisited. The derived classes shown do not override it.
        /// </summary>
        public int NumBytes()
        {
            return 48640;
        }

        /// <summary>
        /// Fills every array whose elements are nested structures so that later calls can reach
        /// each element directly. The DEVID arrays and the plain number arrays need no filling.
        /// </summary>
        public IX20_CHANPROC()
        {
            int n;

            int count;

            count = 16;
            for(n = 0; n < count; n++)
            {
                this.Analog[n] = new IX20_INPUT_DATA();
            }

            count = 2;
            for (n = 0; n < count; n++)
            {
                this.Special[n] = new IX20_SPECIAL_DATA();
            }

            count = 53;
            for (n = 0; n < count; n++)
            {
                this.Touch[n] = new IX20_TOUCH();
            }

            count = 29;
            for (n = 0; n < count; n++)
            {
                this.Digital[n] = new IX20_INPUT_DATA();
            }

            count = 12;
            for (n = 0; n < count; n++)
            {
                this.Trim[n] = new IX20_INPUT_TRIM();
            }

            count = 16;
            for (n = 0; n < count; n++)
            {
                this.LogicalSwitch[n] = new IX20_LOG_SWITCH();
            }

            count = 16;
            for (n = 0; n < count; n++)
            {
                this.ComboSwitch[n] = new IX20_COMBOSW();
            }

            count = 16;
            for (n = 0; n < count; n++)
            {
                this.VirtualSwitch[n] = new IX20_VIRTUAL_INPUT();
            }

            count = 8;
            for (n = 0; n < count; n++)
            {
                this.AnalogTrim[n] = new IX20_ANTRIM();
            }

            count = 4;
            for (n = 0; n < count; n++)
            {
                this.DrExpo[n] = new IX20_DREXPO();
            }

            count = 24;
            for (n = 0; n < count; n++)
            {
                this.PMix[n] = new IX20_PMIX();
            }

            count = 8;
            for (n = 0; n < count; n++)
            {
                this.Sequencer[n] = new IX20_SEQUENCER();
            }

            count = 16;
            for (n = 0; n < count; n++)
            {
                this.GenCurve[n] = new IX20_GENCURVE();
            }

            count = 32;
            for (n = 0; n < count; n++)
            {
                this.Servo[n] = new IX20_SERVO();
            }

            count = 13;
            for (n = 0; n < count; n++)
            {
                this.CenterReport[n] = new IX20_CENTER_REPORT();
            }
        }

        /// <summary>
        /// Makes a deep copy by serializing to bytes and parsing them into a fresh instance, so the
        /// private padding is copied as well. Derived classes override it so the copy keeps their
        /// type and their extra block.
        /// </summary>
        public virtual ICPStruct Copy()
        {
            IX20_CHANPROC chanProc = new IX20_CHANPROC();
            chanProc.FromBytes(this.ToBytes(), 0);
            return chanProc;
        }

        /// <summary>
        /// Uses BitConverter, which follows the host's byte order. The header takes six ushorts (12
        /// bytes), then four single bytes and the 4-byte mask, so the first Analog element starts
        /// at byte 20.
        /// </summary>
        public virtual byte[] ToBytes()
        {
            int n = 0;

            List<byte> bytes = new List<byte>();

            bytes.AddRange(BitConverter.GetBytes((ushort)this.AircraftType));
            bytes.AddRange(BitConverter.GetBytes(this.SubTypeA));
            bytes.AddRange(BitConverter.GetBytes(this.SubTypeB));
            bytes.AddRange(BitConverter.GetBytes(this.SubTypeC));
            bytes.AddRange(BitConverter.GetBytes(this.SubTypeD));
            bytes.AddRange(BitConverter.GetBytes(this.spare16_1));
            bytes.Add(this.StickMode);
            bytes.Add(this.TrimMode);
            bytes.Add(this.ThrTrimRev);
            bytes.Add(this.spare8_1);
            bytes.AddRange(BitConverter.GetBytes(this.TrimTypeMask));
            for (n = 0; n < 16; n++)
            {
                bytes.AddRange(this.Analog[n].ToBytes());
            }
            for (n = 0; n < 2; n++)
            {
                bytes.AddRange(this.Special[n].ToBytes());
            }
            for (n = 0; n < 53; n++)
            {
                bytes.AddRange(this.Touch[n].ToBytes());
            }
            // Device ids go out as raw 16-bit numbers, two bytes each, 26 bytes for the 13
            // entries.
            for (n = 0; n < 13; n++)
            {
                bytes.AddRange(BitConverter.GetBytes((ushort)this.SoftSwitch[n]));
            }

            for (n = 0; n < 29; n++)
            {
                bytes.AddRange(this.Digital[n].ToBytes());
            }
            for (n = 0; n < 12; n++)
            {
                bytes.AddRange(this.Trim[n].ToBytes());
            }
            for (n = 0; n < 16; n++)
            {
                bytes.AddRange(this.LogicalSwitch[n].ToBytes());
            }
            for (n = 0; n < 16; n++)
            {
                bytes.AddRange(this.ComboSwitch[n].ToBytes());
            }
            for (n = 0; n < 16; n++)
            {
                bytes.AddRange(this.VirtualSwitch[n].ToBytes());
            }
            for (n = 0; n < 8; n++)
            {
                bytes.AddRange(this.AnalogTrim[n].ToBytes());
            }

            // align_16 sits between the last AnalogTrim element and FlightMode.
            bytes.AddRange(BitConverter.GetBytes(this.align_16));

            bytes.AddRange(this.FlightMode.ToBytes());
            for (n = 0; n < 32; n++)
            {
                bytes.AddRange(BitConverter.GetBytes((ushort)this.TrimId[n]));
            }
            for (n = 0; n < 4; n++)
            {
                bytes.AddRange(this.DrExpo[n].ToBytes());
            }
            for (n = 0; n < 24; n++)
            {
                bytes.AddRange(this.PMix[n].ToBytes());
            }
            bytes.AddRange(this.ThrCut.ToBytes());
            bytes.AddRange(this.ThrottleLimiter.ToBytes());
            bytes.AddRange(this.ThrottleKill.ToBytes());
            bytes.AddRange(this.ThrCurve.ToBytes());
            // align_16_2 follows ThrCurve here, even though the field declared at that spot is
            // align_32_1.
            bytes.AddRange(BitConverter.GetBytes(this.align_16_2));
            bytes.AddRange(this.Crackroll.ToBytes());
            for (n = 0; n < 12; n++)
            {
                bytes.AddRange(BitConverter.GetBytes(this.rfu[n]));
            }

            for (n = 0; n < 8; n++)
            {
                bytes.AddRange(this.Sequencer[n].ToBytes());
            }

            for (n = 0; n < 16; n++)
            {
                bytes.AddRange(this.GenCurve[n].ToBytes());
            }
            // The two 32-bit pads sit back to back after GenCurve and before Trainer. FromBytes
            // reads them at the same point.
            bytes.AddRange(BitConverter.GetBytes(this.align_32_1));
            bytes.AddRange(BitConverter.GetBytes(this.align_32_2));

            bytes.AddRange(this.Trainer.ToBytes());

            for (n = 0; n < 32; n++)
            {
                bytes.AddRange(this.Servo[n].ToBytes());
            }

            // These four single bytes, FrameRate through OutputChannelCount, fill one 4-byte group
            // before CenterReport.
            bytes.Add(this.FrameRate);
            bytes.Add(this.SerialProtocol);
            bytes.Add(this.RfAllowMask);
            bytes.Add(this.OutputChannelCount);

            for (n = 0; n < 13; n++)
            {
                bytes.AddRange(this.CenterReport[n].ToBytes());
            }
            bytes.AddRange(BitConverter.GetBytes(this.align_16_3));
            // Writes the 1024-byte growth buffer last, so anything a derived class appends follows
            // it.
            for (n = 0; n < 256; n++)
            {
                bytes.AddRange(BitConverter.GetBytes(this.cpGrowthBuffer[n]));
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// Reads fields in exactly the order ToBytes writes them, starting at start and returning
        /// the offset just past the last byte consumed. Each nested FromBytes returns its own
        /// advanced offset, which is passed into the next call. A buffer that ends early makes
        /// BitConverter or the array index throw partway through, after the earlier fields have
        /// already been overwritten.
        /// </summary>
        public virtual int FromBytes(byte[] bytes, int start)
        {
            int n = 0;
            int offset = start;

            // The raw number is cast to ModelType with no range check.
            this.AircraftType = (ModelType)BitConverter.ToUInt16(bytes, offset);
            offset += 2;
            this.SubTypeA = BitConverter.ToUInt16(bytes, offset);
            offset += 2;
            this.SubTypeB = BitConverter.ToUInt16(bytes, offset);
            offset += 2;
            this.SubTypeC = BitConverter.ToUInt16(bytes, offset);
            offset += 2;
            this.SubTypeD = BitConverter.ToUInt16(bytes, offset);
            offset += 2;
            this.spare16_1 = BitConverter.ToUInt16(bytes, offset);
            offset += 2;
            this.StickMode = bytes[offset];
            offset++;
            this.TrimMode = bytes[offset];
            offset++;
            this.ThrTrimRev = bytes[offset];
            offset++;
            this.spare8_1 = bytes[offset];
            offset++;
            this.TrimTypeMask = BitConverter.ToUInt32(bytes, offset);
            offset += 4;
            for (n = 0; n < 16; n++)
            {
                offset = this.Analog[n].FromBytes(bytes, offset);
            }
            for (n = 0; n < 2; n++)
            {
                offset = this.Special[n].FromBytes(bytes, offset);
            }
            for (n = 0; n < 53; n++)
            {
                offset = this.Touch[n].FromBytes(bytes, offset);
            }
            for (n = 0; n < 13; n++)
            {
                // The offset is advanced by hand here because only nested structures return an
                // offset.
                this.SoftSwitch[n] = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, offset));
                offset += 2;
            }

            for (n = 0; n < 29; n++)
            {
                offset = this.Digital[n].FromBytes(bytes, offset);
            }
            for (n = 0; n < 12; n++)
            {
                offset = this.Trim[n].FromBytes(bytes, offset);
            }
            for (n = 0; n < 16; n++)
            {
                offset = this.LogicalSwitch[n].FromBytes(bytes, offset);
            }
            for (n = 0; n < 16; n++)
            {
                offset = this.ComboSwitch[n].FromBytes(bytes, offset);
            }
            for (n = 0; n < 16; n++)
            {
                offset = this.VirtualSwitch[n].FromBytes(bytes, offset);
            }
            for (n = 0; n < 8; n++)
            {
                offset = this.AnalogTrim[n].FromBytes(bytes, offset);
            }

            // Mirrors the padding that ToBytes writes between AnalogTrim and FlightMode. Skipping
            // it would misalign every field after it.
            this.align_16 = BitConverter.ToUInt16(bytes, offset);
            offset += 2;

            offset = this.FlightMode.FromBytes(bytes, offset);
            for (n = 0; n < 32; n++)
            {
                this.TrimId[n] = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, offset));
                offset += 2;
            }
            for (n = 0; n < 4; n++)
            {
                offset = this.DrExpo[n].FromBytes(bytes, offset);
            }
            for (n = 0; n < 24; n++)
            {
                offset = this.PMix[n].FromBytes(bytes, offset);
            }
            offset = this.ThrCut.FromBytes(bytes, offset);
            offset = this.ThrottleLimiter.FromBytes(bytes, offset);
            offset = this.ThrottleKill.FromBytes(bytes, offset);
            offset = this.ThrCurve.FromBytes(bytes, offset);
            // This is the 16-bit pad after ThrCurve, matching the write order rather than the
            // declaration order.
            this.align_16_2 = BitConverter.ToUInt16(bytes, offset);
            offset += 2;

            offset = this.Crackroll.FromBytes(bytes, offset);
            for (n = 0; n < 12; n++)
            {
                this.rfu[n] = BitConverter.ToUInt16(bytes, offset);
                offset += 2;
            }
            for (n = 0; n < 8; n++)
            {
                offset = this.Sequencer[n].FromBytes(bytes, offset);
            }
            for (n = 0; n < 16; n++)
            {
                offset = this.GenCurve[n].FromBytes(bytes, offset);
            }
            // These two 32-bit pads are read after GenCurve, matching ToBytes.
            this.align_32_1 = BitConverter.ToUInt32(bytes, offset);
            offset += 4;
            this.align_32_2 = BitConverter.ToUInt32(bytes, offset);
            offset += 4;
            offset = this.Trainer.FromBytes(bytes, offset);

            for (n = 0; n < 32; n++)
            {
                offset = this.Servo[n].FromBytes(bytes, offset);
            }

            this.FrameRate = bytes[offset];
            offset++;
            this.SerialProtocol = bytes[offset];
            offset++;
            this.RfAllowMask = bytes[offset];
            offset++;
            this.OutputChannelCount = bytes[offset];
            offset++;
            for (n = 0; n < 13; n++)
            {
                offset = this.CenterReport[n].FromBytes(bytes, offset);
            }
            this.align_16_3 = BitConverter.ToUInt16(bytes, offset);
            offset += 2;
            for (n = 0; n < 256; n++)
            {
                this.cpGrowthBuffer[n] = BitConverter.ToUInt32(bytes, offset);
                offset += 4;
            }
            // Derived classes continue reading their own block from this offset.
            return offset;
        }

        /// <summary>
        /// Overlays JSON onto the current state instead of resetting it. A null object changes
        /// nothing, an absent array key skips its loop, and the private padding is never touched.
        /// convert4096 is passed unchanged to every nested Deserialize call.
        /// </summary>
        public virtual void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            // Unlike the other scalars, this passes default(ModelType) rather than the current
            // value into GetModelType.
            AircraftType = obj["AircraftType"].GetModelType(default(ModelType));
            // In C#'s default unchecked context the narrowing cast keeps only the low 16 bits. For
            // example, 70000 becomes 70000 - 65536 = 4464.
            SubTypeA = (ushort)obj["SubTypeA"].GetUIntVal(SubTypeA);
            SubTypeB = (ushort)obj["SubTypeB"].GetUIntVal(SubTypeB);
            SubTypeC = (ushort)obj["SubTypeC"].GetUIntVal(SubTypeC);
            SubTypeD = (ushort)obj["SubTypeD"].GetUIntVal(SubTypeD);
            TrimMode = (byte)obj["TrimMode"].GetUIntVal(TrimMode);
            ThrTrimRev = (byte)obj["ThrTrimRev"].GetUIntVal(ThrTrimRev);
            TrimTypeMask = obj["TrimTypeMask"].GetUIntVal(TrimTypeMask);
            int n;
            // The explicit cast throws InvalidCastException if the key holds a non-array token,
            // while an absent key gives null and skips the block. Math.Min caps the loop at both
            // lengths. A 20-entry JSON array fills the 16 Analog slots and ignores the rest, and a
            // 10-entry one updates slots 0 to 9 and leaves 10 to 15 as they were.
            JArray array = (JArray)obj["Analog"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.Analog.Length);
                for (n = 0; n < count; n++)
                {
                    this.Analog[n].Deserialize(array[n], convert4096);
                }
            }
            array = (JArray)obj["Special"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.Special.Length);
                for (n = 0; n < count; n++)
                {
                    this.Special[n].Deserialize(array[n], convert4096);
                }
            }
            array = (JArray)obj["Touch"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.Touch.Length);
                for (n = 0; n < count; n++)
                {
                    this.Touch[n].Deserialize(array[n], convert4096);
                }
            }
            array = (JArray)obj["SoftSwitch"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.SoftSwitch.Length);
                for (n = 0; n < count; n++)
                {
                    // Device ids pass default(DEVID) into GetDevId, not the entry's current value.
                    SoftSwitch[n] = array[n].GetDevId(default(DEVID));
                }
            }
            array = (JArray)obj["Digital"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.Digital.Length);
                for (n = 0; n < count; n++)
                {
                    this.Digital[n].Deserialize(array[n], convert4096);
                }
            }
            array = (JArray)obj["Trim"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.Trim.Length);
                for (n = 0; n < count; n++)
                {
                    this.Trim[n].Deserialize(array[n], convert4096);
                }
            }
            // Single nested blocks receive their token directly, and that token is null when the
            // key is absent.
            FlightMode.Deserialize(obj["FlightMode"], convert4096);
            array = (JArray)obj["TrimId"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.TrimId.Length);
                for (n = 0; n < count; n++)
                {
                    TrimId[n] = array[n].GetDevId(default(DEVID));
                }
            }
            array = (JArray)obj["DrExpo"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.DrExpo.Length);
                for (n = 0; n < count; n++)
                {
                    this.DrExpo[n].Deserialize(array[n], convert4096);
                }
            }
            array = (JArray)obj["PMix"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.PMix.Length);
                for (n = 0; n < count; n++)
                {
                    this.PMix[n].Deserialize(array[n], convert4096);
                }
            }
            ThrCut.Deserialize(obj["ThrCut"], convert4096);
            ThrCurve.Deserialize(obj["ThrCurve"], convert4096);
            Crackroll.Deserialize(obj["Crackroll"], convert4096);
            array = (JArray)obj["Sequencer"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.Sequencer.Length);
                for (n = 0; n < count; n++)
                {
                    this.Sequencer[n].Deserialize(array[n], convert4096);
                }
            }
            Trainer.Deserialize(obj["Trainer"], convert4096);
            array = (JArray)obj["Servo"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.Servo.Length);
                for (n = 0; n < count; n++)
                {
                    this.Servo[n].Deserialize(array[n], convert4096);
                }
            }
            // The byte casts keep the low 8 bits, so a JSON value of 300 becomes 300 - 256 = 44.
            FrameRate = (byte)obj["FrameRate"].GetUIntVal(FrameRate);
            SerialProtocol = (byte)obj["SerialProtocol"].GetUIntVal(SerialProtocol);
            RfAllowMask = (byte)obj["RfAllowMask"].GetUIntVal(RfAllowMask);
            OutputChannelCount = (byte)obj["OutputChannelCount"].GetUIntVal(OutputChannelCount);
            array = (JArray)obj["CenterReport"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.CenterReport.Length);
                for (n = 0; n < count; n++)
                {
                    this.CenterReport[n].Deserialize(array[n], convert4096);
                }
            }

            //Additions for other types
            StickMode = (byte)obj["StickMode"].GetUIntVal(StickMode);

            array = (JArray)obj["LogicalSwitch"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.LogicalSwitch.Length);
                for (n = 0; n < count; n++)
                {
                    this.LogicalSwitch[n].Deserialize(array[n], convert4096);
                }
            }

            array = (JArray)obj["ComboSwitch"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.ComboSwitch.Length);
                for (n = 0; n < count; n++)
                {
                    this.ComboSwitch[n].Deserialize(array[n], convert4096);
                }
            }

            array = (JArray)obj["VirtualSwitch"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.VirtualSwitch.Length);
                for (n = 0; n < count; n++)
                {
                    this.VirtualSwitch[n].Deserialize(array[n], convert4096);
                }
            }

            array = (JArray)obj["AnalogTrim"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.AnalogTrim.Length);
                for (n = 0; n < count; n++)
                {
                    this.AnalogTrim[n].Deserialize(array[n], convert4096);
                }
            }

            // ThrottleLimiter and ThrottleKill are read here, apart from ThrCut and ThrCurve
            // above. Each reads only its own key.
            ThrottleLimiter.Deserialize(obj["ThrottleLimiter"], convert4096);
            ThrottleKill.Deserialize(obj["ThrottleKill"], convert4096);

            array = (JArray)obj["GenCurve"];
            if (array != null)
            {
                int count = Math.Min(array.Count, this.GenCurve.Length);
                for (n = 0; n < count; n++)
                {
                    this.GenCurve[n].Deserialize(array[n], convert4096);
                }
            }

        }
    }

}
