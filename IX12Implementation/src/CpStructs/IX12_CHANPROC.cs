/*
 * IX12_CHANPROC holds a model's channel-processing configuration and moves it between three forms:
 * a flat byte image (ToBytes/FromBytes), a deep copy (Copy, done as a byte round trip) and a JSON
 * tree (Deserialize). FromBytes reads fields in exactly the order ToBytes writes them, and it
 * passes a running offset through each nested struct, whose FromBytes returns the offset after its
 * own bytes. Some values are translated on the way: device ids through DevIdMap, frame rate
 * through RfFrameRateMap and ten flight-mode analog values through ServoRangeMap. Four subclasses
 * each append one model-specific block after the base image, and CpUtilities picks the subclass
 * from the image's first byte.
 */
using IXInterface;
using IXInterface.CPComms;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;
using System.Text;
using Constants = IXInterface.Constants;

namespace IX12Implementation.CpStructs
{
    public class IX12_CHANPROC : ICPStruct
    {
        /// <summary>
        /// Written as the first byte of the image, which is where CpUtilities.CpFromBytes looks to
        /// choose a subclass. It also decides how SubTypeC is encoded on both write and read.
        /// </summary>
        public IXInterface.Constants.ModelType AircraftType = Constants.ModelType.mdlAcro;
        public byte SubTypeA = 0;
        public byte SubTypeB = 0;
        /// <summary>
        /// Declared as ushort but carried as a single byte in the image. For sailplanes it holds a
        /// Constants.DEVID value, and for other types a plain number.
        /// </summary>
        public ushort SubTypeC = 0;
        public byte SubTypeD = 0;
        public byte TrimMode = 0;
        /// <summary>
        /// thr_trim_rev
        /// </summary>
        public byte ThrTrimRev = 0;
        public uint TrimTypeMask = 0;
        /// <summary>
        /// Holds the value produced by RfFrameRateMap.OldToNew when read from bytes. ToBytes maps
        /// it back with NewToOld, but Deserialize stores the JSON number without mapping.
        /// </summary>
        public byte FrameRate = 0;
        public byte SerialProtocol = 0;
        public byte RfAllowMask = 0;
        /// <summary>
        /// Spare
        /// </summary>
        byte spare_8=0;
        ushort spare_16a = 0;
        ushort spare_16 = 0;

        /// <summary>
        /// Every array length here is repeated as a literal loop bound in the constructor, ToBytes
        /// and FromBytes. A change to one length has to be made in all of those places for the
        /// image to stay aligned.
        /// </summary>
        public IX12_INPUT_DATA[] Analog = new IX12_INPUT_DATA[12];

        public IX12_SPECIAL_DATA[] Special = new IX12_SPECIAL_DATA[2];

        public Constants.DEVID[] SoftSwitch = new Constants.DEVID[13];

        public IX12_INPUT_DATA[] Digital = new IX12_INPUT_DATA[25];
        public IX12_INPUT_TRIM[] Trim = new IX12_INPUT_TRIM[10];
        public IX12_LOG_SWITCH[] LogicalSwitch = new IX12_LOG_SWITCH[4];
        public IX12_COMBOSW[] ComboSwitch = new IX12_COMBOSW[2];
        public IX12_VIRTUAL_INPUT[] VirtualSwitch = new IX12_VIRTUAL_INPUT[4];
        public IX12_FMODE FlightMode = new IX12_FMODE();
        public Constants.DEVID[] TrimId = new Constants.DEVID[12];

        public IX12_DREXPO[] DrExpo = new IX12_DREXPO[3];

        public IX12_PMIX[] PMix = new IX12_PMIX[24];

        public IX12_THRCUT ThrCut = new IX12_THRCUT();

        /// <summary>
        /// thr_curve
        /// </summary>
        public IX12_THR_PIT ThrCurve = new IX12_THR_PIT();

        public IX12_CRACKROLL Crackroll = new IX12_CRACKROLL();

        public IX12_TWEAKER[] Tweak = new IX12_TWEAKER[4];

        public IX12_SEQUENCER[] Sequencer = new IX12_SEQUENCER[5];

