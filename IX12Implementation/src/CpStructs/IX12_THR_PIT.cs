/*
 * Holds a throttle or pitch curve set and converts it to and from a byte record. The record holds
 * three single-byte device ids, ten one-byte curve assignments, a spare byte, five curves, a
 * trim-active mask, a delay and a 16-byte name. ToBytes and FromBytes walk this order and let each
 * curve write or read its own section and report where it ended. Copy and Clone rebuild an
 * instance from the bytes, so ActivePositions and OtfFuture, which lie outside the layout, return
 * to their defaults. Deserialize updates the same fields from JSON element by element.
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
    public class IX12_THR_PIT : ICPStruct, IThrottlePitchCurve
    {
        private DEVID analogID;
        private DEVID conditionID;
        private DEVID trimmerID;
        /// <summary>
        /// Entries are held as UInt32 but each takes one byte on the wire, so 260 is written as 4.
        /// </summary>
        private UInt32[] assignedCurve = new UInt32[10];
        private Byte spare_8;

        /// <summary>
        /// The constructor fills all five slots, because serialization and Deserialize use every
        /// entry without a null check.
        /// </summary>
        private IX12_CURVE[] curve = new IX12_CURVE[5];
        private Byte trimActiveMask;
        private Byte delay;
        private String mixName = String.Empty;
        /// <summary>
        /// Starts at 0xFFFF. It is not part of the byte record and is hidden from JSON output.
        /// </summary>
        private UInt16 activePositions = 0xFFFF;
        private IX12_OTF otfId = new IX12_OTF();

        public IX12_THR_PIT()
        {
            for (int i = 0; i < 5; i++)
            {
                curve[i] = new IX12_CURVE();
            }
        }

        #region ICPStruct
        public Int32 NumBytes()
        {
            // The fields outside the five curves take 32 bytes of this total.
            return 182;
        }

        public ICPStruct Copy()
        {
            IX12_THR_PIT rval = new IX12_THR_PIT();
            rval.FromBytes(this.ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<Byte> rval = new List<byte>();

            rval.Add((byte)DevIdMap.DevId2Int(analogID));
            rval.Add((byte)DevIdMap.DevId2Int(conditionID));
            rval.Add((byte)DevIdMap.DevId2Int(trimmerID));

            for (Int32 x = 0; x < 10; x++)
            {
                rval.Add((byte)assignedCurve[x]);
            }
            rval.Add(spare_8);

            for (Int32 x = 0; x < 5; x++)
            {
                // Curves are written back to back with no length prefix, so FromBytes relies on
                // each curve reading exactly what it wrote.
                rval.AddRange(curve[x].ToBytes());
            }
            rval.Add(trimActiveMask);
            rval.Add(delay);
            rval.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            return rval.ToArray();
        }

        public Int32 FromBytes(byte[] bytes, Int32 start)
        {
            Int32 idx = start;

            analogID = DevIdMap.Int2DevId(bytes[idx]);
            idx++;
            conditionID = DevIdMap.Int2DevId(bytes[idx]);
            idx++;
            trimmerID = DevIdMap.Int2DevId(bytes[idx]);
            idx++;

            for (Int32 x = 0; x < 10; x++)
            {
                assignedCurve[x] = bytes[idx];
                idx++;
            }
            spare_8 = bytes[idx];
            idx++;

            for (Int32 x = 0; x < 5; x++)
            {
                idx = curve[x].FromBytes(bytes, idx);
            }
            trimActiveMask = bytes[idx];
            idx++;
            delay = bytes[idx];
            idx++;

            var cName = new char[16];
            for (Int32 x = 0; x < 16; x++)
            {
                cName[x] = (char)bytes[idx + x];
            }
            // All null characters in the 16-byte slot are dropped before the name is set. The
            // returned index is past the whole slot, whatever the name's length.
            MixName = new String(cName.Where(c => c != '\0').ToArray());
            return idx + 16;
        }

        public IThrottlePitchCurve Clone()
        {
            return (IThrottlePitchCurve)Copy();
        }
        #endregion        

        #region ThrottlePitchCurve
        public DEVID AnalogId
        {
            get { return this.analogID; }
            set { this.analogID = value; }
        }

        public DEVID ConditionId
        {
            get { return this.conditionID; }
            set { this.conditionID = value; }
        }

        public DEVID TrimmerId
        {
            get { return this.trimmerID; }
            set { this.trimmerID = value; }
        }

        [JsonIgnore]
        public IOtf OtfFuture
        {
            get { return this.otfId; }
            set { this.otfId = (IX12_OTF)value; }
        }

        public UInt32[] AssignedCurve
        {
            get { return this.assignedCurve; }
            set { this.assignedCurve = value; }
        }

        public ICurve[] Curve
        {
            get
            {
                return this.curve;
            }
            // The cast throws InvalidCastException for an array of another ICurve type. A
            // replacement array must keep five entries, because the loops in ToBytes and FromBytes
            // index up to 4.
            set { this.curve = (IX12_CURVE[])value; }
        }

        public UInt32 TrimActiveMask
        {
            get { return this.trimActiveMask; }
            set { this.trimActiveMask = (Byte)value; }
        }

        public UInt32 Delay
        {
            get { return this.delay; }
            set { this.delay = (Byte)value; }
        }

        public String MixName
        {
            get { return this.mixName; }
            set { this.mixName = value; }
        }

        [JsonIgnore]
        public UInt32 ActivePositions
        {
            get { return activePositions; }
            set { activePositions = (UInt16)value; }
        }

        /// <summary>
        /// A null token is ignored, and missing keys keep their current values. spare_8,
        /// ActivePositions and OtfFuture are not read.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
                return;


            this.AnalogId = JUtils.GetDevId(obj["AnalogId"], this.AnalogId);
            this.ConditionId = JUtils.GetDevId(obj["ConditionId"], this.ConditionId);
            this.TrimmerId = JUtils.GetDevId(obj["TrimmerId"], this.TrimmerId);

            JArray arr = (JArray)obj["AssignedCurve"];
            if (arr != null)
            {
                // Entries are merged by index up to the shorter length. A JSON array of 3 updates
                // slots 0 to 2 and leaves slots 3 to 9 unchanged, and each element falls back to
                // its current value.
                var cnt = Math.Min(arr.Count, this.AssignedCurve.Length);
                for (int x = 0; x < cnt; x++)
                {
                    this.AssignedCurve[x] = JUtils.GetUIntVal(arr[x], this.AssignedCurve[x]);
                }
            }
            arr = (JArray)obj["Curve"];
            if (arr != null)
            {
                var cnt = Math.Min(arr.Count, this.curve.Length);
                for (int x = 0; x < cnt; x++)
                {
                    this.curve[x].Deserialize(arr[x], convert4096);
                }
            }
            this.TrimActiveMask = JUtils.GetUIntVal(obj["TrimActiveMask"], this.TrimActiveMask);
            this.Delay = JUtils.GetUIntVal(obj["Delay"], this.Delay);
            this.MixName = JUtils.GetString(obj["MixName"], this.MixName);
        }
        #endregion
    }
}
