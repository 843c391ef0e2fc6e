/*
 * Converts aileron-to-rudder/flap mix data between a fixed byte layout, JSON and typed properties.
 * The outer record is built from ten 14-byte flight mode entries, then the condition id, a 16-byte
 * name, ten augment records and three OTF records. ToBytes concatenates the children in that
 * order. FromBytes threads one running offset through every child and returns the end offset. Copy
 * and Clone re-parse the record's own bytes into a new instance, so nested children are not
 * shared. Deserialize fills existing children in place and ignores JSON array items beyond the
 * fixed counts.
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
    /// One flight mode entry of the aileron-to-rudder or aileron-to-flap mix, 14 bytes: six values
    /// as 16-bit numbers and the 16-bit condition id.
    /// </summary>
    public class IX20SUB_SAIL_ARAF : ICPStruct, ISubSailArAf
    {
        /// <summary>
        /// Indexes 0–5 are Left, Left1, Left2, Right, Right1 and Right2. The properties and the
        /// Deserialize key list depend on this order.
        /// </summary>
        private short[] val = new short[6];
        private DEVID conditionID;

        /// <summary>
        /// Six 16-bit values plus the 16-bit condition id give 6 × 2 + 2 = 14.
        /// </summary>
        public int NumBytes() { return 14; }

        public ICPStruct Copy()
        {
            IX20SUB_SAIL_ARAF rval = new IX20SUB_SAIL_ARAF();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();
            for (int i = 0; i < 6; i++)
            {
                o.AddRange(BitConverter.GetBytes(val[i]));
            }
            o.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            // Values occupy offsets 0–11 from start and the condition occupies 12–13. The method
            // returns start + 14, which the outer record uses as the next entry's start.
            int idx = start;
            for (int i = 0; i < 6; i++)
            {
                val[i] = BitConverter.ToInt16(bytes, idx);
                idx += 2;
            }
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            return idx;
        }

        public ISubSailArAf Clone()
        {
            return (ISubSailArAf)Copy();
        }

        public int Left { get { return val[0]; } set { val[0] = (short)value; } }
        public int Left1 { get { return val[1]; } set { val[1] = (short)value; } }
        public int Left2 { get { return val[2]; } set { val[2] = (short)value; } }
        public int Right { get { return val[3]; } set { val[3] = (short)value; } }
        public int Right1 { get { return val[4]; } set { val[4] = (short)value; } }
        public int Right2 { get { return val[5]; } set { val[5] = (short)value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            string[] keys = { "Left", "Left1", "Left2", "Right", "Right1", "Right2" };
            for (int i = 0; i < 6; i++)
            {
                int v = obj[keys[i]].GetIntVal(val[i]);
                // Only keys present in the JSON go through To4096. Each value is first narrowed to
                // 16 bits.
                val[i] = convert4096 && obj[keys[i]] != null ? ServoRangeMap.To4096((short)v) : (short)v;
            }
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
        }
    }

    /// <summary>
    /// Aileron-to-rudder or aileron-to-flap mix record, 316 bytes: 10 flight mode entries, the
    /// 16-bit condition id, a 16-byte mix name, 10 augment records and the three OTF records.
    /// </summary>
    public class IX20_SAIL_AR_AF : ICPStruct, ISailArAf
    {
        private IX20SUB_SAIL_ARAF[] mix = new IX20SUB_SAIL_ARAF[10];
        private DEVID conditionID;
        private string mixName = string.Empty;
        private IX20_AUGMENT[] augment = new IX20_AUGMENT[10];
        private IX20_OTF[] otf = { new IX20_OTF(), new IX20_OTF(), new IX20_OTF() };

        /// <summary>
        /// Every slot must hold an instance before ToBytes, FromBytes or Deserialize run, because
        /// each of them calls into every entry without a null check.
        /// </summary>
        public IX20_SAIL_AR_AF()
        {
            for (int i = 0; i < 10; i++)
            {
                mix[i] = new IX20SUB_SAIL_ARAF();
                augment[i] = new IX20_AUGMENT();
            }
        }

        /// <summary>
        /// Ten entries of 14 bytes, the condition id and the name take 140 + 2 + 16 = 158 bytes.
        /// The ten augment records and three OTF records must supply the remaining 158.
        /// </summary>
        public int NumBytes() { return 316; }

        public ICPStruct Copy()
        {
            IX20_SAIL_AR_AF rval = new IX20_SAIL_AR_AF();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();
            for (int i = 0; i < 10; i++)
            {
                o.AddRange(mix[i].ToBytes());
            }
            o.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            o.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            for (int i = 0; i < 10; i++)
            {
                o.AddRange(augment[i].ToBytes());
            }
            for (int i = 0; i < 3; i++)
            {
                o.AddRange(otf[i].ToBytes());
            }
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            // Offsets from start are: entries at 0–139, condition at 140, name at 142–157, then
            // augment records, then OTF records. Each child returns its end offset, which becomes
            // the next child's start.
            int idx = start;
            for (int i = 0; i < 10; i++)
            {
                idx = mix[i].FromBytes(bytes, idx);
            }
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            mixName = new string(bytes.Skip(idx).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 16;
            for (int i = 0; i < 10; i++)
            {
                idx = augment[i].FromBytes(bytes, idx);
            }
            for (int i = 0; i < 3; i++)
            {
                idx = otf[i].FromBytes(bytes, idx);
            }
            return idx;
        }

        public ISailArAf Clone()
        {
            return (ISailArAf)Copy();
        }

        /// <summary>
        /// Both properties return the live internal arrays, so edits through them change this
        /// record. Array covariance means storing a different implementation in them throws
        /// ArrayTypeMismatchException.
        /// </summary>
        public ISubSailArAf[] Mix { get { return mix; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public string MixName { get { return mixName; } set { mixName = value; } }
        public IAugment[] Augment { get { return augment; } }
        public IOtf OtfLR { get { return otf[0]; } set { otf[0] = (IX20_OTF)value; } }
        public IOtf OtfLR1 { get { return otf[1]; } set { otf[1] = (IX20_OTF)value; } }
        public IOtf OtfLR2 { get { return otf[2]; } set { otf[2] = (IX20_OTF)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            // A missing key gives null and the block is skipped. A key holding something other
            // than an array makes this cast throw InvalidCastException.
            JArray arr = (JArray)obj["Mix"];
            if (arr != null)
            {
                // The Math.Min bound caps work at the shorter length. With 12 JSON items only the
                // first 10 are read. With 3 items, entries 3–9 keep their values.
                for (int i = 0; i < Math.Min(arr.Count, mix.Length); i++)
                {
                    mix[i].Deserialize(arr[i], convert4096);
                }
            }
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            MixName = obj["MixName"].GetString(MixName);
            arr = (JArray)obj["Augment"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, augment.Length); i++)
                {
                    augment[i].Deserialize(arr[i], convert4096);
                }
            }
            string[] otfs = { "OtfLR", "OtfLR1", "OtfLR2" };
            for (int i = 0; i < 3; i++)
            {
                // The three OTF keys map to indexes 0–2 in the same order as the OtfLR properties.
                otf[i].Deserialize(obj[otfs[i]], convert4096);
            }
        }
    }
}
