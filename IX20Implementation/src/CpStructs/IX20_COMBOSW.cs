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
    /// Combo switch record, 10 bytes: two 16-bit condition ids, the relation and a spare byte,
    /// then the two 16-bit position masks.
    /// </summary>
    public class IX20_COMBOSW : ICPStruct, IComboSwitch
    {
        private DEVID conditionID1;
        private DEVID conditionID2;
        private byte relation;
        private byte spare;
        private ushort activePositions1;
        private ushort activePositions2;

        public int NumBytes()
        {
            return 10;
        }

        public ICPStruct Copy()
        {
            IX20_COMBOSW rval = new IX20_COMBOSW();
            rval.FromBytes(this.ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> rval = new List<byte>();
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID1)));
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID2)));
            rval.Add(relation);
            rval.Add(spare);
            rval.AddRange(BitConverter.GetBytes(activePositions1));
            rval.AddRange(BitConverter.GetBytes(activePositions2));
            return rval.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            conditionID1 = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx));
            idx += 2;
            conditionID2 = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx));
            idx += 2;
            relation = bytes[idx++];
            spare = bytes[idx++];
            activePositions1 = BitConverter.ToUInt16(bytes, idx);
            idx += 2;
            activePositions2 = BitConverter.ToUInt16(bytes, idx);
            idx += 2;
            return idx;
        }

        public IComboSwitch Clone()
        {
            return (IComboSwitch)Copy();
        }

        public DEVID ConditionId1 { get { return conditionID1; } set { conditionID1 = value; } }
        public DEVID ConditionId2 { get { return conditionID2; } set { conditionID2 = value; } }
        public uint Relation { get { return relation; } set { relation = (byte)value; } }
        public uint ActivePositions1 { get { return activePositions1; } set { activePositions1 = (ushort)value; } }
        public uint ActivePositions2 { get { return activePositions2; } set { activePositions2 = (ushort)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            ConditionId1 = obj["ConditionId1"].GetDevId(ConditionId1);
            ConditionId2 = obj["ConditionId2"].GetDevId(ConditionId2);
            Relation = obj["Relation"].GetUIntVal(Relation);
            ActivePositions1 = obj["ActivePositions1"].GetUIntVal(ActivePositions1);
            ActivePositions2 = obj["ActivePositions2"].GetUIntVal(ActivePositions2);
        }
    }
}
