/*
 * Converts flap-mix and camber-mix settings between in-memory objects, a fixed byte record and
 * JSON. Both entry types use the same 20-byte layout, and each container holds ten entries
 * followed by a condition byte, a spare byte, a 2-byte position mask and a 16-byte name, 220 bytes
 * in all. The containers hand byte and JSON work to their entries in index order, moving the
 * offset forward by each entry's NumBytes. In memory, values sit on the 4096 scale: ToBytes
 * rescales them to 2048 through ServoRangeMap and FromBytes rescales them back, but the camber
 * entry rescales only its offset and speed. Copy and Clone go through ToBytes and then FromBytes,
 * so the augment and OTF objects are never carried over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Shared;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace IX12Implementation.CpStructs
{
    /// <summary>
    /// One 20-byte point of a flap mix curve: eight 16-bit servo values, a 16-bit speed, an analog
    /// device byte and a spare byte.
    /// </summary>
    public class IX12SUB_SAIL_EFM : ICPStruct, ISubSailEfm
    {
        /// <summary>
        /// The offset is the first field in the record, and it is rescaled in the same way as the
        /// surface values.
        /// </summary>
        private Int16 offset;

        /// <summary>
        /// The seven surface values are held on the 4096 scale. They are written in declaration
        /// order, from flapLeft through elevator, straight after the offset.
        /// </summary>
        private Int16 flapLeft;
        private Int16 flapRight;
        private Int16 flaperonLeft;
        private Int16 flaperonRight;
        private Int16 tiperonLeft;
        private Int16 tiperonRight;
        private Int16 elevator;

        /// <summary>
        /// Speed is held in 32 bits even though the record gives it two bytes. The Speed setter
        /// stores any uint without narrowing it.
        /// </summary>
        private UInt32 speed;
        /// <summary>
        /// This goes into the record as a single byte through DevIdMap.DevId2Int and is read back
        /// with DevIdMap.Int2DevId.
        /// </summary>
        private DEVID analogID;
        /// <summary>
        /// The spare byte is carried through unchanged, so whatever value was read is written back
        /// out.
        /// </summary>
        private Byte spare_8;

        #region ICPStruct implements

        /// <summary>
        /// 8*2 + 2 + 1 + 1 = 20. IX12_SAIL_EFMIX uses this value to step through its ten entries.
        /// </summary>
        public int NumBytes()
        {
            return 20;
        }

        /// <summary>
        /// Because the copy is rebuilt from bytes, any value that does not come back unchanged
        /// through To2048 and then To4096 will differ in the copy.
        /// </summary>
        public ICPStruct Copy()
        {
            IX12SUB_SAIL_EFM ret = new IX12SUB_SAIL_EFM();
            // The fresh array is exactly one entry long, so reading from offset 0 uses all of it.
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        /// <summary>
        /// Every servo value and the speed are rescaled to the 2048 scale before writing. Keep this
        /// order in step with FromBytes.
        /// </summary>
        public byte[] ToBytes()
        {
            // The field order below defines the layout that FromBytes reads back: the offset, the
            // seven surfaces, the speed, the analog device and the spare byte.
            List<byte> ret = new List<byte>();
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(this.offset)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(this.flapLeft)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(this.flapRight)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(this.flaperonLeft)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(this.flaperonRight)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(this.tiperonLeft)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(this.tiperonRight)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(this.elevator)));
            // The result of this call is discarded; the value written comes from the next line.
            ServoRangeMap.SpeedTo2048(this.speed);
            // Speed is held as a 32-bit value but written as 2 bytes, taking whatever type
            // SpeedTo2048 returns.
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.SpeedTo2048(this.speed)));
            // The DevId2Int result is cast to Byte, so only its low eight bits reach the record.
            ret.Add((Byte)DevIdMap.DevId2Int(this.analogID));
            ret.Add(this.spare_8);
            return ret.ToArray();
        }

        /// <summary>
        /// Reads 20 bytes from start and returns start + 20. The buffer must hold at least that
        /// many bytes, or BitConverter or the indexer throws.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int i = start;
            // Trace with start = 40: the offset is at 40, the surfaces at 42 to 55, the speed at
            // 56, the analog byte at 58 and the spare at 59, and the method returns 60.
            this.offset = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i)); i += 2;

            this.flapLeft = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i)); i += 2;
            this.flapRight = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i)); i += 2;
            this.flaperonLeft = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i)); i += 2;
            this.flaperonRight = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i)); i += 2;
            this.tiperonLeft = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i)); i += 2;
            this.tiperonRight = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i)); i += 2;
            this.elevator = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i)); i += 2;
            // The speed is read as two unsigned bytes and widened to the 32-bit field.
            this.speed = ServoRangeMap.SpeedTo4096(BitConverter.ToUInt16(bytes, i)); i += 2;
            // The raw byte is mapped back to a DEVID with no range check in this method.
            this.analogID = DevIdMap.Int2DevId(bytes[i]); i += 1;
            this.spare_8 = bytes[i]; i += 1;

            return i;
        }

        /// <summary>
        /// Clone is just Copy cast to the interface, so it has the same byte round-trip behaviour.
        /// </summary>
        public ISubSailEfm Clone()
        {
            return (ISubSailEfm)Copy();
        }
        #endregion
        #region ISubSailEfm implements

        /// <summary>
        /// Each int setter narrows to Int16, so values outside -32768..32767 wrap around. For
        /// example, 40000 is stored as -25536.
        /// </summary>
        public int Offset
        {

            get { return this.offset; }
            set { this.offset = (Int16)value; }
        }

        public int FlapLeft
        {
            get { return this.flapLeft; }
            set { this.flapLeft = (Int16)value; }
        }

        public int FlapRight
        {
            get { return this.flapRight; }
            set { this.flapRight = (Int16)value; }
        }

        public int FlaperonLeft
        {
            get { return this.flaperonLeft; }
            set { this.flaperonLeft = (Int16)value; }
        }

        public int FlaperonRight
        {
            get { return this.flaperonRight; }
            set { this.flaperonRight = (Int16)value; }
        }

        public int TiperonLeft
        {
            get { return this.tiperonLeft; }
            set { this.tiperonLeft = (Int16)value; }
        }

        public int TiperonRight
        {
            get { return this.tiperonRight; }
            set { this.tiperonRight = (Int16)value; }
        }

        public int Elevator
        {
            get { return this.elevator; }
            set { this.elevator = (Int16)value; }
        }

        /// <summary>
        /// Unlike the servo setters, this keeps all 32 bits. The narrowing happens only when the
        /// value is written to bytes or loaded from JSON with convert4096 set.
        /// </summary>
        public uint Speed
        {
            get { return this.speed; }
            set { this.speed = value; }
        }

        public DEVID AnalogId
        {
            get { return this.analogID; }
            set { this.analogID = value; }
        }

        #endregion

        #region IConvert implements
        /// <summary>
        /// Every servo value and the speed are rescaled only when convert4096 is set; otherwise
        /// they are kept as read. Missing keys keep the current values.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            // A null token leaves every field as it was.
            if (obj == null)
            {
                return;
            }
            // When the key is missing, val is the current value, and the condition skips
            // rescaling. For example, with convert4096 set and no Offset key, Offset is assigned
            // its own value and stays the same.
            var val = JUtils.GetIntVal(obj["Offset"], this.Offset);
            this.Offset = convert4096 && obj["Offset"] != null ? IXInterface.ServoRangeMap.To4096((Int16)val) : val;
            val = JUtils.GetIntVal(obj["FlapLeft"], this.FlapLeft);
            this.FlapLeft = convert4096 && obj["FlapLeft"] != null ? IXInterface.ServoRangeMap.To4096((Int16)val) : val;
            val = JUtils.GetIntVal(obj["FlapRight"], this.FlapRight);
            this.FlapRight = convert4096 && obj["FlapRight"] != null ? IXInterface.ServoRangeMap.To4096((Int16)val) : val;
            val = JUtils.GetIntVal(obj["FlaperonLeft"], this.FlaperonLeft);
            this.FlaperonLeft = convert4096 && obj["FlaperonLeft"] != null ? IXInterface.ServoRangeMap.To4096((Int16)val) : val;
            val = JUtils.GetIntVal(obj["FlaperonRight"], this.FlaperonRight);
            this.FlaperonRight = convert4096 && obj["FlaperonRight"] != null ? IXInterface.ServoRangeMap.To4096((Int16)val) : val;
            val = JUtils.GetIntVal(obj["TiperonLeft"], this.TiperonLeft);
            this.TiperonLeft = convert4096 && obj["TiperonLeft"] != null ? IXInterface.ServoRangeMap.To4096((Int16)val) : val;
            val = JUtils.GetIntVal(obj["TiperonRight"], this.TiperonRight);
            this.TiperonRight = convert4096 && obj["TiperonRight"] != null ? IXInterface.ServoRangeMap.To4096((Int16)val) : val;
            val = JUtils.GetIntVal(obj["Elevator"], this.Elevator);
            this.Elevator = convert4096 && obj["Elevator"] != null ? IXInterface.ServoRangeMap.To4096((Int16)val) : val;
            // Speed is read as an unsigned value, with the current Speed as the default.
            var uval = JUtils.GetUIntVal(obj["Speed"], this.Speed);
            // The cast to UInt16 drops everything above 16 bits before rescaling.
            this.Speed = convert4096 && obj["Speed"] != null ? IXInterface.ServoRangeMap.SpeedTo4096((UInt16)uval) : uval;
            // The analog device is never rescaled, whatever convert4096 is.
            this.AnalogId = JUtils.GetDevId(obj["AnalogId"], this.AnalogId);
        }
        #endregion
    }

    /// <summary>
    /// 220-byte mix record: ten 20-byte entries (200), then condition, spare, a 2-byte position
    /// mask and a 16-byte name. The augment and OTF objects are not part of the bytes.
    /// </summary>
    public class IX12_SAIL_EFMIX : ICPStruct, ISailEfMix
    {
        /// <summary>
        /// ToBytes and FromBytes always walk exactly ten entries, so this array must keep ten
        /// non-null elements.
        /// </summary>
        private IX12SUB_SAIL_EFM[] efmsub = new IX12SUB_SAIL_EFM[10];
        /// <summary>
        /// The name is written padded or cut to 16 bytes. On reading, every zero character is
        /// removed from it.
        /// </summary>
        private string mixName = string.Empty;

        /// <summary>
        /// The OTF objects exist only in memory. They are not in the byte record, they carry
        /// JsonIgnore, and Deserialize does not read them.
        /// </summary>
        private IX12_OTF otfIdFlap = new IX12_OTF();
        private IX12_OTF otfIdFlaperon = new IX12_OTF();
        private IX12_OTF otfIdTiperon = new IX12_OTF();
        private IX12_OTF otfIdElevator = new IX12_OTF();

        /// <summary>
        /// The augment is handled like the OTF objects: it is outside the record and is not loaded
        /// from JSON.
        /// </summary>
        private IX12_AUGMENT augment = new IX12_AUGMENT();

        /// <summary>
        /// These three fields come after the ten entries in the record, at relative offsets 200,
        /// 201 and 202.
        /// </summary>
        private DEVID conditionID;
        private Byte spare_8;
        private UInt16 activePositions;

        /// <summary>
        /// Fills every slot so serialization never meets a null entry.
        /// </summary>
        public IX12_SAIL_EFMIX()
        {
            // The bound of 10 matches the array size that ToBytes and FromBytes loop over.
            for (int i = 0, ii = 10; i < ii; i++)
            {
                this.efmsub[i] = new IX12SUB_SAIL_EFM();
            }
        }
        

        #region ICPStruct implements

        /// <summary>
        /// 10*20 + 1 + 1 + 2 + 16 = 220.
        /// </summary>
        public int NumBytes()
        {
            return 220;
        }

        /// <summary>
        /// The new container's constructor creates fresh entries, OTF and augment objects, and
        /// FromBytes then fills those entries. The copy therefore shares no entry objects with the
        /// source.
        /// </summary>
        public ICPStruct Copy()
        {
            IX12_SAIL_EFMIX ret = new IX12_SAIL_EFMIX();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            // Entry i fills relative bytes i*20 to i*20+19. For example, entry 9 fills bytes 180
            // to 199.
            for (int i = 0; i < 10; i++)
            {
                ret.AddRange(this.efmsub[i].ToBytes());
            }
            // Here the condition and spare come before activePositions. The swashplate record puts
            // them in the other order.
            ret.Add((Byte)DevIdMap.DevId2Int(this.conditionID));
            ret.Add(this.spare_8);
            ret.AddRange(BitConverter.GetBytes(this.activePositions));
            // A name of any length takes exactly 16 bytes, so the record stays at 220 bytes.
            ret.AddRange(CpSupportUtils.StringToBytes(this.mixName, 16));
            return ret.ToArray();
        }

        /// <summary>
        /// Each entry advances the offset by its own NumBytes, so the returned offset is start +
        /// 220.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int i = start;
            for (int j = 0, jj = 10; j < jj; j++)
            {
                // The existing entry objects are filled in place rather than replaced, so anyone
                // holding a reference to an Efmsub element sees the new values.
                this.efmsub[j].FromBytes(bytes, i);
                i += this.efmsub[j].NumBytes();
            }
            // With start = 0, the loop leaves i at 200: the condition is at 200, the spare at 201,
            // the mask at 202-203 and the name at 204-219, and the method returns 220.
            this.conditionID = DevIdMap.Int2DevId(bytes[i]); i += 1;
            spare_8 = bytes[i]; i += 1;
            this.activePositions = BitConverter.ToUInt16(bytes, i); i += 2;
            // The name is decoded as in the swashplate record: each byte becomes one char, and
            // zero chars are dropped afterwards.
            var nameBytes = new char[16];
            for (int j = 0; j < 16; j++, i += 1)
            {
                nameBytes[j] = (char)bytes[i];
            }
            this.mixName = new String(nameBytes.Where(c => (c != 0)).ToArray());
            return i;
        }

        public ISailEfMix Clone()
        {
            return (ISailEfMix)Copy();
        }

        #endregion

        #region ISailEfMix implements
        /// <summary>
        /// The getter returns the internal array itself, so changes made through it alter this mix
        /// directly.
        /// </summary>
        public ISubSailEfm[] Efmsub
        {
            get
            {
                return this.efmsub;
            }
            // Will throw if the array is not an IX12SUB_SAIL_EFM[]. An array shorter than ten
            // entries, or one holding nulls, breaks ToBytes and FromBytes later.
            set
            {
                this.efmsub = (IX12SUB_SAIL_EFM[])value;
            }
        }

        public DEVID ConditionId
        {
            get { return this.conditionID; }
            set { this.conditionID = value; }
        }

        /// <summary>
        /// Only the low 16 bits are kept. For example, 0x10001 is stored as 1.
        /// </summary>
        public uint ActivePositions
        {
            get { return this.activePositions; }
            set { this.activePositions = (UInt16)value; }
        }

        public string MixName
        {
            get { return this.mixName; }
            set { this.mixName = value; }
        }

        /// <summary>
        /// The setter's cast throws for any IAugment that is not an IX12_AUGMENT.
        /// </summary>
        [JsonIgnore]
        public IAugment Augment
        {
            get { return this.augment; }
            set { this.augment = (IX12_AUGMENT)value; }
        }

        /// <summary>
        /// Each OTF setter throws for an IOtf that is not an IX12_OTF.
        /// </summary>
        [JsonIgnore]
        public IOtf OtfFlap
        {
            get { return this.otfIdFlap; }
            set { this.otfIdFlap = (IX12_OTF)value; }
        }

        [JsonIgnore]
        public IOtf OtfFlaperon
        {
            get { return this.otfIdFlaperon; }
            set { this.otfIdFlaperon = (IX12_OTF)value; }
        }

        [JsonIgnore]
        public IOtf OtfTiperon
        {
            get { return this.otfIdTiperon; }
            set { this.otfIdTiperon = (IX12_OTF)value; }
        }

        [JsonIgnore]
        public IOtf OtfElevator
        {
            get { return this.otfIdElevator; }
            set { this.otfIdElevator = (IX12_OTF)value; }
        }
        #endregion

        #region IConvert implements
        /// <summary>
        /// Augment and the OTF objects are not read here. Entries beyond the JSON array keep their
        /// current values.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            // A null token leaves the entries and all other fields untouched.
            if (obj == null)
            {
                return;
            }

            // A direct cast; it throws if Efmsub holds something other than an array.
            JArray ea = (JArray)obj["Efmsub"];
            // If the Efmsub key is missing, all ten entries keep their current values.
            if (ea != null)
            {
                // Extra JSON elements beyond ten are ignored.
                int ii = Math.Min(ea.Count, efmsub.Length);
                for (int i = 0; i < ii; i++)
                {
                    // JSON element i goes to entry i with the same convert4096 flag, with no
                    // reordering and no gaps.
                    efmsub[i].Deserialize(ea[i], convert4096);
                }
            }
            // These fields do not depend on the entries, so reading them after the array does not
            // change the result.
            this.ConditionId = JUtils.GetDevId(obj["ConditionId"], this.ConditionId);
            this.ActivePositions = JUtils.GetUIntVal(obj["ActivePositions"], this.ActivePositions);
            this.MixName = JUtils.GetString(obj["MixName"], this.MixName);
        }
        #endregion
    }

    /// <summary>
    /// Same 20-byte layout as IX12SUB_SAIL_EFM. Here only offset and speed are rescaled between the
    /// 2048 and 4096 scales; the seven surface values are stored as they are.
    /// </summary>
    public class IX12SUB_SAIL_CAMBER_MIX : ICPStruct, ISubSailCamberMix
    {
        /// <summary>
        /// The offset is the only servo value in this entry that passes through the 2048/4096 scale
        /// change.
        /// </summary>
        private Int16 offset;

        /// <summary>
        /// The surface values go to and from bytes and JSON exactly as they are held, with no scale
        /// change.
        /// </summary>
        private Int16 flapLeft;
        private Int16 flapRight;
        private Int16 flaperonLeft;
        private Int16 flaperonRight;
        private Int16 tiperonLeft;
        private Int16 tiperonRight;
        private Int16 elevator;

        /// <summary>
        /// The speed goes through the same SpeedTo2048 and SpeedTo4096 pair as in the flap-mix
        /// entry.
        /// </summary>
        private UInt32 speed;
        private DEVID analogID;
        private Byte spare_8;

        #region ICPStruct implements

        public int NumBytes()
        {
            return 20;
        }

        /// <summary>
        /// The copy goes through bytes, so only the offset and speed are rescaled in transit. The
        /// surface values come back bit for bit.
        /// </summary>
        public ICPStruct Copy()
        {
            IX12SUB_SAIL_CAMBER_MIX ret = new IX12SUB_SAIL_CAMBER_MIX();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public byte[] ToBytes()
        {
            // Same 20-byte field order as the flap-mix entry, so the two entry types take up equal
            // space in their containers.
            List<byte> ret = new List<byte>();
            ret.AddRange(BitConverter.GetBytes(IXInterface.ServoRangeMap.To2048(this.offset)));
            // No scale conversion, unlike the flap mix. FromBytes and Deserialize also leave these
            // values unscaled, so all three have to stay in step.
            ret.AddRange(BitConverter.GetBytes(this.flapLeft));
            ret.AddRange(BitConverter.GetBytes(this.flapRight));
            ret.AddRange(BitConverter.GetBytes(this.flaperonLeft));
            ret.AddRange(BitConverter.GetBytes(this.flaperonRight));
            ret.AddRange(BitConverter.GetBytes(this.tiperonLeft));
            ret.AddRange(BitConverter.GetBytes(this.tiperonRight));
            ret.AddRange(BitConverter.GetBytes(this.elevator));
            // The speed takes relative bytes 16-17, followed by the analog byte at 18 and the
            // spare at 19.
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.SpeedTo2048(this.speed)));
            ret.Add((Byte)DevIdMap.DevId2Int(this.analogID));
            ret.Add(this.spare_8);
            return ret.ToArray();
        }

        /// <summary>
        /// Reads 20 bytes from start and returns start + 20, using the same offsets as
        /// IX12SUB_SAIL_EFM.FromBytes.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int i = start;
            // Only the offset is rescaled; the servo values that follow are copied raw.
            this.offset = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i)); i += 2;
            this.flapLeft = BitConverter.ToInt16(bytes, i); i += 2;
            this.flapRight = BitConverter.ToInt16(bytes, i); i += 2;
            this.flaperonLeft = BitConverter.ToInt16(bytes, i); i += 2;
            this.flaperonRight = BitConverter.ToInt16(bytes, i); i += 2;
            this.tiperonLeft = BitConverter.ToInt16(bytes, i); i += 2;
            this.tiperonRight = BitConverter.ToInt16(bytes, i); i += 2;
            this.elevator = BitConverter.ToInt16(bytes, i); i += 2;
            // The speed is read as unsigned and rescaled, like the offset but unlike the surfaces.
            this.speed = ServoRangeMap.SpeedTo4096(BitConverter.ToUInt16(bytes, i)); i += 2;
            this.analogID = DevIdMap.Int2DevId(bytes[i]); i += 1;
            this.spare_8 = bytes[i]; i += 1;

            return i;
        }

        /// <summary>
        /// Clone goes through Copy, so it has the same round-trip behaviour.
        /// </summary>
        public ISubSailCamberMix Clone()
        {
            return (ISubSailCamberMix)Copy();
        }
        #endregion
        #region ISubSailCamberMix implements

        /// <summary>
        /// The setters narrow to Int16, with the same wrap-around as in the flap-mix entry.
        /// </summary>
        public int Offset
        {
            get { return this.offset; }
            set { this.offset = (Int16)value; }
        }

        public int FlapLeft
        {
            get { return this.flapLeft; }
            set { this.flapLeft = (Int16)value; }
        }

        public int FlapRight
        {
            get { return this.flapRight; }
            set { this.flapRight = (Int16)value; }
        }

        public int FlaperonLeft
        {
            get { return this.flaperonLeft; }
            set { this.flaperonLeft = (Int16)value; }
        }

        public int FlaperonRight
        {
            get { return this.flaperonRight; }
            set { this.flaperonRight = (Int16)value; }
        }

        public int TiperonLeft
        {
            get { return this.tiperonLeft; }
            set { this.tiperonLeft = (Int16)value; }
        }

        public int TiperonRight
        {
            get { return this.tiperonRight; }
            set { this.tiperonRight = (Int16)value; }
        }

        public int Elevator
        {
            get { return this.elevator; }
            set { this.elevator = (Int16)value; }
        }

        public uint Speed
        {
            get { return this.speed; }
            set { this.speed = value; }
        }

        public DEVID AnalogId
        {
            get { return this.analogID; }
            set { this.analogID = value; }
        }
        #endregion

        #region IConvert implements
        /// <summary>
        /// convert4096 applies only to Offset and Speed. The surface values are taken as they are,
        /// matching the raw byte handling.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            // A null token leaves the entry unchanged.
            if (obj == null)
            {
                return;
            }

            // The offset follows the same rule as in the flap-mix entry: it is rescaled only when
            // convert4096 is set and the key is present.
            var val = JUtils.GetIntVal(obj["Offset"], this.Offset);
            this.Offset = convert4096 && obj["Offset"] != null ? IXInterface.ServoRangeMap.To4096((Int16)val) : val;
            // The surface keys are read directly, with no rescaling whatever convert4096 is. A
            // missing key keeps the current value.
            this.FlapLeft = JUtils.GetIntVal(obj["FlapLeft"], this.FlapLeft);
            this.FlapRight = JUtils.GetIntVal(obj["FlapRight"], this.FlapRight);
            this.FlaperonLeft = JUtils.GetIntVal(obj["FlaperonLeft"], this.FlaperonLeft);
            this.FlaperonRight = JUtils.GetIntVal(obj["FlaperonRight"], this.FlaperonRight);
            this.TiperonLeft = JUtils.GetIntVal(obj["TiperonLeft"], this.TiperonLeft);
            this.TiperonRight = JUtils.GetIntVal(obj["TiperonRight"], this.TiperonRight);
            this.Elevator = JUtils.GetIntVal(obj["Elevator"], this.Elevator);
            // The speed is rescaled only when the flag is set and the key is present. Its value is
            // first narrowed to 16 bits.
            var uval = JUtils.GetUIntVal(obj["Speed"], this.Speed);
            this.Speed = convert4096 && obj["Speed"] != null ? IXInterface.ServoRangeMap.SpeedTo4096((UInt16)uval) : uval;
            this.AnalogId = JUtils.GetDevId(obj["AnalogId"], this.AnalogId);
        }
        #endregion
    }
    /// <summary>
    /// Same 220-byte layout as IX12_SAIL_EFMIX, built from ten camber entries.
    /// </summary>
    public class IX12_SAIL_CAMBER_MIX : ICPStruct, ISailCamberMix
    {
        /// <summary>
        /// Always exactly ten non-null entries, which ToBytes and FromBytes index directly.
        /// </summary>
        private IX12SUB_SAIL_CAMBER_MIX[] efmsub = new IX12SUB_SAIL_CAMBER_MIX[10];
        /// <summary>
        /// The name is padded or cut to 16 bytes on output, and zero chars are dropped on input.
        /// </summary>
        private string mixName = string.Empty;

        /// <summary>
        /// The OTF and augment objects below stay outside both the byte record and Deserialize.
        /// </summary>
        private IX12_OTF otfIdFlap = new IX12_OTF();
        private IX12_OTF otfIdFlaperon = new IX12_OTF();
        private IX12_OTF otfIdTiperon = new IX12_OTF();
        private IX12_OTF otfIdElevator = new IX12_OTF();

        private IX12_AUGMENT augment = new IX12_AUGMENT();

        /// <summary>
        /// These fields follow the ten entries at relative offsets 200, 201 and 202-203, the same
        /// as in the flap mix.
        /// </summary>
        private DEVID conditionID;
        private Byte spare_8;
        private UInt16 activePositions;

        /// <summary>
        /// Filling every slot here lets ToBytes, FromBytes and Deserialize use the entries without
        /// null checks.
        /// </summary>
        public IX12_SAIL_CAMBER_MIX()
        {
            for (int i = 0, ii = 10; i < ii; i++)
            {
                this.efmsub[i] = new IX12SUB_SAIL_CAMBER_MIX();
            }
        }
        

        #region ICPStruct implements

        /// <summary>
        /// 10 * 20 + 1 + 1 + 2 + 16 = 220, the same size as the flap-mix container.
        /// </summary>
        public int NumBytes()
        {
            return 220;
        }

        /// <summary>
        /// The copy gets fresh entry, OTF and augment objects. Only the values in the byte record
        /// are carried over.
        /// </summary>
        public ICPStruct Copy()
        {
            IX12_SAIL_CAMBER_MIX ret = new IX12_SAIL_CAMBER_MIX();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            for (int i = 0; i < 10; i++)
            {
                // Each camber entry adds 20 bytes, so the ten entries end at relative byte 200.
                ret.AddRange(this.efmsub[i].ToBytes());
            }
            ret.Add((Byte)DevIdMap.DevId2Int(this.conditionID));
            ret.Add(this.spare_8);
            ret.AddRange(BitConverter.GetBytes(this.activePositions));
            ret.AddRange(CpSupportUtils.StringToBytes(this.mixName, 16));
            return ret.ToArray();
        }

        /// <summary>
        /// Reads 220 bytes from start and returns start + 220. The buffer must be at least that
        /// long.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int i = start;
            for (int j = 0, jj = 10; j < jj; j++)
            {
                // Entries are overwritten in place, and the offset moves forward by each entry's
                // NumBytes.
                this.efmsub[j].FromBytes(bytes, i);
                i += this.efmsub[j].NumBytes();
            }
            this.conditionID = DevIdMap.Int2DevId(bytes[i]); i += 1;
            spare_8 = bytes[i]; i += 1;
            this.activePositions = BitConverter.ToUInt16(bytes, i); i += 2;
            var nameBytes = new char[16];
            for (int j = 0; j < 16; j++, i += 1)
            {
                nameBytes[j] = (char)bytes[i];
            }
            // Zero chars are removed wherever they sit in the 16-byte name field.
            this.mixName = new String(nameBytes.Where(c => (c != 0)).ToArray());
            return i;
        }

        public ISailCamberMix Clone()
        {
            return (ISailCamberMix)Copy();
        }

        #endregion

        #region ISailCamberMix implements
        /// <summary>
        /// The getter gives out the live internal array, not a copy.
        /// </summary>
        public ISubSailCamberMix[] Efmsub
        {
            get
            {
                return this.efmsub;
            }
            set
            {
                // Will throw unless the array is an IX12SUB_SAIL_CAMBER_MIX[]. It must hold ten
                // non-null entries.
                this.efmsub = (IX12SUB_SAIL_CAMBER_MIX[])value;
            }
        }

        public DEVID ConditionId
        {
            get { return this.conditionID; }
            set { this.conditionID = value; }
        }

        /// <summary>
        /// The mask is narrowed to 16 bits to fit its two bytes in the record.
        /// </summary>
        public uint ActivePositions
        {
            get { return this.activePositions; }
            set { this.activePositions = (UInt16)value; }
        }

        public string MixName
        {
            get { return this.mixName; }
            set { this.mixName = value; }
        }

        /// <summary>
        /// The augment setter's cast throws for any other IAugment implementation.
        /// </summary>
        [JsonIgnore]
        public IAugment Augment
        {
            get { return this.augment; }
            set { this.augment = (IX12_AUGMENT)value; }
        }

        [JsonIgnore]
        public IOtf OtfFlap
        {
            get { return this.otfIdFlap; }
            set { this.otfIdFlap = (IX12_OTF)value; }
        }

        [JsonIgnore]
        public IOtf OtfFlaperon
        {
            get { return this.otfIdFlaperon; }
            set { this.otfIdFlaperon = (IX12_OTF)value; }
        }

        [JsonIgnore]
        public IOtf OtfTiperon
        {
            get { return this.otfIdTiperon; }
            set { this.otfIdTiperon = (IX12_OTF)value; }
        }

        [JsonIgnore]
        public IOtf OtfElevator
        {
            get { return this.otfIdElevator; }
            set { this.otfIdElevator = (IX12_OTF)value; }
        }
        #endregion

        #region IConvert implements
        /// <summary>
        /// Missing keys, and entries past the JSON array's length, keep their current values.
        /// Augment and the OTF objects are not loaded.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            // A null token leaves the whole mix unchanged.
            if (obj == null)
            {
                return;
            }

            JArray ea = (JArray)obj["Efmsub"];
            if (ea != null)
            {
                // Only min(JSON count, 10) entries are updated. For example, a 4-element array
                // updates entries 0-3 and leaves entries 4-9 as they were.
                int ii = Math.Min(ea.Count, efmsub.Length);
                for (int i = 0; i < ii; i++)
                {
                    efmsub[i].Deserialize(ea[i], convert4096);
                }
            }
            // Condition, mask and name fall back to their current values when their keys are
            // missing.
            this.ConditionId = JUtils.GetDevId(obj["ConditionId"], this.ConditionId);
            this.ActivePositions = JUtils.GetUIntVal(obj["ActivePositions"], this.ActivePositions);
            this.MixName = JUtils.GetString(obj["MixName"], this.MixName);
        }
        #endregion
    }
    
}
