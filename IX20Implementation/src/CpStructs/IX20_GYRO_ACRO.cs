/*
 * Holds an acro gyro setup and converts it between an 887-byte block, the IGyroAcro view and a
 * JSON object. The block starts with the ids, the gyro type and the two fixed-width names, then
 * holds ten curve numbers, ten authority curves, the OTF record and, last, the position mask. The
 * constructor fills the authority array so that ToBytes, FromBytes and Deserialize can call into
 * every slot, and Copy round-trips the bytes into a new instance with its own curves. The part
 * before the curves is 39 bytes, and ten 84-byte curves, a 6-byte OTF record and the 2-byte mask
 * make up the 887.
 */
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
    /// Acro gyro record, 887 bytes: three 16-bit ids, the gyro type byte, the 16-bit gain id, a
    /// 4-byte channel name and a 16-byte mix name, 10 assigned curve numbers a byte each, 10
    /// authority curves, the OTF record and the 16-bit position mask.
    /// </summary>
    public class IX20_GYRO_ACRO : ICPStruct, IGyroAcro
    {
        private DEVID analogID;
        private DEVID conditionID;
        private DEVID trimID;
        private byte gyroType;
        private DEVID gainID;
        private string chanName = string.Empty;
        private string mixName = string.Empty;
        private uint[] assignedCurve = new uint[10];
        private IX20_CURVE[] authority = new IX20_CURVE[10];
        private IX20_OTF otfId = new IX20_OTF();
        /// <summary>
        /// Starts with all 16 bits set, 0xFFFF, and stays so until FromBytes or an ActivePositions
        /// value in the JSON replaces it.
        /// </summary>
        private ushort activePositions = ushort.MaxValue;

        /// <summary>
        /// Without this loop every slot would be null, and the first ToBytes, FromBytes or
        /// Deserialize call would throw NullReferenceException.
        /// </summary>
        public IX20_GYRO_ACRO()
        {
            for (int i = 0; i < authority.Length; i++)
            {
                authority[i] = new IX20_CURVE();
            }
        }

        public int NumBytes()
        {
            return 887;
        }

        public ICPStruct Copy()
        {
            var rval = new IX20_GYRO_ACRO();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            var ret = new List<byte>();
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(trimID)));
            ret.Add(gyroType);
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(gainID)));
            // Names go out through CpSupportUtils.StringToBytes at fixed widths of 4 and 16 bytes,
            // the same widths FromBytes skips over.
            ret.AddRange(CpSupportUtils.StringToBytes(chanName, 4));
            ret.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            for (var i = 0; i < 10; i++)
            {
                // Curve numbers keep only their low 8 bits, so 256 is written, and copied, as 0.
                ret.Add((byte)assignedCurve[i]);
            }
            for (var i = 0; i < 10; i++)
            {
                ret.AddRange(authority[i].ToBytes());
            }
            ret.AddRange(otfId.ToBytes());
            ret.AddRange(BitConverter.GetBytes(activePositions));
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            analogID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            trimID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            gyroType = bytes[idx++];
            gainID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            // Every byte maps to the char with the same code and NULs are removed, so zero padding
            // never reaches the name.
            chanName = new string(bytes.Skip(idx).Take(4).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 4;
            mixName = new string(bytes.Skip(idx).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 16;
            for (var i = 0; i < 10; i++)
            {
                assignedCurve[i] = bytes[idx++];
            }
            for (var i = 0; i < 10; i++)
            {
                // Each curve reads its own bytes and returns where the next one begins, so the ten
                // curves lie end to end.
                idx = authority[i].FromBytes(bytes, idx);
            }
            idx = otfId.FromBytes(bytes, idx);
            // The mask is the last field, so the returned offset is start + 887 when the part
            // sizes add up to NumBytes.
            activePositions = BitConverter.ToUInt16(bytes, idx); idx += 2;
            return idx;
        }

        public IGyroAcro Clone()
        {
            return (IGyroAcro)Copy();
        }

        public DEVID AnalogId { get { return analogID; } set { analogID = value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public DEVID TrimId { get { return trimID; } set { trimID = value; } }
        public uint GyroType { get { return gyroType; } set { gyroType = (byte)value; } }
        public DEVID GainId { get { return gainID; } set { gainID = value; } }
        public string ChanName { get { return chanName; } set { chanName = value; } }
        public string MixName { get { return mixName; } set { mixName = value; } }
        public uint[] AssignedCurve { get { return assignedCurve; } }
        /// <summary>
        /// The ICurve[] returned here is really an IX20_CURVE[], so storing any other ICurve type
        /// in a slot throws ArrayTypeMismatchException.
        /// </summary>
        public ICurve[] Authority { get { return authority; } }
        public IOtf Otf { get { return otfId; } set { otfId = (IX20_OTF)value; } }
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }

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
            JArray arr = (JArray)obj["AssignedCurve"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, assignedCurve.Length); i++)
                {
                    assignedCurve[i] = arr[i].GetUIntVal(assignedCurve[i]);
                }
            }
            arr = (JArray)obj["Authority"];
            if (arr != null)
            {
                // Authority entries are matched by position, and a JSON array shorter than 10
                // leaves the later curves untouched.
                for (int i = 0; i < Math.Min(arr.Count, authority.Length); i++)
                {
                    authority[i].Deserialize(arr[i], convert4096);
                }
            }
            otfId.Deserialize(obj["Otf"], convert4096);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
        }
    }
}