        public IX12_TRAINER Trainer = new IX12_TRAINER();

        public IX12_SERVO[] Servo = new IX12_SERVO[20];

        /// <summary>
        /// Not written by ToBytes, read by FromBytes or set by Deserialize. A Copy therefore always
        /// comes back with the initial 12, whatever this instance holds.
        /// </summary>
        public byte OutputChannelCount = 12;

        public IX12_CENTER_REPORT[] CenterReport = new IX12_CENTER_REPORT[13];

        public IX12_TRIMMAP TrimMap = new IX12_TRIMMAP();

        /// <summary>
        /// Sixteen bytes carried at the end of the base image as four 4-byte words. FromBytes fills
        /// it and ToBytes writes it back unchanged, and JSON never sets it.
        /// </summary>
        private uint[] growthBuffer = new uint[4];

        /// <summary>
        /// Fills every array of nested struct type with a fresh instance, so that the serialization
        /// and Deserialize loops can call members on each element without null checks. SoftSwitch
        /// and TrimId hold enum values and keep their default of zero.
        /// </summary>
        public IX12_CHANPROC()
        {
            int x = 12;
            for (int i = 0; i < x; i++)
            {
                Analog[i] = new IX12_INPUT_DATA();
            }

            x = 2;
            for (int i = 0; i < x; i++)
            {
                Special[i] = new IX12_SPECIAL_DATA();
            }

            x = 25;
            for (int i = 0; i < x; i++)
            {
                Digital[i] = new IX12_INPUT_DATA();
            }

            x = 10;
            for (int i = 0; i < x; i++)
            {
                Trim[i] = new IX12_INPUT_TRIM();
            }

            x = 20;
            for (int i = 0; i < x; i++)
            {
                Servo[i] = new IX12_SERVO();
            }

            x = 3;
            for (int i = 0; i < x; i++)
            {
                DrExpo[i] = new IX12_DREXPO();
            }

            x = 24;
            for (int i = 0; i < x; i++)
            {
                PMix[i] = new IX12_PMIX();
            }

            x = 5;
            for (int i = 0; i < x; i++)
            {
                Sequencer[i] = new IX12_SEQUENCER();
            }

            x = 4;
            for (int i = 0; i < x; i++)
            {
                Tweak[i] = new IX12_TWEAKER();
            }

            x = 13;
            for (int i = 0; i < x; i++)
            {
                CenterReport[i] = new IX12_CENTER_REPORT();
            }

            x = 4;
            for (int i = 0; i < x; i++)
            {
                LogicalSwitch[i] = new IX12_LOG_SWITCH();
            }

            x = 4;
            for (int i = 0; i < x; i++)
            {
                VirtualSwitch[i] = new IX12_VIRTUAL_INPUT();
            }

            x = 2;
            for (int i = 0; i < x; i++)
            {
                ComboSwitch[i] = new IX12_COMBOSW();
            }
        }

        /// <summary>
        /// Deep-copies by writing this object's bytes and reading them into a new instance, so only
        /// state that ToBytes emits survives; OutputChannelCount, for one, does not.
        /// </summary>
        public virtual ICPStruct Copy()
        {
            IX12_CHANPROC ret = new IX12_CHANPROC();
            ret.FromBytes(ToBytes(),0);
            return ret;
        }

