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
    /// Mixing adjustment record, 14 bytes: seven 16-bit fields in the order IAugment declares
    /// them. The ends are stored as they are, never rescaled.
    /// </summary>
    public class IX20_AUGMENT : ICPStruct, IAugment
    {
        private DEVID analogID;
        private DEVID conditionID;
        private ushort activePositions;
        private short inputLowEnd;
        private short inputHighEnd;
        private short outputLowEnd;
        private short outputHighEnd;

        public int NumBytes()
        {
            return 14;
        }

        public ICPStruct Copy()
        {
            IX20_AUGMENT tmp = new IX20_AUGMENT();
            tmp.FromBytes(ToBytes(), 0);
            return tmp;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            ret.AddRange(BitConverter.GetBytes(activePositions));
            ret.AddRange(BitConverter.GetBytes(inputLowEnd));
            ret.AddRange(BitConverter.GetBytes(inputHighEnd));
            ret.AddRange(BitConverter.GetBytes(outputLowEnd));
            ret.AddRange(BitConverter.GetBytes(outputHighEnd));
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int ii = start;
            analogID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, ii));
            ii += 2;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, ii));
            ii += 2;
            activePositions = BitConverter.ToUInt16(bytes, ii);
            ii += 2;
            inputLowEnd = BitConverter.ToInt16(bytes, ii);
            ii += 2;
            inputHighEnd = BitConverter.ToInt16(bytes, ii);
            ii += 2;
            outputLowEnd = BitConverter.ToInt16(bytes, ii);
            ii += 2;
            outputHighEnd = BitConverter.ToInt16(bytes, ii);
            ii += 2;
            return ii;
        }

        public IAugment Clone() { return (IAugment)Copy(); }

        public DEVID AnalogId { get { return analogID; } set { analogID = value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }
        public int InputLowEnd { get { return inputLowEnd; } set { inputLowEnd = (short)value; } }
        public int InputHighEnd { get { return inputHighEnd; } set { inputHighEnd = (short)value; } }
        public int OutputLowEnd { get { return outputLowEnd; } set { outputLowEnd = (short)value; } }
        public int OutputHighEnd { get { return outputHighEnd; } set { outputHighEnd = (short)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            InputLowEnd = obj["InputLowEnd"].GetIntVal(InputLowEnd);
            InputHighEnd = obj["InputHighEnd"].GetIntVal(InputHighEnd);
            OutputLowEnd = obj["OutputLowEnd"].GetIntVal(OutputLowEnd);
            OutputHighEnd = obj["OutputHighEnd"].GetIntVal(OutputHighEnd);
        }
    }
}
