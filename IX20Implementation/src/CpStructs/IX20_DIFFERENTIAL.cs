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
    /// Differential record, 168 bytes: the 16-bit condition id, 10 rates as 16-bit numbers, the
    /// OTF record and 10 augment records.
    /// </summary>
    public class IX20_DIFFERENTIAL : ICPStruct, IDifferential
    {
        private DEVID conditionID;
        private int[] rate = new int[10];
        private IX20_OTF otfId = new IX20_OTF();
        private IX20_AUGMENT[] augment = new IX20_AUGMENT[10];

        public IX20_DIFFERENTIAL()
        {
            for (int x = 0; x < 10; x++)
            {
                augment[x] = new IX20_AUGMENT();
            }
        }

        public int NumBytes()
        {
            return 168;
        }

        public ICPStruct Copy()
        {
            var newObj = new IX20_DIFFERENTIAL();
            newObj.FromBytes(ToBytes(), 0);
            return newObj;
        }

        public byte[] ToBytes()
        {
            List<byte> block = new List<byte>();
            block.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            for (int i = 0; i < 10; i++)
            {
                block.AddRange(BitConverter.GetBytes((short)rate[i]));
            }
            block.AddRange(otfId.ToBytes());
            for (int i = 0; i < 10; i++)
            {
                block.AddRange(augment[i].ToBytes());
            }
            return block.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int s = start;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, s)); s += 2;
            for (int i = 0; i < 10; i++)
            {
                rate[i] = BitConverter.ToInt16(bytes, s);
                s += 2;
            }
            s = otfId.FromBytes(bytes, s);
            for (int i = 0; i < 10; i++)
            {
                s = augment[i].FromBytes(bytes, s);
            }
            return s;
        }

        public IDifferential Clone()
        {
            return Copy() as IDifferential;
        }

        public DEVID ConditionId { get => conditionID; set => conditionID = value; }
        public int[] Rate { get => rate; }
        public IOtf Otf { get => otfId; set => otfId = (IX20_OTF)value; }
        public IAugment[] Augment { get => augment; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            JArray arr = (JArray)obj["Rate"];
            if (arr != null)
            {
                for (var i = 0; i < Math.Min(arr.Count, rate.Length); i++)
                {
                    var val = arr[i].GetIntVal(rate[i]);
                    rate[i] = convert4096 ? ServoRangeMap.To4096((short)val) : val;
                }
            }
            otfId.Deserialize(obj["Otf"], convert4096);
            arr = (JArray)obj["Augment"];
            if (arr != null)
            {
                for (var i = 0; i < Math.Min(arr.Count, augment.Length); i++)
                {
                    augment[i].Deserialize(arr[i], convert4096);
                }
            }
        }
    }
}
