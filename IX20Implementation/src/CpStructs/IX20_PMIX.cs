/*
 * Converts a programmable mix between its object form, its fixed binary layout and JSON. ToBytes
 * writes the fields in a fixed order and FromBytes reads them back in that same order from a given
 * offset. FromBytes returns the offset just past the record, so a parent block can chain the next
 * read. The nested OTF, combo and curve objects are created once and then refilled in place by
 * FromBytes and Deserialize, so references handed out by the properties stay live. Copy and Clone
 * build an independent instance by round-tripping through the bytes.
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
    /// Programmable mix record, 918 bytes: four 16-bit ids, the 16-bit position mask, a 16-byte
    /// mix name, the two OTF records, the combo switch, 10 assigned curve numbers a byte each, 10
    /// curves and 10 speeds as 16-bit numbers.
    /// </summary>
    public class IX20_PMIX : ICPStruct, IPMix
    {
        /// <summary>
        /// Device ids are kept as DEVID and turned into 16-bit numbers through DevIdMap only at the
        /// byte boundary, in ToBytes and FromBytes.
        /// </summary>
        private DEVID analogID;
        private DEVID conditionID;
        private DEVID trimID;
        private DEVID outChan;
        /// <summary>
        /// Stored as ushort to match its 2-byte slot; the uint property narrows on set, so 0x10003
        /// is stored as 3.
        /// </summary>
        private ushort activePositions;
        private string mixName = string.Empty;
        private IX20_OTF otfIdY0 = new IX20_OTF();
        private IX20_OTF otfIdY2 = new IX20_OTF();
        private IX20_COMBOSW combo = new IX20_COMBOSW();
        /// <summary>
        /// Held as uint but written as one byte each, so 300 goes out as 44; speed is written as 2
        /// bytes each, so 70000 goes out as 4464.
        /// </summary>
        private uint[] assignedCurve = new uint[10];
        private IX20_CURVE[] curve = new IX20_CURVE[10];
        private uint[] speed = new uint[10];

        /// <summary>
        /// The curve array starts full of nulls and must be filled here, because ToBytes, FromBytes
        /// and Deserialize call into every element without checks.
        /// </summary>
        public IX20_PMIX()
        {
            for (int x = 0; x < curve.Length; x++)
            {
                curve[x] = new IX20_CURVE();
            }
        }

        public int NumBytes()
        {
            return 918;
        }

        public ICPStruct Copy()
        {
            IX20_PMIX rval = new IX20_PMIX();
            // Going through the bytes gives a copy that shares no nested objects with this one.
            rval.FromBytes(this.ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> rval = new List<byte>();
            // The order of these writes is the record layout and must match FromBytes step for
            // step: ids at bytes 0 to 7, the mask at 8 and 9, the name at 10 to 25, and the OTF
            // records from 26. BitConverter uses the host's byte order for both writing and
            // reading.
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(trimID)));
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(outChan)));
            rval.AddRange(BitConverter.GetBytes(activePositions));
            rval.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            rval.AddRange(otfIdY0.ToBytes());
            rval.AddRange(otfIdY2.ToBytes());
            rval.AddRange(combo.ToBytes());
            for (int x = 0; x < 10; x++)
            {
                rval.Add((byte)assignedCurve[x]);
            }
            for (int x = 0; x < 10; x++)
            {
                rval.AddRange(curve[x].ToBytes());
            }
            for (int x = 0; x < 10; x++)
            {
                rval.AddRange(BitConverter.GetBytes((ushort)speed[x]));
            }
            return rval.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            // Reading begins at start rather than 0 so the record can sit inside a larger buffer;
            // a buffer that ends early makes BitConverter or the byte index throw.
            analogID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            trimID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            outChan = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            activePositions = BitConverter.ToUInt16(bytes, idx); idx += 2;
            // Each byte becomes the char with the same code and every NUL is removed wherever it
            // sits, so 'A','B',0,'C' followed by zeros reads as "ABC"; idx still advances by the
            // full 16.
            mixName = new string(bytes.Skip(idx).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 16;
            // Nested records return their own end offset, so idx stays aligned without this class
            // knowing their sizes.
            idx = otfIdY0.FromBytes(bytes, idx);
            idx = otfIdY2.FromBytes(bytes, idx);
            idx = combo.FromBytes(bytes, idx);
            for (int x = 0; x < 10; x++)
            {
                assignedCurve[x] = bytes[idx++];
            }
            for (int x = 0; x < 10; x++)
            {
                idx = curve[x].FromBytes(bytes, idx);
            }
            for (int x = 0; x < 10; x++)
            {
                speed[x] = BitConverter.ToUInt16(bytes, idx);
                idx += 2;
            }
            // Equals start plus the bytes consumed, which the parent passes on as the start of the
            // next record.
            return idx;
        }

        public IPMix Clone()
        {
            return (IPMix)Copy();
        }

        public DEVID AnalogId { get { return analogID; } set { analogID = value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public DEVID TrimId { get { return trimID; } set { trimID = value; } }
        public DEVID OutChan { get { return outChan; } set { outChan = value; } }
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }
        public string MixName { get { return mixName; } set { mixName = value; } }
        /// <summary>
        /// The setter keeps the given object itself, not a copy, and throws InvalidCastException
        /// for any IOtf that is not an IX20_OTF.
        /// </summary>
        public IOtf OtfY0 { get { return otfIdY0; } set { otfIdY0 = (IX20_OTF)value; } }
        public IOtf OtfY2 { get { return otfIdY2; } set { otfIdY2 = (IX20_OTF)value; } }
        public IComboSwitch Combo { get { return combo; } }
        /// <summary>
        /// These return the live arrays, so edits through them change what ToBytes writes; Curve is
        /// an IX20_CURVE[] seen as ICurve[], so storing any other ICurve into it throws
        /// ArrayTypeMismatchException.
        /// </summary>
        public uint[] AssignedCurve { get { return assignedCurve; } }
        public ICurve[] Curve { get { return curve; } }
        public uint[] Speed { get { return speed; } }

        /// <summary>
        /// A null obj returns at once; each scalar read hands its helper the present value as the
        /// default.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            TrimId = obj["TrimId"].GetDevId(TrimId);
            OutChan = obj["OutChan"].GetDevId(OutChan);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            MixName = obj["MixName"].GetString(MixName);
            // convert4096 is only passed down to the nested records; this record's own scalar
            // fields are taken as given.
            otfIdY0.Deserialize(obj["OtfY0"], convert4096);
            otfIdY2.Deserialize(obj["OtfY2"], convert4096);
            combo.Deserialize(obj["Combo"], convert4096);
            // The cast throws InvalidCastException when the key holds something other than an
            // array; a missing key yields null and the loop is skipped.
            JArray arr = (JArray)obj["AssignedCurve"];
            if (arr != null)
            {
                // Math.Min bounds the loop both ways: extra JSON items are ignored, and with 3
                // items, entries 3 to 9 keep their values.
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
                    curve[x].Deserialize(arr[x], convert4096);
                }
            }
            arr = (JArray)obj["Speed"];
            if (arr != null)
            {
                for (int x = 0; x < Math.Min(arr.Count, speed.Length); x++)
                {
                    speed[x] = arr[x].GetUIntVal(speed[x]);
                }
            }
        }
    }
}
