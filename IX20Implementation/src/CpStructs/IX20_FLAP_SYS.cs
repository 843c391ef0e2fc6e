/*
 * Holds the flap system setup and converts it between a 316-byte block, the IFlapSystem view and a
 * JSON object. The block holds the three ids, the five speeds, and then the flap, elevator and
 * aileron target tables in that order. The three curves and three OTF records follow, and each of
 * them encodes and decodes itself and hands back the next offset. ToBytes, FromBytes and
 * Deserialize all walk the tables in the same order, so reordering one loop without the others
 * moves data between tables. Copy round-trips through the bytes, which gives a new instance with
 * its own nested curves and OTF records.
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
    /// Flap system record, 316 bytes: three 16-bit ids, 5 speeds and three tables of 5 targets as
    /// 16-bit numbers, the three curves and the three OTF records.
    /// </summary>
    public class IX20_FLAP_SYS : ICPStruct, IFlapSystem
    {
        private DEVID analogID;
        private DEVID conditionID;
        private DEVID trimID;
        /// <summary>
        /// Speeds are kept as uint but stored in 16 bits, and ToBytes keeps only the low 16 bits,
        /// so 70000 is written and copied back as 4464.
        /// </summary>
        private uint[] speed = new uint[5];
        private int[] flapTarget = new int[5];
        private int[] elevatorTarget = new int[5];
        private int[] aileronTarget = new int[5];
        private IX20_CURVE curve = new IX20_CURVE();
        private IX20_CURVE curveAileron = new IX20_CURVE();
        private IX20_CURVE curveFlap = new IX20_CURVE();
        private IX20_OTF otfIdFlap = new IX20_OTF();
        private IX20_OTF otfIdElev = new IX20_OTF();
        private IX20_OTF otfIdAileron = new IX20_OTF();

        public int NumBytes()
        {
            return 316;
        }

        public ICPStruct Copy()
        {
            IX20_FLAP_SYS rval = new IX20_FLAP_SYS();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> block = new List<byte>();
            block.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            block.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            block.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(trimID)));
            for (int i = 0; i < 5; i++)
            {
                block.AddRange(BitConverter.GetBytes((ushort)speed[i]));
            }
            // Each table entry goes out as a signed 16-bit number, so -100 is written as the two
            // bytes of 0xFF9C.
            foreach (int[] table in new int[][] { flapTarget, elevatorTarget, aileronTarget })
            {
                for (int i = 0; i < 5; i++)
                {
                    block.AddRange(BitConverter.GetBytes((short)table[i]));
                }
            }
            block.AddRange(curve.ToBytes());
            block.AddRange(curveAileron.ToBytes());
            block.AddRange(curveFlap.ToBytes());
            block.AddRange(otfIdFlap.ToBytes());
            block.AddRange(otfIdElev.ToBytes());
            block.AddRange(otfIdAileron.ToBytes());
            return block.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int s = start;
            analogID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, s)); s += 2;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, s)); s += 2;
            trimID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, s)); s += 2;
            for (int i = 0; i < 5; i++)
            {
                speed[i] = BitConverter.ToUInt16(bytes, s);
                s += 2;
            }
            // The jagged array holds references to the three field arrays, so writing table[i]
            // fills flapTarget, elevatorTarget and aileronTarget directly.
            foreach (int[] table in new int[][] { flapTarget, elevatorTarget, aileronTarget })
            {
                for (int i = 0; i < 5; i++)
                {
                    table[i] = BitConverter.ToInt16(bytes, s);
                    s += 2;
                }
            }
            // From here the offset is handed along the nested records. The fields above take 46
            // bytes, which leaves 270 of the 316 for the three curves and three OTF records.
            s = curve.FromBytes(bytes, s);
            s = curveAileron.FromBytes(bytes, s);
            s = curveFlap.FromBytes(bytes, s);
            s = otfIdFlap.FromBytes(bytes, s);
            s = otfIdElev.FromBytes(bytes, s);
            s = otfIdAileron.FromBytes(bytes, s);
            return s;
        }

        public IFlapSystem Clone()
        {
            return (IFlapSystem)Copy();
        }

        public DEVID AnalogId { get { return analogID; } set { analogID = value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public DEVID TrimId { get { return trimID; } set { trimID = value; } }
        /// <summary>
        /// The array properties hand out the internal arrays, so callers edit the record in place
        /// and each length stays fixed at 5.
        /// </summary>
        public uint[] Speed { get { return speed; } }
        public int[] FlapTarget { get { return flapTarget; } }
        public int[] ElevatorTarget { get { return elevatorTarget; } }
        public int[] AileronTarget { get { return aileronTarget; } }
        public ICurve Curve { get { return curve; } }
        public ICurve CurveAileron { get { return curveAileron; } }
        public ICurve CurveFlap { get { return curveFlap; } }
        /// <summary>
        /// The setter casts to IX20_OTF, so assigning any other IOtf implementation throws
        /// InvalidCastException.
        /// </summary>
        public IOtf OtfFlap { get { return otfIdFlap; } set { otfIdFlap = (IX20_OTF)value; } }
        public IOtf OtfElev { get { return otfIdElev; } set { otfIdElev = (IX20_OTF)value; } }
        public IOtf OtfAileron { get { return otfIdAileron; } set { otfIdAileron = (IX20_OTF)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            TrimId = obj["TrimId"].GetDevId(TrimId);
            // A missing Speed key leaves every speed unchanged. A longer array is read only up to
            // 5 entries, and a shorter one updates just its leading entries.
            JArray arr = (JArray)obj["Speed"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, speed.Length); i++)
                {
                    uint val = arr[i].GetUIntVal(speed[i]);
                    // Speeds are cut to 16 bits and go through ServoRangeMap.SpeedTo4096, while
                    // the target tables below are cut to a short and go through To4096.
                    speed[i] = convert4096 ? ServoRangeMap.SpeedTo4096((ushort)val) : val;
                }
            }
            string[] keys = { "FlapTarget", "ElevatorTarget", "AileronTarget" };
            int[][] tables = { flapTarget, elevatorTarget, aileronTarget };
            for (int t = 0; t < keys.Length; t++)
            {
                arr = (JArray)obj[keys[t]];
                if (arr != null)
                {
                    for (int i = 0; i < Math.Min(arr.Count, tables[t].Length); i++)
                    {
                        int val = arr[i].GetIntVal(tables[t][i]);
                        tables[t][i] = convert4096 ? ServoRangeMap.To4096((short)val) : val;
                    }
                }
            }
            // Each nested record receives its own sub-object and the same convert4096 flag.
            curve.Deserialize(obj["Curve"], convert4096);
            curveAileron.Deserialize(obj["CurveAileron"], convert4096);
            curveFlap.Deserialize(obj["CurveFlap"], convert4096);
            otfIdFlap.Deserialize(obj["OtfFlap"], convert4096);
            otfIdElev.Deserialize(obj["OtfElev"], convert4096);
            otfIdAileron.Deserialize(obj["OtfAileron"], convert4096);
        }
    }
}
