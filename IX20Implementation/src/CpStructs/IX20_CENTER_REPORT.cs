using IXInterface.CPComms;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Center report record, 6 bytes: alarm, action, position alert and one action for each of
    /// the 3 positions, a byte each.
    /// </summary>
    public class IX20_CENTER_REPORT : ICPStruct, ICenterReport
    {
        private byte alarm;
        private byte action;
        private byte posAlert;
        private uint[] posAction = new uint[3];

        public int NumBytes() { return 6; }

        public ICPStruct Copy()
        {
            IX20_CENTER_REPORT c = new IX20_CENTER_REPORT();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte> { alarm, action, posAlert };
            for (int i = 0; i < 3; i++)
            {
                o.Add((byte)posAction[i]);
            }
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int o = start;
            alarm = bytes[o++];
            action = bytes[o++];
            posAlert = bytes[o++];
            for (int i = 0; i < 3; i++)
            {
                posAction[i] = bytes[o++];
            }
            return o;
        }

        public ICenterReport Clone()
        {
            return (ICenterReport)Copy();
        }

        public uint Alarm { get => alarm; set => alarm = (byte)value; }
        public uint Action { get => action; set => action = (byte)value; }
        public uint PosAlert { get => posAlert; set => posAlert = (byte)value; }
        public uint[] PosAction { get => posAction; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            Alarm = obj["Alarm"].GetUIntVal(Alarm);
            Action = obj["Action"].GetUIntVal(Action);
            PosAlert = obj["PosAlert"].GetUIntVal(PosAlert);
            JArray arr = (JArray)obj["PosAction"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, posAction.Length); i++)
                {
                    posAction[i] = arr[i].GetUIntVal(posAction[i]);
                }
            }
        }
    }
}