        /// <summary>
        /// Builds the image in a fixed wire order that differs from the field declaration order:
        /// for example, Trainer and FlightMode come right after the header, and Servo comes after
        /// Trim. Multi-byte values use BitConverter, so their byte order follows the running
        /// platform.
        /// </summary>
        public virtual byte[] ToBytes()
        {
            List<byte> result = new List<byte>();
            result.Add((byte)AircraftType);
            result.Add(SubTypeA);
            result.Add(SubTypeB);
            // For a sailplane, SubTypeC is treated as a DEVID and converted through
            // DevIdMap.DevId2Int before it is narrowed to one byte.
            if(AircraftType == Constants.ModelType.mdlSail)
            {
                result.Add( (byte)DevIdMap.DevId2Int( (Constants.DEVID)SubTypeC) );
            }
            else
            {
                // The cast keeps only the low 8 bits of the ushort; for example, 300 is written as
                // 44, and FromBytes reads it back as 44.
                result.Add((byte)SubTypeC);
            }
            result.Add((byte)RfFrameRateMap.NewToOld(FrameRate));
            result.Add(TrimMode);
            result.Add(ThrTrimRev);
            result.Add(SubTypeD);
            result.AddRange(BitConverter.GetBytes(TrimTypeMask));
            result.AddRange(Trainer.ToBytes());
            result.AddRange(FlightMode.ToBytes());
            for (int i = 0; i < 12; i++)
            {
                result.AddRange(Analog[i].ToBytes());
            }

            for (int i = 0; i < 2; i++)
            {
                result.AddRange(Special[i].ToBytes());
            }
            // Each of the 13 soft switches and 12 trim ids takes exactly one byte, after
            // conversion to the integer form used by DevIdMap.
            for (int i = 0; i < 13; i++)
            {
                result.Add( (byte)DevIdMap.DevId2Int(SoftSwitch[i]) );
            }
            for (int i = 0; i < 12; i++)
            {
                result.Add((byte)DevIdMap.DevId2Int(TrimId[i]));
            }

            result.Add(spare_8);

            for (int i = 0; i < 25; i++)
            {
                result.AddRange(Digital[i].ToBytes());
            }
            for (int i = 0; i < 10; i++)
            {
                result.AddRange(Trim[i].ToBytes());
            }
            for (int i = 0; i < 20; i++)
            {
                result.AddRange(Servo[i].ToBytes());
            }
            for (int i = 0; i < 3; i++)
            {
                result.AddRange(DrExpo[i].ToBytes());
            }
            for (int i = 0; i < 24; i++)
            {
                result.AddRange(PMix[i].ToBytes());
            }

            result.AddRange(ThrCut.ToBytes());
            result.AddRange(ThrCurve.ToBytes());
            result.AddRange(Crackroll.ToBytes());
            result.AddRange(BitConverter.GetBytes(spare_16a));
            for (int i = 0; i < 5; i++)
            {
                result.AddRange(Sequencer[i].ToBytes());
            }

            // The first ten FlightMode.Analog values are written here, in a separate block after
            // the sequencers. Each is converted with ServoRangeMap.To2048 and then written as 2
            // bytes.
            for (int i = 0; i < 10; i++)
            {
                result.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048((short)FlightMode.Analog[i])));
            }
            result.AddRange(BitConverter.GetBytes(spare_16));
            result.Add(SerialProtocol);
            result.Add(RfAllowMask);
            for (int i = 0; i < 4; i++)
            {
                result.AddRange(Tweak[i].ToBytes());
            }
            for (int i = 0; i < 13; i++)
            {
                result.AddRange(CenterReport[i].ToBytes());
            }
            for (int i = 0; i < 4; i++)
            {
                result.AddRange(LogicalSwitch[i].ToBytes());
            }

            for (int i = 0; i < 4; i++)
            {
                result.AddRange(VirtualSwitch[i].ToBytes());
            }

            for (int i = 0; i < 2; i++)
            {
                result.AddRange(ComboSwitch[i].ToBytes());
            }

            result.AddRange(TrimMap.ToBytes());

