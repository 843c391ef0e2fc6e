/*
 * Converts a throttle or pitch curve record, with its 10 nested curves, between wire bytes, typed
 * properties and JSON. ToBytes writes the three ids, the one-byte curve numbers, each curve
 * through its own ToBytes, the trim and delay bytes, the padded name, the OTF record and the
 * position mask. FromBytes walks the same order and lets each nested record advance the index. The
 * nested curve and OTF objects are created once and filled in place. Copy and Clone rely on the
 * byte round trip to get an independent instance.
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
    /// Throttle or pitch curve record, 882 bytes: three 16-bit ids, 10 assigned curve numbers a
    /// byte each, 10 curves, the trim mask and delay a byte each, a 16-byte mix name, the OTF
    /// record and the 16-bit position mask.
    /// </summary>
    public class IX20_THR_PIT : ICPStruct, IThrottlePitchCurve
    {
        private DEVID analogID;
        private DEVID conditionID;
        private DEVID trimmerID;
        private uint[] assignedCurve = new uint[10];
        private IX20_CURVE[] curve = new IX20_CURVE[10];
        private byte trimActiveMask;
        private byte delay;
        private string mixName = string.Empty;
        private IX20_OTF otfId = new IX20_OTF();
        /// <summary>
        /// Starts with all 16 bits set; FromBytes and Deserialize overwrite it.
        /// </summary>
        private ushort activePositions = 0xFFFF;

        public IX20_THR_PIT()
        {
            // Without this loop, ToBytes, FromBytes and Deserialize would call into null array
            // entries and throw NullReferenceException.
            for (int x = 0; x < curve.Length; x++)
            {
                curve[x] = new IX20_CURVE();
            }
        }

        public int NumBytes()
        {
            return 882;
        }

        public ICPStruct Copy()
        {
            IX20_THR_PIT rval = new IX20_THR_PIT();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> rval = new List<byte>();
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(trimmerID)));
            for (int x = 0; x < 10; x++)
            {
                // Curve numbers are held as uint but written as one byte each, so only the low 8
                // bits survive: 300 goes out as 44.
                rval.Add((byte)assignedCurve[x]);
            }
            for (int x = 0; x < 10; x++)
            {
                rval.AddRange(curve[x].ToBytes());
            }
            rval.Add(trimActiveMask);
            rval.Add(delay);
            rval.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            rval.AddRange(otfId.ToBytes());
            rval.AddRange(BitConverter.GetBytes(activePositions));
            return rval.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            analogID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            trimmerID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            for (int x = 0; x < 10; x++)
            {
                assignedCurve[x] = bytes[idx++];
            }
            for (int x = 0; x < 10; x++)
            {
                idx = curve[x].FromBytes(bytes, idx);
            }
            trimActiveMask = bytes[idx++];
            delay = bytes[idx++];
            // Zero bytes pad the name; they are dropped.
            mixName = new string(bytes.Skip(idx).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            // The index moves a fixed 16 bytes whatever the name length, which keeps the OTF
            // record and the mask at their offsets.
            idx += 16;
            idx = otfId.FromBytes(bytes, idx);
            activePositions = BitConverter.ToUInt16(bytes, idx); idx += 2;
            return idx;
        }

        public IThrottlePitchCurve Clone()
        {
            return (IThrottlePitchCurve)Copy();
        }

        public DEVID AnalogId { get { return analogID; } set { analogID = value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public DEVID TrimmerId { get { return trimmerID; } set { trimmerID = value; } }
        /// <summary>
        /// There is no setter, so callers change the 10 entries in place.
        /// </summary>
        public uint[] AssignedCurve { get { return assignedCurve; } }
        /// <summary>
        /// The array is an IX20_CURVE[] seen as ICurve[], so storing any other ICurve into an
        /// element throws ArrayTypeMismatchException.
        /// </summary>
        public ICurve[] Curve { get { return curve; } }
        public uint TrimActiveMask { get { return trimActiveMask; } set { trimActiveMask = (byte)value; } }
        public uint Delay { get { return delay; } set { delay = (byte)value; } }
        public string MixName { get { return mixName; } set { mixName = value; } }
        public IOtf OtfFuture { get { return otfId; } set { otfId = (IX20_OTF)value; } }
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            TrimmerId = obj["TrimmerId"].GetDevId(TrimmerId);
            // A missing key yields null and skips the loop. A value that is not an array makes the
            // cast throw InvalidCastException.
            JArray arr = (JArray)obj["AssignedCurve"];
            if (arr != null)
            {
                // Only the first min(JSON length, 10) entries are updated. A 4-entry JSON array
                // sets curve numbers 0 to 3 and leaves 4 to 9 as they were.
                for (int x = 0; x < Math.Min(arr.Count, assignedCurve.Length); x++)
                {
                    assignedCurve[x] = arr[x].GetUIntVal(assignedCurve[x]);
                }
            }
            arr = (JArray)obj["Curve"];
            if (arr != null)
            {
                for (int x = 0; x < Math.Min(arr.Count, curve.Length); x++)
                {
                    // The convert4096 flag is passed down to each curve; the curve numbers above
                    // are never converted.
                    curve[x].Deserialize(arr[x], convert4096);
                }
            }
            TrimActiveMask = obj["TrimActiveMask"].GetUIntVal(TrimActiveMask);
            Delay = obj["Delay"].GetUIntVal(Delay);
            MixName = obj["MixName"].GetString(MixName);
            otfId.Deserialize(obj["OtfFuture"], convert4096);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
        }
    }
}
