/*
 * Holds device IDs, a gyro type byte, channel and mix names, ten assigned-curve bytes and five
 * per-bank authority curves, and converts them between a 188-byte record, JSON and the object. The
 * fixed fields are written directly, then each IX12_CURVE writes and reads its own bytes and JSON,
 * with FromBytes threading the offset through the five of them. Copy and Clone round-trip through
 * the bytes, so ActivePositions and the OTF object, which are not in the record, are back at their
 * defaults in the copy.
 */
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IX12Implementation.CpStructs
{
    public class IX12_GYRO_ACRO : ICPStruct, IGyroAcro
    {
        private DEVID analogID;
        private DEVID conditionID;    // c.cond_id;
        private DEVID trimID;        // c.starg_trim;
        private byte gyroType;
        private DEVID gainID;           // c.gain_id;
        private byte spare1, spare2, spare3;
        /// <summary>
        /// The fields before the curves take 38 bytes (8 ID, type and spare bytes, a 4-byte channel
        /// name, a 16-byte mix name, 10 curve bytes); the five authority curves fill the rest of
        /// the 188.
        /// </summary>
        public int NumBytes()
        {
            return 188;
        }
        private string chanName = string.Empty;   //CHAN_NAME_SIZE
        private string mixName = string.Empty;   //MIX_NAME_SIZE
        private uint[] assignedCurve = new uint[10];
        private IX12_CURVE[] authority = new IX12_CURVE[5]; //NUM_CS_BANKS
        /// <summary>
        /// Starts at 65535 and is neither in the byte record nor in JSON, so a copy made by Copy is
        /// at 65535 again whatever this instance held.
        /// </summary>
        private UInt16 activePositions = UInt16.MaxValue;
        private IX12_OTF otfId = new IX12_OTF();

        /// <summary>
        /// Every authority slot is filled here because FromBytes and Deserialize call into the
        /// existing curve objects and would throw on a null slot.
        /// </summary>
        public IX12_GYRO_ACRO()
        {
            for (var i = 0; i < authority.Length; i++)
            {
                authority[i] = new IX12_CURVE();
            }
        }

        public ICPStruct Copy()
        {
            var ret = new IX12_GYRO_ACRO();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public byte[] ToBytes()
        {
            var ret = new List<byte>();
            ret.Add((byte)DevIdMap.DevId2Int(analogID));
            ret.Add((byte)DevIdMap.DevId2Int(conditionID));
            ret.Add((byte)DevIdMap.DevId2Int(trimID));
            ret.Add(gyroType);
            ret.Add((byte)DevIdMap.DevId2Int(gainID));
            ret.Add(spare1);
            ret.Add(spare2);
            ret.Add(spare3);
            // Names are written through CpSupportUtils.StringToBytes with sizes 4 and 16, and
            // FromBytes reads back exactly 4 and 16 bytes for them.
            ret.AddRange(CpSupportUtils.StringToBytes(chanName, 4));
            ret.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            for (var i = 0; i < 10; i++)
            {
                // Assigned curves take one byte each; the cast keeps only the low 8 bits of each
                // value.
                ret.Add((byte)assignedCurve[i]);
            }
            for (var i = 0; i < 5; i++)
            {
                ret.AddRange(authority[i].ToBytes());
            }
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            var offset = start;
            analogID = DevIdMap.Int2DevId(bytes[offset]);
            offset++;
            conditionID = DevIdMap.Int2DevId(bytes[offset]);
            offset++;
            trimID = DevIdMap.Int2DevId(bytes[offset]);
            offset++;
            gyroType = bytes[offset];
            offset++;
            gainID = DevIdMap.Int2DevId(bytes[offset]);
            offset++;
            spare1 = bytes[offset];
            offset++;
            spare2 = bytes[offset];
            offset++;
            spare3 = bytes[offset];
            offset++;
            var charArr = new char[4];
            for (var i = 0; i < 4; i++)
            {
                // Each byte becomes the char with that code, and every NUL is then dropped
                // wherever it sits, so bytes 'A',0,'B',0 give "AB" and not "A".
                charArr[i] = (char)bytes[offset];
                offset++;
            }
            chanName = string.Concat(charArr.Where(c => c != '\0').ToArray());
            charArr = new char[16];
            for (var i = 0; i < 16; i++)
            {
                charArr[i] = (char)bytes[offset];
                offset++;
            }
            mixName = string.Concat(charArr.Where(c => c != '\0').ToArray());
            for (var i = 0; i < 10; i++)
            {
                assignedCurve[i] = bytes[offset];
                offset++;
            }
            for (var i = 0; i < 5; i++)
            {
                // Each curve reads its own bytes and returns the offset after them, which becomes
                // the start of the next curve; the final one is returned to the caller.
                offset = authority[i].FromBytes(bytes, offset);
            }
            return offset;
        }

        public IGyroAcro Clone()
        {
            return Copy() as IGyroAcro;
        }

        public DEVID AnalogId
        {
            get { return analogID; }
            set { analogID = value; }
        }

        public DEVID ConditionId
        {
            get { return conditionID; }
            set { conditionID = value; }
        }

        public DEVID TrimId
        {
            get { return trimID; }
            set { trimID = value; }
        }

        [JsonIgnore]
        public IOtf Otf
        {
            get { return otfId; }
            set { otfId = value as IX12_OTF; }
        }

        public uint GyroType
        {
            get { return gyroType; }
            set { gyroType = (byte)value; }
        }

        public DEVID GainId
        {
            get { return gainID; }
            set { gainID = value; }
        }

        public string ChanName
        {
            get { return chanName; }
            set { chanName = value; }
        }

        public string MixName
        {
            get { return mixName; }
            set { mixName = value; }
        }

        public uint[] AssignedCurve
        {
            get { return assignedCurve; }
            set { assignedCurve = value; }
        }

        public ICurve[] Authority
        {
            get
            {
                return authority;
            }
            // The as cast works only on an array created as IX12_CURVE[]; an ICurve[] holding
            // IX12_CURVE elements still gives null, because array casts follow the array's own
            // type.
            set { authority = value as IX12_CURVE[]; }
        }

        [JsonIgnore]
        public uint ActivePositions
        {
            get { return activePositions; }
            set { activePositions = (ushort)value; }
        }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            TrimId = obj["TrimId"].GetDevId(TrimId);
            GyroType = obj["GyroType"].GetUIntVal(GyroType);
            GainId = obj["GainId"].GetDevId(GainId);
            ChanName = obj["ChanName"].GetString(ChanName);
            MixName = obj["MixName"].GetString(MixName);

            int i;
            JArray vals = (JArray)obj["AssignedCurve"];
            if (vals != null)
            {
                var x = Math.Min(vals.Count, AssignedCurve.Length);
                for (i = 0; i < x; i++)
                {
                    AssignedCurve[i] = vals[i].GetUIntVal(AssignedCurve[i]);
                }
            }
            // Curves are deserialized in place, up to min(JSON count, 5), and each receives
            // convert4096 unchanged.
            vals = (JArray)obj["Authority"];
            if (vals != null)
            {
                var x = Math.Min(vals.Count, authority.Length);
                for (i = 0; i < x; i++)
                {
                    authority[i].Deserialize(vals[i], convert4096);
                }
            }
        }
    }
}
