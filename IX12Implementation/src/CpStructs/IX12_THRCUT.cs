/*
 * Holds one throttle-cut block and converts it between a fixed 8-byte record, the JSON model and
 * the IThrottleCut properties. ToBytes and FromBytes share one field order: the switch ID byte,
 * the forceStickRst byte, percent, ramp speed and activePositions. Percent and speed are scaled
 * between the 2048 and 4096 ranges. otfId is never written to the record or read by Deserialize,
 * so a Copy or Clone gets a fresh default IX12_OTF.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Shared;
using IXInterface;
using IXInterface.Constants;
using IXInterface.CPComms;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IX12Implementation.CpStructs
{
    public class IX12_THRCUT : ICPStruct, IThrottleCut
    {
        DEVID cutSwitchID;
        IX12_OTF otfId = new IX12_OTF();
        Byte forceStickRst;
        Int16 percent;
        UInt32 rampSpeed;
        UInt16 activePositions;

        public int NumBytes()
        {
            // The size is 1 + 1 + 2 + 2 + 2 bytes, matching what ToBytes writes.
            return 8;
        }

        public ICPStruct Copy()
        {
            IX12_THRCUT cs = new IX12_THRCUT();
            cs.FromBytes(this.ToBytes(), 0);
            return cs;
        }

        public Byte[] ToBytes()
        {
            List<Byte> lb = new List<byte>() { (Byte)DevIdMap.DevId2Int(cutSwitchID), forceStickRst };
            lb.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(percent)));
            lb.AddRange(BitConverter.GetBytes(ServoRangeMap.SpeedTo2048(rampSpeed)));
            lb.AddRange(BitConverter.GetBytes(activePositions));
            return lb.ToArray();
        }

        public int FromBytes(Byte[] bytes, int start)
        {
            // Reads in ToBytes order and returns start + 8, so at least 8 bytes must follow start.
            int idx = start;
            cutSwitchID = DevIdMap.Int2DevId(bytes[idx++]);
            forceStickRst = bytes[idx++];
            percent = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, idx)); idx += 2;
            rampSpeed = ServoRangeMap.SpeedTo4096(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            activePositions = BitConverter.ToUInt16(bytes, idx); idx += 2;
            return idx;
        }

        public IThrottleCut Clone()
        {
            return Copy() as IThrottleCut;
        }

        public DEVID CutSwitchId { get => cutSwitchID; set => cutSwitchID = value; }
        /// <summary>
        /// The setter cast throws InvalidCastException for any IOtf that is not an IX12_OTF.
        /// </summary>
        [JsonIgnore]
        public IOtf OtfFuture { get => otfId; set => otfId = (IX12_OTF)value; }
        public int Percent { get => percent; set => percent = (short)value; }
        public uint RampSpeed { get => rampSpeed; set => rampSpeed = value; }
        public uint ActivePositions { get => activePositions; set => activePositions = (UInt16)value; }
        public uint ForceStickRst { get => forceStickRst; set => forceStickRst = (Byte)value; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            CutSwitchId = JUtils.GetDevId(obj["CutSwitchId"], CutSwitchId);
            int ival = JUtils.GetIntVal(obj["Percent"], Percent);
            // Only a value present in the JSON is scaled. A missing key leaves the current
            // Percent, which is already in 4096 scale.
            Percent = convert4096 && obj["Percent"] != null ? ServoRangeMap.To4096((Int16)ival) : ival;
            UInt32 uival = JUtils.GetUIntVal(obj["RampSpeed"], RampSpeed);
            RampSpeed = convert4096 && obj["RampSpeed"] != null ? ServoRangeMap.SpeedTo4096((UInt16)uival) : uival;
            ActivePositions = JUtils.GetUIntVal(obj["ActivePositions"], ActivePositions);
            ForceStickRst = JUtils.GetUIntVal(obj["ForceStickRst"], ForceStickRst);
        }
    }
}
