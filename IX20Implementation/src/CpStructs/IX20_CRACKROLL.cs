/*
 * Holds one crackroll record and moves it between three forms: the 16-byte image that ToBytes
 * writes and FromBytes reads at a given offset, typed properties for the model interface, and a
 * JSON token read by Deserialize. Copy and Clone both go through the byte image, so a copy carries
 * exactly the serialized fields and shares nothing with the source. Each field is 16 bits wide, so
 * property setters drop any higher bits.
 */
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Crackroll record, 16 bytes: three speeds, three percents, the position mask and the
    /// condition id, all 16-bit.
    /// </summary>
    public class IX20_CRACKROLL : ICPStruct, ICrackroll
    {
        private ushort speedAil;
        private ushort speedEle;
        private ushort speedRud;
        private short pctAil;
        private short pctEle;
        private short pctRud;
        private ushort activePositions;
        /// <summary>
        /// Held as a DEVID but written as the 16-bit number DevIdMap gives for it, at offset 14
        /// after the seven other fields.
        /// </summary>
        private DEVID conditionID;

        /// <summary>
        /// Must match ToBytes: eight 2-byte fields, 8 × 2 = 16.
        /// </summary>
        public int NumBytes() { return 16; }

        public ICPStruct Copy()
        {
            IX20_CRACKROLL c = new IX20_CRACKROLL();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();
            o.AddRange(BitConverter.GetBytes(speedAil));
            o.AddRange(BitConverter.GetBytes(speedEle));
            o.AddRange(BitConverter.GetBytes(speedRud));
            o.AddRange(BitConverter.GetBytes(pctAil));
            o.AddRange(BitConverter.GetBytes(pctEle));
            o.AddRange(BitConverter.GetBytes(pctRud));
            o.AddRange(BitConverter.GetBytes(activePositions));
            o.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            // Reads the fields in the order ToBytes writes them and returns the offset just past
            // the record, so a caller can read the next record from there; e.g. start 10 returns
            // 26. The array must hold 16 bytes from start, or BitConverter throws.
            int o = start;
            speedAil = BitConverter.ToUInt16(bytes, o); o += 2;
            speedEle = BitConverter.ToUInt16(bytes, o); o += 2;
            speedRud = BitConverter.ToUInt16(bytes, o); o += 2;
            pctAil = BitConverter.ToInt16(bytes, o); o += 2;
            pctEle = BitConverter.ToInt16(bytes, o); o += 2;
            pctRud = BitConverter.ToInt16(bytes, o); o += 2;
            activePositions = BitConverter.ToUInt16(bytes, o); o += 2;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, o)); o += 2;
            return o;
        }

        public ICrackroll Clone() { return (ICrackroll)Copy(); }

        /// <summary>
        /// The setters cast to 16 bits without a check, so in the default unchecked context
        /// out-of-range values wrap; e.g. SpeedAil = 70000 stores 4464.
        /// </summary>
        public uint SpeedAil { get { return speedAil; } set { speedAil = (ushort)value; } }
        public uint SpeedEle { get { return speedEle; } set { speedEle = (ushort)value; } }
        public uint SpeedRud { get { return speedRud; } set { speedRud = (ushort)value; } }
        public int PctAil { get { return pctAil; } set { pctAil = (short)value; } }
        public int PctEle { get { return pctEle; } set { pctEle = (short)value; } }
        public int PctRud { get { return pctRud; } set { pctRud = (short)value; } }
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            // A null token leaves the record unchanged, and each missing key keeps the current
            // value, since that value is the fallback passed in.
            if (obj == null) return;
            uint u = obj["SpeedAil"].GetUIntVal(SpeedAil);
            // The conversion to the 4096 range applies only when the key is present, so a value
            // that was kept is not converted a second time.
            SpeedAil = convert4096 && obj["SpeedAil"] != null ? ServoRangeMap.SpeedTo4096((ushort)u) : u;
            u = obj["SpeedEle"].GetUIntVal(SpeedEle);
            SpeedEle = convert4096 && obj["SpeedEle"] != null ? ServoRangeMap.SpeedTo4096((ushort)u) : u;
            u = obj["SpeedRud"].GetUIntVal(SpeedRud);
            SpeedRud = convert4096 && obj["SpeedRud"] != null ? ServoRangeMap.SpeedTo4096((ushort)u) : u;
            int v = obj["PctAil"].GetIntVal(PctAil);
            PctAil = convert4096 && obj["PctAil"] != null ? ServoRangeMap.To4096((short)v) : v;
            v = obj["PctEle"].GetIntVal(PctEle);
            PctEle = convert4096 && obj["PctEle"] != null ? ServoRangeMap.To4096((short)v) : v;
            v = obj["PctRud"].GetIntVal(PctRud);
            PctRud = convert4096 && obj["PctRud"] != null ? ServoRangeMap.To4096((short)v) : v;
            // The position mask and condition id are taken as they are, with no range conversion.
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
        }
    }
}
