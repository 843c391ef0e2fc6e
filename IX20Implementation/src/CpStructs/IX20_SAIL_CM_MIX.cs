/*
 * Converts elevator-to-flap and camber mix data between a fixed byte layout, JSON and typed
 * properties. Two pairs of classes share one shape: a 20-byte flight mode entry holding eight
 * values, a speed and an analog id, and an outer record of ten such entries. The outer record then
 * holds the condition id, position mask, a 16-byte name, one augment record and four OTF records.
 * ToBytes writes children in field order, and FromBytes threads a running offset through them and
 * returns the end offset. Copy and Clone round-trip through bytes to build fresh instances.
 * Deserialize updates existing children in place.
 */
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// One flight mode entry of the elevator-to-flap mix, 20 bytes: eight values as 16-bit
    /// numbers, the 16-bit speed and the 16-bit analog id.
    /// </summary>
    public class IX20SUB_SAIL_EFM : ICPStruct, ISubSailEfm
    {
        /// <summary>
        /// Indexes 0–7 are Offset, FlapLeft, FlapRight, FlaperonLeft, FlaperonRight, TiperonLeft,
        /// TiperonRight and Elevator. Properties and the Deserialize key list use this order.
        /// </summary>
        private short[] val = new short[8];
        private ushort speed;
        private DEVID analogID;

        public int NumBytes()
        {
            // Eight 16-bit values, the 16-bit speed and the 16-bit analog id give 16 + 2 + 2 = 20.
            return 20;
        }

        public ICPStruct Copy()
        {
            IX20SUB_SAIL_EFM rval = new IX20SUB_SAIL_EFM();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            for (int i = 0; i < 8; i++)
            {
                ret.AddRange(BitConverter.GetBytes(val[i]));
            }
            ret.AddRange(BitConverter.GetBytes(speed));
            // Only the low 16 bits of the mapped analog id are stored. FromBytes maps them back
            // through Int2DevId.
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            // Values occupy offsets 0–15 from start, speed 16–17 and analog id 18–19. The method
            // returns start + 20.
            int idx = start;
            for (int i = 0; i < 8; i++)
            {
                val[i] = BitConverter.ToInt16(bytes, idx);
                idx += 2;
            }
            speed = BitConverter.ToUInt16(bytes, idx); idx += 2;
            analogID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            return idx;
        }

        public ISubSailEfm Clone()
        {
            return (ISubSailEfm)Copy();
        }

        public int Offset { get { return val[0]; } set { val[0] = (short)value; } }
        public int FlapLeft { get { return val[1]; } set { val[1] = (short)value; } }
        public int FlapRight { get { return val[2]; } set { val[2] = (short)value; } }
        public int FlaperonLeft { get { return val[3]; } set { val[3] = (short)value; } }
        public int FlaperonRight { get { return val[4]; } set { val[4] = (short)value; } }
        public int TiperonLeft { get { return val[5]; } set { val[5] = (short)value; } }
        public int TiperonRight { get { return val[6]; } set { val[6] = (short)value; } }
        public int Elevator { get { return val[7]; } set { val[7] = (short)value; } }
        public uint Speed { get { return speed; } set { speed = (ushort)value; } }
        public DEVID AnalogId { get { return analogID; } set { analogID = value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            string[] keys = { "Offset", "FlapLeft", "FlapRight", "FlaperonLeft", "FlaperonRight", "TiperonLeft", "TiperonRight", "Elevator" };
            for (int i = 0; i < 8; i++)
            {
                int v = obj[keys[i]].GetIntVal(val[i]);
                // Servo values are converted with To4096 only when their key exists in the JSON.
                // Each is narrowed to 16 bits first.
                val[i] = convert4096 && obj[keys[i]] != null ? ServoRangeMap.To4096((short)v) : (short)v;
            }
            uint uval = obj["Speed"].GetUIntVal(Speed);
            // Speed has its own conversion, SpeedTo4096, and is narrowed to 16 bits before it. As
            // with the values, it is converted only when its key is present.
            Speed = convert4096 && obj["Speed"] != null ? ServoRangeMap.SpeedTo4096((ushort)uval) : uval;
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
        }
    }

    /// <summary>
    /// Elevator-to-flap mix record, 258 bytes: 10 flight mode entries, the 16-bit condition id and
    /// position mask, a 16-byte mix name, the augment record and the four OTF records.
    /// </summary>
    public class IX20_SAIL_EFMIX : ICPStruct, ISailEfMix
    {
        /// <summary>
        /// Filled by the constructor. Index i is the i-th flight mode entry in the byte layout.
        /// </summary>
        private IX20SUB_SAIL_EFM[] efmsub = new IX20SUB_SAIL_EFM[10];
        private DEVID conditionID;
        private ushort activePositions;
        private string mixName = string.Empty;
        private IX20_AUGMENT augment = new IX20_AUGMENT();
        private IX20_OTF[] otf = { new IX20_OTF(), new IX20_OTF(), new IX20_OTF(), new IX20_OTF() };

        /// <summary>
        /// Every slot must hold an instance, because ToBytes, FromBytes and Deserialize call each
        /// entry without a null check.
        /// </summary>
        public IX20_SAIL_EFMIX()
        {
            for (int i = 0; i < efmsub.Length; i++)
            {
                efmsub[i] = new IX20SUB_SAIL_EFM();
            }
        }

        public int NumBytes()
        {
            // Ten 20-byte entries, the condition id, the mask and the name take 200 + 2 + 2 + 16 =
            // 220 bytes. The augment and four OTF records must fill the other 38.
            return 258;
        }

        public ICPStruct Copy()
        {
            IX20_SAIL_EFMIX rval = new IX20_SAIL_EFMIX();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            for (int i = 0; i < 10; i++)
            {
                ret.AddRange(efmsub[i].ToBytes());
            }
            // The condition id comes before the position mask here, the reverse of the cyclic and
            // swashplate records. FromBytes reads them in the same order.
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            ret.AddRange(BitConverter.GetBytes(activePositions));
            ret.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            ret.AddRange(augment.ToBytes());
            for (int i = 0; i < 4; i++)
            {
                ret.AddRange(otf[i].ToBytes());
            }
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            // Offsets from start are: entries at 0–199, condition at 200, mask at 202, name at
            // 204–219, augment from 220, then the OTF records.
            int idx = start;
            for (int i = 0; i < 10; i++)
            {
                idx = efmsub[i].FromBytes(bytes, idx);
            }
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            activePositions = BitConverter.ToUInt16(bytes, idx); idx += 2;
            // The 16 name bytes map one-to-one to chars, and every zero byte among them is
            // dropped.
            mixName = new string(bytes.Skip(idx).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 16;
            idx = augment.FromBytes(bytes, idx);
            for (int i = 0; i < 4; i++)
            {
                idx = otf[i].FromBytes(bytes, idx);
            }
            return idx;
        }

        public ISailEfMix Clone()
        {
            return (ISailEfMix)Copy();
        }

        /// <summary>
        /// Returns the live array. Storing a different ISubSailEfm implementation into it throws
        /// ArrayTypeMismatchException because of array covariance.
        /// </summary>
        public ISubSailEfm[] Efmsub { get { return efmsub; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }
        public string MixName { get { return mixName; } set { mixName = value; } }
        /// <summary>
        /// Read-only property, but it exposes the live augment instance, so changes through it
        /// affect ToBytes output.
        /// </summary>
        public IAugment Augment { get { return augment; } }
        public IOtf OtfFlap { get { return otf[0]; } set { otf[0] = (IX20_OTF)value; } }
        public IOtf OtfFlaperon { get { return otf[1]; } set { otf[1] = (IX20_OTF)value; } }
        public IOtf OtfTiperon { get { return otf[2]; } set { otf[2] = (IX20_OTF)value; } }
        public IOtf OtfElevator { get { return otf[3]; } set { otf[3] = (IX20_OTF)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            // The explicit cast throws InvalidCastException if "Efmsub" holds a non-array. A
            // missing key gives null and skips the loop.
            JArray ea = (JArray)obj["Efmsub"];
            if (ea != null)
            {
                // With more than 10 JSON items the extra ones are ignored. With fewer, the
                // remaining entries keep their current values.
                for (int i = 0; i < Math.Min(ea.Count, efmsub.Length); i++)
                {
                    efmsub[i].Deserialize(ea[i], convert4096);
                }
            }
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            MixName = obj["MixName"].GetString(MixName);
            // The augment token is passed on as is, even when the key is absent.
            augment.Deserialize(obj["Augment"], convert4096);
            string[] otfs = { "OtfFlap", "OtfFlaperon", "OtfTiperon", "OtfElevator" };
            for (int i = 0; i < 4; i++)
            {
                otf[i].Deserialize(obj[otfs[i]], convert4096);
            }
        }
    }

    /// <summary>
    /// One flight mode entry of the camber mix, 20 bytes: eight values as 16-bit
    /// numbers, the 16-bit speed and the 16-bit analog id.
    /// </summary>
    public class IX20SUB_SAIL_CAMBER_MIX : ICPStruct, ISubSailCamberMix
    {
        /// <summary>
        /// Same index order as the elevator-to-flap entry: Offset, two flap, two flaperon, two
        /// tiperon values, then Elevator.
        /// </summary>
        private short[] val = new short[8];
        private ushort speed;
        private DEVID analogID;

        public int NumBytes()
        {
            // 8 × 2 bytes of values, plus 2 for speed and 2 for analog id, gives 20.
            return 20;
        }

        public ICPStruct Copy()
        {
            IX20SUB_SAIL_CAMBER_MIX rval = new IX20SUB_SAIL_CAMBER_MIX();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            for (int i = 0; i < 8; i++)
            {
                ret.AddRange(BitConverter.GetBytes(val[i]));
            }
            ret.AddRange(BitConverter.GetBytes(speed));
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            // Reads values at offsets 0–15, speed at 16 and analog id at 18, then returns start +
            // 20.
            int idx = start;
            for (int i = 0; i < 8; i++)
            {
                val[i] = BitConverter.ToInt16(bytes, idx);
                idx += 2;
            }
            speed = BitConverter.ToUInt16(bytes, idx); idx += 2;
            analogID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            return idx;
        }

        public ISubSailCamberMix Clone()
        {
            return (ISubSailCamberMix)Copy();
        }

        public int Offset { get { return val[0]; } set { val[0] = (short)value; } }
        public int FlapLeft { get { return val[1]; } set { val[1] = (short)value; } }
        public int FlapRight { get { return val[2]; } set { val[2] = (short)value; } }
        public int FlaperonLeft { get { return val[3]; } set { val[3] = (short)value; } }
        public int FlaperonRight { get { return val[4]; } set { val[4] = (short)value; } }
        public int TiperonLeft { get { return val[5]; } set { val[5] = (short)value; } }
        public int TiperonRight { get { return val[6]; } set { val[6] = (short)value; } }
        public int Elevator { get { return val[7]; } set { val[7] = (short)value; } }
        public uint Speed { get { return speed; } set { speed = (ushort)value; } }
        public DEVID AnalogId { get { return analogID; } set { analogID = value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            string[] keys = { "Offset", "FlapLeft", "FlapRight", "FlaperonLeft", "FlaperonRight", "TiperonLeft", "TiperonRight", "Elevator" };
            for (int i = 0; i < 8; i++)
            {
                int v = obj[keys[i]].GetIntVal(val[i]);
                // Only keys present in the JSON go through To4096, after narrowing to 16 bits.
                val[i] = convert4096 && obj[keys[i]] != null ? ServoRangeMap.To4096((short)v) : (short)v;
            }
            uint uval = obj["Speed"].GetUIntVal(Speed);
            // Speed uses SpeedTo4096 rather than To4096, and only when "Speed" is present.
            Speed = convert4096 && obj["Speed"] != null ? ServoRangeMap.SpeedTo4096((ushort)uval) : uval;
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
        }
    }

    /// <summary>
    /// Camber mix record, 258 bytes: 10 flight mode entries, the 16-bit condition id and
    /// position mask, a 16-byte mix name, the augment record and the four OTF records.
    /// </summary>
    public class IX20_SAIL_CAMBER_MIX : ICPStruct, ISailCamberMix
    {
        /// <summary>
        /// The field and JSON key share the name used by the elevator-to-flap record, so both
        /// records read and write JSON of the same shape.
        /// </summary>
        private IX20SUB_SAIL_CAMBER_MIX[] efmsub = new IX20SUB_SAIL_CAMBER_MIX[10];
        private DEVID conditionID;
        private ushort activePositions;
        private string mixName = string.Empty;
        private IX20_AUGMENT augment = new IX20_AUGMENT();
        private IX20_OTF[] otf = { new IX20_OTF(), new IX20_OTF(), new IX20_OTF(), new IX20_OTF() };

        /// <summary>
        /// Fills every slot, because the byte and JSON methods call into each entry without null
        /// checks.
        /// </summary>
        public IX20_SAIL_CAMBER_MIX()
        {
            for (int i = 0; i < efmsub.Length; i++)
            {
                efmsub[i] = new IX20SUB_SAIL_CAMBER_MIX();
            }
        }

        public int NumBytes()
        {
            // 200 bytes of entries + 2 condition + 2 mask + 16 name = 220. The augment and four
            // OTF records account for the other 38.
            return 258;
        }

        public ICPStruct Copy()
        {
            IX20_SAIL_CAMBER_MIX rval = new IX20_SAIL_CAMBER_MIX();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            for (int i = 0; i < 10; i++)
            {
                ret.AddRange(efmsub[i].ToBytes());
            }
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            // The condition id precedes the mask, and FromBytes reads them in the same order.
            ret.AddRange(BitConverter.GetBytes(activePositions));
            ret.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            ret.AddRange(augment.ToBytes());
            for (int i = 0; i < 4; i++)
            {
                ret.AddRange(otf[i].ToBytes());
            }
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            // Offsets from start are: entries at 0–199, condition at 200, mask at 202, name at
            // 204–219, augment from 220, then the four OTF records.
            int idx = start;
            for (int i = 0; i < 10; i++)
            {
                idx = efmsub[i].FromBytes(bytes, idx);
            }
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            activePositions = BitConverter.ToUInt16(bytes, idx); idx += 2;
            mixName = new string(bytes.Skip(idx).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 16;
            idx = augment.FromBytes(bytes, idx);
            for (int i = 0; i < 4; i++)
            {
                idx = otf[i].FromBytes(bytes, idx);
            }
            return idx;
        }

        public ISailCamberMix Clone()
        {
            return (ISailCamberMix)Copy();
        }

        /// <summary>
        /// Exposes the internal array, so changes through it alter this record. Array covariance
        /// rejects other ISubSailCamberMix types with ArrayTypeMismatchException.
        /// </summary>
        public ISubSailCamberMix[] Efmsub { get { return efmsub; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }
        public string MixName { get { return mixName; } set { mixName = value; } }
        public IAugment Augment { get { return augment; } }
        public IOtf OtfFlap { get { return otf[0]; } set { otf[0] = (IX20_OTF)value; } }
        public IOtf OtfFlaperon { get { return otf[1]; } set { otf[1] = (IX20_OTF)value; } }
        public IOtf OtfTiperon { get { return otf[2]; } set { otf[2] = (IX20_OTF)value; } }
        public IOtf OtfElevator { get { return otf[3]; } set { otf[3] = (IX20_OTF)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            // A non-array value under "Efmsub" makes the cast throw. Items beyond the tenth are
            // ignored, and entries past the JSON count are left unchanged.
            JArray ea = (JArray)obj["Efmsub"];
            if (ea != null)
            {
                for (int i = 0; i < Math.Min(ea.Count, efmsub.Length); i++)
                {
                    efmsub[i].Deserialize(ea[i], convert4096);
                }
            }
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            MixName = obj["MixName"].GetString(MixName);
            augment.Deserialize(obj["Augment"], convert4096);
            // The keys map to indexes 0–3 in the same order as the Otf properties.
            string[] otfs = { "OtfFlap", "OtfFlaperon", "OtfTiperon", "OtfElevator" };
            for (int i = 0; i < 4; i++)
            {
                otf[i].Deserialize(obj[otfs[i]], convert4096);
            }
        }
    }
}