            for(int i=0;i<4;i++)
            {
                result.AddRange(BitConverter.GetBytes(growthBuffer[i]));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Reads the base layout starting at start and returns the offset just past the last byte
        /// consumed, which the subclasses use to find their own block. A buffer shorter than the
        /// layout makes an array index or BitConverter throw partway through, leaving the fields
        /// read so far already overwritten.
        /// </summary>
        public virtual int FromBytes(byte[] bytes, int start)
        {
            int offset = start;
            AircraftType = (IXInterface.Constants.ModelType)bytes[offset];
            offset++;
            SubTypeA = bytes[offset];
            offset++;
            SubTypeB = bytes[offset];
            offset++;
            // Mirrors ToBytes. AircraftType has just been read from the first byte, so the
            // sailplane branch decodes SubTypeC through DevIdMap.Int2DevId; otherwise the byte is
            // taken as is.
            if (AircraftType == Constants.ModelType.mdlSail)
            {
                SubTypeC = (ushort) DevIdMap.Int2DevId(bytes[offset]);
                offset++;
            }
            else
            {
                SubTypeC = bytes[offset];
                offset++;
            }
            // Exactly one byte is consumed whichever branch ran above, so the following fields
            // stay aligned.
            FrameRate = (byte)RfFrameRateMap.OldToNew(bytes[offset]);
            offset++;
            TrimMode = bytes[offset];
            offset++;
            ThrTrimRev = bytes[offset];
            offset++;
            SubTypeD = bytes[offset];
            offset++;
            TrimTypeMask = BitConverter.ToUInt32(bytes, offset);
            offset += 4;

            // Each nested FromBytes returns the next offset, and that offset is fed to the next
            // read. Reordering these calls shifts every later field.
            offset = Trainer.FromBytes(bytes, offset);
            offset = FlightMode.FromBytes(bytes, offset);
            for (int i = 0; i < 12; i++)
            {
                offset = Analog[i].FromBytes(bytes, offset);
            }

            for (int i = 0; i < 2; i++)
            {
                offset = Special[i].FromBytes(bytes, offset);
            }
            for (int i = 0; i < 13; i++)
            {
                SoftSwitch[i] = DevIdMap.Int2DevId( bytes[offset] );
                offset++;
            }
            for (int i = 0; i < 12; i++)
            {
                TrimId[i] = DevIdMap.Int2DevId(bytes[offset]);
                offset++;
            }

            spare_8 = bytes[offset];
            offset++;

            for (int i = 0; i < 25; i++)
            {
                offset = Digital[i].FromBytes(bytes, offset);
            }
            for (int i = 0; i < 10; i++)
            {
                offset = Trim[i].FromBytes(bytes, offset);
            }
            for (int i = 0; i < 20; i++)
            {
                offset = Servo[i].FromBytes(bytes, offset);
            }
            for (int i = 0; i < 3; i++)
            {
                offset = DrExpo[i].FromBytes(bytes, offset);
            }
            for (int i = 0; i < 24; i++)
            {
                offset = PMix[i].FromBytes(bytes, offset);
            }

            offset = ThrCut.FromBytes(bytes, offset);
            offset = ThrCurve.FromBytes(bytes, offset);
            offset = Crackroll.FromBytes(bytes, offset);
            spare_16a = BitConverter.ToUInt16(bytes, offset);
            offset += 2;
            for (int i = 0; i < 5; i++)
            {
                offset = Sequencer[i].FromBytes(bytes, offset);
            }

            // These ten values are assigned after FlightMode.FromBytes has run, so they replace
            // whatever that call put in Analog[0..9]. Each 2-byte value goes through
            // ServoRangeMap.To4096, the counterpart of To2048 in ToBytes.
            for (int i = 0; i < 10; i++)
            {
                FlightMode.Analog[i] = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, offset));
                offset += 2;
            }
            spare_16 = BitConverter.ToUInt16(bytes, offset);
            offset += 2;
            SerialProtocol = bytes[offset];
            offset++;
            RfAllowMask = bytes[offset];
            offset++;
            for (int i = 0; i < 4; i++)
            {
                offset = Tweak[i].FromBytes(bytes, offset);
            }
            for (int i = 0; i < 13; i++)
            {
                offset = CenterReport[i].FromBytes(bytes, offset);
            }
            for (int i = 0; i < 4; i++)
            {
                offset = LogicalSwitch[i].FromBytes(bytes, offset);
            }

            for (int i = 0; i < 4; i++)
            {
                offset = VirtualSwitch[i].FromBytes(bytes, offset);
            }

            for (int i = 0; i < 2; i++)
            {
                offset = ComboSwitch[i].FromBytes(bytes, offset);
            }

            offset = TrimMap.FromBytes(bytes, offset);

            // The four trailing words are read into growthBuffer, so ToBytes can write them back
            // byte for byte.
            for (int i = 0; i < 4; i++)
            {
                growthBuffer[i] = BitConverter.ToUInt32(bytes, offset);
                offset += 4;
            }

