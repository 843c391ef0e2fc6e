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
    /// Dual rate and expo record, 344 bytes: four 16-bit ids, the 16-bit position mask, eight
    /// tables of 10 values as 16-bit numbers, 10 assigned curve numbers a byte each, the four OTF
    /// records and 10 augment records.
    /// </summary>
    public class IX20_DREXPO : ICPStruct, IDualRateExpo
    {
        private DEVID analogID;
        private DEVID conditionID;
        private DEVID conditionID1;
        private DEVID conditionID2;
        private ushort activePositions;
        private int[] dualRateHigh = new int[10];
        private int[] dualRateLow = new int[10];
        private int[] dualRateHigh1 = new int[10];
        private int[] dualRateLow1 = new int[10];
        private int[] dualRateHigh2 = new int[10];
        private int[] dualRateLow2 = new int[10];
        private int[] expoHigh = new int[10];
        private int[] expoLow = new int[10];
        private uint[] assignedCurve = new uint[10];
        private IX20_OTF otfIdRatesHigh = new IX20_OTF();
        private IX20_OTF otfIdRatesLow = new IX20_OTF();
        private IX20_OTF otfIdExpoHigh = new IX20_OTF();
        private IX20_OTF otfIdExpoLow = new IX20_OTF();
        private IX20_AUGMENT[] augment = new IX20_AUGMENT[10];

        public IX20_DREXPO()
        {
            for (int i = 0; i < 10; i++)
            {
                augment[i] = new IX20_AUGMENT();
            }
        }

        public int NumBytes()
        {
            return 344;
        }

        public ICPStruct Copy()
        {
            IX20_DREXPO tmp = new IX20_DREXPO();
            tmp.FromBytes(ToBytes(), 0);
            return tmp;
        }

        public byte[] ToBytes()
        {
            List<byte> list = new List<byte>();
            list.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            list.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            list.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID1)));
            list.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID2)));
            list.AddRange(BitConverter.GetBytes(activePositions));
            foreach (int[] table in new int[][] { dualRateHigh, dualRateLow, dualRateHigh1, dualRateLow1, dualRateHigh2, dualRateLow2, expoHigh, expoLow })
            {
                for (int i = 0; i < 10; i++)
                {
                    list.AddRange(BitConverter.GetBytes((short)table[i]));
                }
            }
            for (int i = 0; i < 10; i++)
            {
                list.Add((byte)assignedCurve[i]);
            }
            list.AddRange(otfIdRatesHigh.ToBytes());
            list.AddRange(otfIdRatesLow.ToBytes());
            list.AddRange(otfIdExpoHigh.ToBytes());
            list.AddRange(otfIdExpoLow.ToBytes());
            for (int i = 0; i < 10; i++)
            {
                list.AddRange(augment[i].ToBytes());
            }
            return list.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int offset = start;
            analogID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, offset)); offset += 2;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, offset)); offset += 2;
            conditionID1 = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, offset)); offset += 2;
            conditionID2 = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, offset)); offset += 2;
            activePositions = BitConverter.ToUInt16(bytes, offset); offset += 2;
            foreach (int[] table in new int[][] { dualRateHigh, dualRateLow, dualRateHigh1, dualRateLow1, dualRateHigh2, dualRateLow2, expoHigh, expoLow })
            {
                for (int i = 0; i < 10; i++)
                {
                    table[i] = BitConverter.ToInt16(bytes, offset);
                    offset += 2;
                }
            }
            for (int i = 0; i < 10; i++)
            {
                assignedCurve[i] = bytes[offset++];
            }
            offset = otfIdRatesHigh.FromBytes(bytes, offset);
            offset = otfIdRatesLow.FromBytes(bytes, offset);
            offset = otfIdExpoHigh.FromBytes(bytes, offset);
            offset = otfIdExpoLow.FromBytes(bytes, offset);
            for (int i = 0; i < 10; i++)
            {
                offset = augment[i].FromBytes(bytes, offset);
            }
            return offset;
        }

        public IDualRateExpo Clone()
        {
            return (IDualRateExpo)Copy();
        }

        public DEVID AnalogId { get { return analogID; } set { analogID = value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public DEVID ConditionId1 { get { return conditionID1; } set { conditionID1 = value; } }
        public DEVID ConditionId2 { get { return conditionID2; } set { conditionID2 = value; } }
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }
        public int[] DualRateHigh { get { return dualRateHigh; } }
        public int[] DualRateLow { get { return dualRateLow; } }
        public int[] DualRateHigh1 { get { return dualRateHigh1; } }
        public int[] DualRateLow1 { get { return dualRateLow1; } }
        public int[] DualRateHigh2 { get { return dualRateHigh2; } }
        public int[] DualRateLow2 { get { return dualRateLow2; } }
        public int[] ExpoHigh { get { return expoHigh; } }
        public int[] ExpoLow { get { return expoLow; } }
        public uint[] AssignedCurve { get { return assignedCurve; } }
        public IOtf OtfRatesHigh { get { return otfIdRatesHigh; } set { otfIdRatesHigh = (IX20_OTF)value; } }
        public IOtf OtfRatesLow { get { return otfIdRatesLow; } set { otfIdRatesLow = (IX20_OTF)value; } }
        public IOtf OtfExpoHigh { get { return otfIdExpoHigh; } set { otfIdExpoHigh = (IX20_OTF)value; } }
        public IOtf OtfExpoLow { get { return otfIdExpoLow; } set { otfIdExpoLow = (IX20_OTF)value; } }
        public IAugment[] Augment { get { return augment; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            ConditionId1 = obj["ConditionId1"].GetDevId(ConditionId1);
            ConditionId2 = obj["ConditionId2"].GetDevId(ConditionId2);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            string[] keys = { "DualRateHigh", "DualRateLow", "DualRateHigh1", "DualRateLow1", "DualRateHigh2", "DualRateLow2", "ExpoHigh", "ExpoLow" };
            int[][] tables = { dualRateHigh, dualRateLow, dualRateHigh1, dualRateLow1, dualRateHigh2, dualRateLow2, expoHigh, expoLow };
            for (int t = 0; t < keys.Length; t++)
            {
                JArray jarray = (JArray)obj[keys[t]];
                if (jarray != null)
                {
                    for (int i = 0; i < Math.Min(jarray.Count, tables[t].Length); i++)
                    {
                        tables[t][i] = jarray[i].GetIntVal(tables[t][i]);
                    }
                }
            }
            JArray arr = (JArray)obj["AssignedCurve"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, assignedCurve.Length); i++)
                {
                    assignedCurve[i] = arr[i].GetUIntVal(assignedCurve[i]);
                }
            }
            otfIdRatesHigh.Deserialize(obj["OtfRatesHigh"], convert4096);
            otfIdRatesLow.Deserialize(obj["OtfRatesLow"], convert4096);
            otfIdExpoHigh.Deserialize(obj["OtfExpoHigh"], convert4096);
            otfIdExpoLow.Deserialize(obj["OtfExpoLow"], convert4096);
            arr = (JArray)obj["Augment"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, augment.Length); i++)
                {
                    augment[i].Deserialize(arr[i], convert4096);
                }
            }
        }
    }
}
