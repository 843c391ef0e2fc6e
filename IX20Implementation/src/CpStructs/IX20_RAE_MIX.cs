/*
 * Converts the rudder/aileron/elevator mix between its object form, its fixed binary layout and
 * JSON. ToBytes and FromBytes walk the same field order: ids and mask first, then the four signed
 * percents, the name and the four OTF records. FromBytes returns the offset just past the record,
 * so a containing block can continue reading from there. The OTF objects exist from construction
 * and are refilled in place, and Copy rebuilds an independent instance from the serialized bytes.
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
    /// Rudder/aileron/elevator mix record, 54 bytes: two 16-bit ids, the 16-bit position mask,
    /// four percents as 16-bit numbers, a 16-byte mix name and the four OTF records.
    /// </summary>
    public class IX20_RAE_MIX : ICPStruct, IRaeMix
    {
        private DEVID analogID;
        private DEVID conditionID;
        private ushort activePositions;
        /// <summary>
        /// Percents are signed 16-bit values; the int properties narrow on set, so 40000 is stored
        /// as -25536, while -1 is written as bytes 0xFF 0xFF and read back as -1.
        /// </summary>
        private short fpPercentAileron;
        private short fpPercentElevator;
        private short fpPercentAileronRight;
        private short fpPercentElevatorRight;
        private string mixName = string.Empty;
        /// <summary>
        /// Created with the instance, because ToBytes, FromBytes and Deserialize call into all four
        /// without null checks.
        /// </summary>
        private IX20_OTF otfIdAileron = new IX20_OTF();
        private IX20_OTF otfIdElevator = new IX20_OTF();
        private IX20_OTF otfIdAileronRight = new IX20_OTF();
        private IX20_OTF otfIdElevatorRight = new IX20_OTF();

        public int NumBytes()
        {
            return 54;
        }

        public ICPStruct Copy()
        {
            IX20_RAE_MIX rval = new IX20_RAE_MIX();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            // The write order is the layout and must match FromBytes: ids at bytes 0 to 3, the
            // mask at 4 and 5, the percents at 6 to 13, and the name at 14 to 29, followed by the
            // OTF records.
            List<byte> block = new List<byte>();
            block.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            block.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            block.AddRange(BitConverter.GetBytes(activePositions));
            block.AddRange(BitConverter.GetBytes(fpPercentAileron));
            block.AddRange(BitConverter.GetBytes(fpPercentElevator));
            block.AddRange(BitConverter.GetBytes(fpPercentAileronRight));
            block.AddRange(BitConverter.GetBytes(fpPercentElevatorRight));
            block.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            block.AddRange(otfIdAileron.ToBytes());
            block.AddRange(otfIdElevator.ToBytes());
            block.AddRange(otfIdAileronRight.ToBytes());
            block.AddRange(otfIdElevatorRight.ToBytes());
            return block.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int s = start;
            analogID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, s)); s += 2;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, s)); s += 2;
            activePositions = BitConverter.ToUInt16(bytes, s); s += 2;
            // ToInt16 reads the percents back signed, so negative values keep their sign through a
            // round trip.
            fpPercentAileron = BitConverter.ToInt16(bytes, s); s += 2;
            fpPercentElevator = BitConverter.ToInt16(bytes, s); s += 2;
            fpPercentAileronRight = BitConverter.ToInt16(bytes, s); s += 2;
            fpPercentElevatorRight = BitConverter.ToInt16(bytes, s); s += 2;
            // NUL bytes are dropped anywhere in the 16, and s advances by the full 16 whatever the
            // name's length.
            mixName = new string(bytes.Skip(s).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            s += 16;
            // Each OTF record reports where it ended, so this chain of assignments keeps s
            // aligned.
            s = otfIdAileron.FromBytes(bytes, s);
            s = otfIdElevator.FromBytes(bytes, s);
            s = otfIdAileronRight.FromBytes(bytes, s);
            s = otfIdElevatorRight.FromBytes(bytes, s);
            // Points just past the last OTF record, where the containing block reads next.
            return s;
        }

        public IRaeMix Clone()
        {
            return (IRaeMix)Copy();
        }

        public DEVID AnalogId { get { return analogID; } set { analogID = value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }
        public int FpPercentAileron { get { return fpPercentAileron; } set { fpPercentAileron = (short)value; } }
        public int FpPercentElevator { get { return fpPercentElevator; } set { fpPercentElevator = (short)value; } }
        public int FpPercentAileronRight { get { return fpPercentAileronRight; } set { fpPercentAileronRight = (short)value; } }
        public int FpPercentElevatorRight { get { return fpPercentElevatorRight; } set { fpPercentElevatorRight = (short)value; } }
        public string MixName { get { return mixName; } set { mixName = value; } }
        /// <summary>
        /// The setter stores the given object itself, and throws InvalidCastException for an IOtf
        /// that is not an IX20_OTF.
        /// </summary>
        public IOtf OtfAileron { get { return otfIdAileron; } set { otfIdAileron = (IX20_OTF)value; } }
        public IOtf OtfElevator { get { return otfIdElevator; } set { otfIdElevator = (IX20_OTF)value; } }
        public IOtf OtfAileronRight { get { return otfIdAileronRight; } set { otfIdAileronRight = (IX20_OTF)value; } }
        public IOtf OtfElevatorRight { get { return otfIdElevatorRight; } set { otfIdElevatorRight = (IX20_OTF)value; } }

        /// <summary>
        /// Percents are read as ints and narrowed by the setters; convert4096 reaches only the OTF
        /// records, never the percents.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            FpPercentAileron = obj["FpPercentAileron"].GetIntVal(FpPercentAileron);
            FpPercentElevator = obj["FpPercentElevator"].GetIntVal(FpPercentElevator);
            FpPercentAileronRight = obj["FpPercentAileronRight"].GetIntVal(FpPercentAileronRight);
            FpPercentElevatorRight = obj["FpPercentElevatorRight"].GetIntVal(FpPercentElevatorRight);
            MixName = obj["MixName"].GetString(MixName);
            otfIdAileron.Deserialize(obj["OtfAileron"], convert4096);
            otfIdElevator.Deserialize(obj["OtfElevator"], convert4096);
            otfIdAileronRight.Deserialize(obj["OtfAileronRight"], convert4096);
            otfIdElevatorRight.Deserialize(obj["OtfElevatorRight"], convert4096);
        }
    }
}