            return offset;
        }

        /// <summary>
        /// Updates the object in place from JSON. A null token leaves everything unchanged. For
        /// most scalars, a missing key keeps the current value because that value is passed as the
        /// default. For arrays, extra JSON elements are ignored and missing ones leave the tail
        /// untouched. A key present with a non-array value makes the JArray cast throw.
        /// </summary>
        public virtual void Deserialize(JToken obj, bool convert4096)
        {
            if(obj == null)
            {
                return;
            }
            // Unlike the other scalars, a missing or unreadable AircraftType resets the field to
            // mdlAcro rather than keeping the current value.
            AircraftType = JUtils.GetModelType(obj["AircraftType"], Constants.ModelType.mdlAcro);
            SubTypeA = (byte)JUtils.GetUIntVal(obj["SubTypeA"], SubTypeA);
            SubTypeB = (byte)JUtils.GetUIntVal(obj["SubTypeB"], SubTypeB);
            SubTypeC = (ushort)JUtils.GetUIntVal(obj["SubTypeC"], SubTypeC);
            SubTypeD = (byte)JUtils.GetUIntVal(obj["SubTypeD"], SubTypeD);
            TrimMode = (byte)JUtils.GetUIntVal(obj["TrimMode"], TrimMode);
            ThrTrimRev = (byte)JUtils.GetUIntVal(obj["ThrTrimRev"], ThrTrimRev);
            TrimTypeMask = JUtils.GetUIntVal(obj["TrimTypeMask"], TrimTypeMask);
            // Math.Min caps the loop at the fixed array length. For example, a 15-element "Analog"
            // array updates only entries 0 to 11, and a 5-element one updates entries 0 to 4.
            var arr = (JArray)obj["Analog"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, Analog.Length);
                for (int i = 0; i < count; i++)
                {
                    Analog[i].Deserialize(arr[i], convert4096);
                }
            }

            arr = (JArray)obj["Special"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, Special.Length);
                for (int i = 0; i < count; i++)
                {
                    Special[i].Deserialize(arr[i], convert4096);
                }
            }
            arr = (JArray)obj["SoftSwitch"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, SoftSwitch.Length);
                for (int i = 0; i < count; i++)
                {
                    // A soft-switch element that GetDevId cannot read becomes DEVID_UNUSED instead
                    // of keeping the existing value.
                    SoftSwitch[i] = JUtils.GetDevId(arr[i], Constants.DEVID.DEVID_UNUSED);
                }
            }
            arr = (JArray)obj["Digital"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, Digital.Length);
                for (int i = 0; i < count; i++)
                {
                    Digital[i].Deserialize(arr[i], convert4096);
                }
            }
            arr = (JArray)obj["Trim"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, Trim.Length);
                for (int i = 0; i < count; i++)
                {
                    Trim[i].Deserialize(arr[i], convert4096);
                }
            }
            FlightMode.Deserialize(obj["FlightMode"], convert4096);
            arr = (JArray)obj["TrimId"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, TrimId.Length);
                for (int i = 0; i < count; i++)
                {
                    TrimId[i] = JUtils.GetDevId(arr[i], Constants.DEVID.DEVID_UNUSED);
                }
            }
            arr = (JArray)obj["DrExpo"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, DrExpo.Length);
                for (int i = 0; i < count; i++)
                {
                    DrExpo[i].Deserialize(arr[i], convert4096);
                }
            }
            arr = (JArray)obj["PMix"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, PMix.Length);
                for (int i = 0; i < count; i++)
                {
                    PMix[i].Deserialize(arr[i], convert4096);
                }
            }
            ThrCut.Deserialize(obj["ThrCut"], convert4096);
            ThrCurve.Deserialize(obj["ThrCurve"], convert4096);
            Crackroll.Deserialize(obj["Crackroll"], convert4096);
            arr = (JArray)obj["Tweak"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, Tweak.Length);
                for (int i = 0; i < count; i++)
                {
                    Tweak[i].Deserialize(arr[i], convert4096);
                }
            }
            arr = (JArray)obj["Sequencer"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, Sequencer.Length);
                for (int i = 0; i < count; i++)
                {
                    Sequencer[i].Deserialize(arr[i], convert4096);
                }
            }
            Trainer.Deserialize(obj["Trainer"], convert4096);
            arr = (JArray)obj["Servo"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, Servo.Length);
                for (int i = 0; i < count; i++)
                {
                    Servo[i].Deserialize(arr[i], convert4096);
                }
            }
            // FrameRate is taken as given here, while FromBytes passes it through
            // RfFrameRateMap.OldToNew.
            FrameRate = (byte)JUtils.GetUIntVal(obj["FrameRate"], FrameRate);
            SerialProtocol = (byte) JUtils.GetUIntVal(obj["SerialProtocol"], SerialProtocol);
            RfAllowMask = (byte)JUtils.GetUIntVal(obj["RfAllowMask"], RfAllowMask);
            arr = (JArray)obj["CenterReport"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, CenterReport.Length);
                for (int i = 0; i < count; i++)
                {
                    CenterReport[i].Deserialize(arr[i], convert4096);
                }
            }
            arr = (JArray)obj["LogicalSwitch"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, LogicalSwitch.Length);
                for (int i = 0; i < count; i++)
                {
                    LogicalSwitch[i].Deserialize(arr[i], convert4096);
                }
            }
            arr = (JArray)obj["ComboSwitch"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, ComboSwitch.Length);
                for (int i = 0; i < count; i++)
                {
                    ComboSwitch[i].Deserialize(arr[i], convert4096);
                }
            }
            arr = (JArray)obj["VirtualSwitch"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, VirtualSwitch.Length);
                for (int i = 0; i < count; i++)
                {
                    VirtualSwitch[i].Deserialize(arr[i], convert4096);
                }
            }
            TrimMap.Deserialize(obj["TrimMap"], convert4096);
        }

        /// <summary>
        /// Returns a fixed figure rather than measuring ToBytes, so a layout change does not alter
        /// it. The method is not virtual, so the figure is the same on every subclass and does not
        /// grow with the appended model block.
        /// </summary>
        public int NumBytes()
        {
            return 7296;
        }
    }

    /// <summary>
    /// Image layout: the full base image followed directly by the Acro block. The other three
    /// subclasses follow the same pattern with their own block.
    /// </summary>
    public class IX12_CHANPROC_ACRO : IX12_CHANPROC
    {
        public IX12_ACRO Acro = new IX12_ACRO();

        /// <summary>
        /// Creates the same subclass for the copy, so the Acro block is read back rather than lost.
        /// </summary>
        public override ICPStruct Copy()
        {
            IX12_CHANPROC_ACRO ret = new IX12_CHANPROC_ACRO();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public override byte[] ToBytes()
        {
            List<byte> result = new List<byte>();
            result.AddRange(base.ToBytes());
            result.AddRange(Acro.ToBytes());
            return result.ToArray();
        }

        /// <summary>
        /// base.FromBytes returns the position where the base layout ends, and the Acro block is
        /// read from there.
        /// </summary>
        public override int FromBytes(byte[] bytes, int start)
        {
            int offset = start;
            offset = base.FromBytes(bytes, offset);
            offset = Acro.FromBytes(bytes, offset);
            return offset;
        }

        /// <summary>
        /// The early return is needed before obj["Acro"] is reached, because indexing a null token
        /// would throw.
        /// </summary>
        public override void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            base.Deserialize(obj, convert4096);
            Acro.Deserialize(obj["Acro"], convert4096);
        }
    }

    public class IX12_CHANPROC_HELI : IX12_CHANPROC
    {
        public IX12_HELI Helicopter = new IX12_HELI();

        public override ICPStruct Copy()
        {
            IX12_CHANPROC_HELI ret = new IX12_CHANPROC_HELI();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public override byte[] ToBytes()
        {
            List<byte> result = new List<byte>();
            result.AddRange(base.ToBytes());
            result.AddRange(Helicopter.ToBytes());
            return result.ToArray();
        }

        public override int FromBytes(byte[] bytes, int start)
        {
            int offset = start;
            offset = base.FromBytes(bytes, offset);
            offset = Helicopter.FromBytes(bytes, offset);
            return offset;
        }

        public override void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            base.Deserialize(obj, convert4096);
            Helicopter.Deserialize(obj["Helicopter"], convert4096);
        }
    }

    public class IX12_CHANPROC_SAIL : IX12_CHANPROC
    {
        /// <summary>
        /// The image ends with the Sailplane block. Because AircraftType in the base image is
        /// mdlSail for these images, SubTypeC is encoded through DevIdMap.
        /// </summary>
        public IX12_SAIL Sailplane = new IX12_SAIL();

        public override ICPStruct Copy()
        {
            IX12_CHANPROC_SAIL ret = new IX12_CHANPROC_SAIL();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public override byte[] ToBytes()
        {
            List<byte> result = new List<byte>();
            result.AddRange(base.ToBytes());
            result.AddRange(Sailplane.ToBytes());
            return result.ToArray();
        }

        public override int FromBytes(byte[] bytes, int start)
        {
            int offset = start;
            offset = base.FromBytes(bytes, offset);
            offset = Sailplane.FromBytes(bytes, offset);
            return offset;
        }
        public override void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            base.Deserialize(obj, convert4096);
            Sailplane.Deserialize(obj["Sailplane"], convert4096);
        }
    }

    public class IX12_CHANPROC_MULTI : IX12_CHANPROC
    {
        public IX12_MULTI Multirotor = new IX12_MULTI();

        public override ICPStruct Copy()
        {
            IX12_CHANPROC_MULTI ret = new IX12_CHANPROC_MULTI();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public override byte[] ToBytes()
        {
            List<byte> result = new List<byte>();
            result.AddRange(base.ToBytes());
            result.AddRange(Multirotor.ToBytes());
            return result.ToArray();
        }

        public override int FromBytes(byte[] bytes, int start)
        {
            int offset = start;
            offset = base.FromBytes(bytes, offset);
            offset = Multirotor.FromBytes(bytes, offset);
            return offset;
        }
        public override void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            base.Deserialize(obj, convert4096);
            Multirotor.Deserialize(obj["Multirotor"], convert4096);
        }
    }

    /// <summary>
    /// GetCpSize creates an ACRO instance only to call NumBytes. Because NumBytes is not virtual,
    /// the result is the base figure and excludes the Acro block.
    /// </summary>
    public class CpUtilities
    {
        public static int GetCpSize()
        {
            var temp = new IX12_CHANPROC_ACRO();
            return temp.NumBytes();
        }
        /// <summary>
        /// Chooses the subclass from the image's first byte, which ToBytes always writes as
        /// AircraftType, and then fills it from offset 0. The call dispatches to the subclass's
        /// FromBytes, so the model block is read too, and the returned offset is discarded. An
        /// empty array makes the first read throw.
        /// </summary>
        public static IX12_CHANPROC CpFromBytes(byte[] bytes)
        {
            var type = (Constants.ModelType)bytes[0];
            IX12_CHANPROC temp = null;
            switch (type)
            {
                case Constants.ModelType.mdlAcro:
                    temp = new IX12_CHANPROC_ACRO();
                    temp.FromBytes(bytes, 0);
                    break;
                case Constants.ModelType.mdlHeli:
                    temp = new IX12_CHANPROC_HELI();
                    temp.FromBytes(bytes, 0);
                    break;
                case Constants.ModelType.mdlSail:
                    temp = new IX12_CHANPROC_SAIL();
                    temp.FromBytes(bytes, 0);
                    break;
                case Constants.ModelType.mdlMulti:
                    temp = new IX12_CHANPROC_MULTI();
                    temp.FromBytes(bytes, 0);
                    break;
                // Any model type other than the four handled above falls back to the Acro layout,
                // so bytes after the base image are read as an Acro block.
                default:
                    temp = new IX12_CHANPROC_ACRO();
                    temp.FromBytes(bytes, 0);
                    break;
            }
            return temp;
        }
    }
}
