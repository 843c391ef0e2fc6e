/*
 * Holds a 6-byte throttle kill record and converts it between the byte layout, the IThrottleKill
 * properties and JSON. Copy and Clone round-trip through the bytes.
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
    /// Throttle kill record, 6 bytes: the 16-bit cut switch, percent and position mask.
    /// </summary>
    public class IX20_THRKILL : ICPStruct, IThrottleKill
    {
        private DEVID cutSwitchID;
        private short percent;
        private ushort activePositions;

        public int NumBytes()
        {
            // Three 16-bit fields: the DevIdMap code of the cut switch, the signed percent and the
            // unsigned position mask.
            return 6;
        }

        public ICPStruct Copy()
        {
            IX20_THRKILL tk = new IX20_THRKILL();
            tk.FromBytes(this.ToBytes(), 0);
            return tk;
        }

        public byte[] ToBytes()
        {
            List<byte> lb = new List<byte>();
            lb.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(cutSwitchID)));
            lb.AddRange(BitConverter.GetBytes(percent));
            lb.AddRange(BitConverter.GetBytes(activePositions));
            return lb.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            // A code missing from DevIdMap's table becomes default(DEVID); nothing checks the
            // buffer length first.
            cutSwitchID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            percent = BitConverter.ToInt16(bytes, idx); idx += 2;
            activePositions = BitConverter.ToUInt16(bytes, idx); idx += 2;
            return idx;
        }

        public IThrottleKill Clone()
        {
            return Copy() as IThrottleKill;
        }

        public DEVID CutSwitchId { get => cutSwitchID; set => cutSwitchID = value; }
        /// <summary>
        /// Setters keep the low 16 bits, so a percent of 40000 is stored as -25536.
        /// </summary>
        public int Percent { get => percent; set => percent = (short)value; }
        public uint ActivePositions { get => activePositions; set => activePositions = (ushort)value; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            CutSwitchId = obj["CutSwitchId"].GetDevId(CutSwitchId);
            int ival = obj["Percent"].GetIntVal(Percent);
            // Percent is rescaled with To4096 only when its key is present, so a kept current
            // value is not converted again. The switch and the mask are taken as given.
            Percent = convert4096 && obj["Percent"] != null ? ServoRangeMap.To4096((short)ival) : ival;
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
        }
    }
}
