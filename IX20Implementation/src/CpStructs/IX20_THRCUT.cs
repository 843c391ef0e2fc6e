/*
 * Holds a throttle cut record and converts it between the fixed byte layout, the IThrottleCut
 * properties and JSON. An embedded IX20_OTF record follows the fixed fields, and ToBytes,
 * FromBytes and Deserialize each delegate to it last. Copy and Clone copy through the bytes.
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
    /// Throttle cut record, also used for the throttle limiter, 16 bytes: the 16-bit cut switch,
    /// percent, ramp speed and position mask, the stick reset flag and a spare byte, then the OTF
    /// record.
    /// </summary>
    public class IX20_THRCUT : ICPStruct, IThrottleCut
    {
        private DEVID cutSwitchID;
        private short percent;
        private ushort rampSpeed;
        private ushort activePositions;
        private byte forceStickRst;
        /// <summary>
        /// Written and read to hold its place in the layout but neither exposed nor set from JSON,
        /// so it changes only through FromBytes and carries over in Copy.
        /// </summary>
        private byte spare;
        private IX20_OTF otfId = new IX20_OTF();

        public int NumBytes()
        {
            // The fixed fields take 10 bytes, and the OTF record follows them within this total.
            return 16;
        }

        public ICPStruct Copy()
        {
            IX20_THRCUT cs = new IX20_THRCUT();
            cs.FromBytes(this.ToBytes(), 0);
            return cs;
        }

        public byte[] ToBytes()
        {
            List<byte> lb = new List<byte>();
            lb.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(cutSwitchID)));
            lb.AddRange(BitConverter.GetBytes(percent));
            lb.AddRange(BitConverter.GetBytes(rampSpeed));
            lb.AddRange(BitConverter.GetBytes(activePositions));
            lb.Add(forceStickRst);
            lb.Add(spare);
            lb.AddRange(otfId.ToBytes());
            return lb.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            cutSwitchID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            percent = BitConverter.ToInt16(bytes, idx); idx += 2;
            rampSpeed = BitConverter.ToUInt16(bytes, idx); idx += 2;
            activePositions = BitConverter.ToUInt16(bytes, idx); idx += 2;
            forceStickRst = bytes[idx++];
            spare = bytes[idx++];
            // The OTF record reads from here, and its returned offset becomes this record's end.
            idx = otfId.FromBytes(bytes, idx);
            return idx;
        }

        public IThrottleCut Clone()
        {
            return Copy() as IThrottleCut;
        }

        public DEVID CutSwitchId { get => cutSwitchID; set => cutSwitchID = value; }
        public int Percent { get => percent; set => percent = (short)value; }
        public uint RampSpeed { get => rampSpeed; set => rampSpeed = (ushort)value; }
        public uint ActivePositions { get => activePositions; set => activePositions = (ushort)value; }
        public uint ForceStickRst { get => forceStickRst; set => forceStickRst = (byte)value; }
        /// <summary>
        /// The setter casts to IX20_OTF, so assigning any other IOtf implementation throws
        /// InvalidCastException.
        /// </summary>
        public IOtf OtfFuture { get => otfId; set => otfId = (IX20_OTF)value; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            CutSwitchId = obj["CutSwitchId"].GetDevId(CutSwitchId);
            int ival = obj["Percent"].GetIntVal(Percent);
            // Percent goes through To4096 and the ramp speed through SpeedTo4096, each only when
            // its key is present, so a kept current value is not rescaled twice.
            Percent = convert4096 && obj["Percent"] != null ? ServoRangeMap.To4096((short)ival) : ival;
            uint uival = obj["RampSpeed"].GetUIntVal(RampSpeed);
            RampSpeed = convert4096 && obj["RampSpeed"] != null ? ServoRangeMap.SpeedTo4096((ushort)uival) : uival;
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            ForceStickRst = obj["ForceStickRst"].GetUIntVal(ForceStickRst);
            // The nested record gets the same flag; a missing OtfFuture key passes it null.
            otfId.Deserialize(obj["OtfFuture"], convert4096);
        }
    }
}
