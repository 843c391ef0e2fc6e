/*
 * Converts the trainer record between its 62-byte form, live fields and JSON. ToBytes and
 * FromBytes walk the same field order, and the byte counts add up as 3 + 20 + 20 + 6 + 1 + 2 + 1 +
 * 1 + 8 = 62. Device ids pass through DevIdMap so each fits in one byte, and Copy round-trips
 * through that byte form. The interface properties widen the fields to uint or int, and their
 * setters narrow them back to the field width.
 */
using System;
using System.Collections.Generic;
using IXInterface.Constants;
using IXInterface.CPComms;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    /// <summary>
    /// Trainer record, 62 bytes: type, condition id, mix-or-normal, 20 signed mix ratios, 20
    /// destination slots, 6 condition ids, master override, 16-bit active positions, wireless,
    /// bind type and the 64-bit wireless trainer GUID. Device ids are one mapped byte each.
    /// </summary>
    public class IX12_TRAINER : ICPStruct, ITrainer
    {
        private byte type;
        private DEVID conditionID;
        private byte mixOrNormal;
        private int[] mixRatio = new int[20];
        private uint[] destSlot = new uint[20];
        private DEVID[] conditionIDF = new DEVID[6];
        private byte masterOverride;
        private UInt16 activePositions;
        private byte wireless;
        private byte bindType;
        private UInt64 wltGUId;

        public int NumBytes() { return 62; }

        public ICPStruct Copy()
        {
            IX12_TRAINER c = new IX12_TRAINER();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            // Device ids are written as their DevIdMap number cast to byte, so only the low byte
            // of that number is kept.
            List<byte> o = new List<byte> { type, (byte)DevIdMap.DevId2Int(conditionID), mixOrNormal };
            for (int i = 0; i < 20; i++)
            {
                // Ratios go through sbyte so negatives survive: -5 is written as 0xFB and read
                // back as -5, while 200 wraps to -56.
                o.Add((byte)(sbyte)mixRatio[i]);
            }
            for (int i = 0; i < 20; i++)
            {
                o.Add((byte)destSlot[i]);
            }
            for (int i = 0; i < 6; i++)
            {
                o.Add((byte)DevIdMap.DevId2Int(conditionIDF[i]));
            }
            o.Add(masterOverride);
            // BitConverter uses the host byte order for the two multi-byte fields, and FromBytes
            // reads them back the same way.
            o.AddRange(BitConverter.GetBytes(activePositions));
            o.Add(wireless);
            o.Add(bindType);
            o.AddRange(BitConverter.GetBytes(wltGUId));
            return o.ToArray();
        }

        /// <summary>
        /// Needs 62 bytes from start; returns start + 62, so callers can chain records.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int o = start;
            type = bytes[o++];
            conditionID = DevIdMap.Int2DevId(bytes[o++]);
            mixOrNormal = bytes[o++];
            for (int i = 0; i < 20; i++)
            {
                mixRatio[i] = (sbyte)bytes[o++];
            }
            for (int i = 0; i < 20; i++)
            {
                destSlot[i] = bytes[o++];
            }
            for (int i = 0; i < 6; i++)
            {
                conditionIDF[i] = DevIdMap.Int2DevId(bytes[o++]);
            }
            masterOverride = bytes[o++];
            activePositions = BitConverter.ToUInt16(bytes, o);
            o += 2;
            wireless = bytes[o++];
            bindType = bytes[o++];
            wltGUId = BitConverter.ToUInt64(bytes, o);
            o += 8;
            return o;
        }

        public ITrainer Clone()
        {
            return (ITrainer)Copy();
        }

        public uint Type { get => type; set => type = (byte)value; }
        public DEVID ConditionId { get => conditionID; set => conditionID = value; }
        public uint MixOrNormal { get => mixOrNormal; set => mixOrNormal = (byte)value; }
        /// <summary>
        /// The array properties return the live arrays, so edits through them change the record.
        /// </summary>
        public int[] MixRatio { get => mixRatio; }
        public uint[] DestSlot { get => destSlot; }
        public DEVID[] ConditionIdF { get => conditionIDF; }
        public uint MasterOverride { get => masterOverride; set => masterOverride = (byte)value; }
        /// <summary>
        /// Only the low 16 bits are kept: setting 0x1FFFF stores 0xFFFF.
        /// </summary>
        public uint ActivePositions { get => activePositions; set => activePositions = (UInt16)value; }
        public uint Wireless { get => wireless; set => wireless = (byte)value; }
        public uint BindType { get => bindType; set => bindType = (byte)value; }
        public ulong WltGUId { get => wltGUId; set => wltGUId = value; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            // Each field passes its current value as the fallback to JUtils; array entries past a
            // field's length are ignored.
            Type = JUtils.GetUIntVal(obj["Type"], Type);
            ConditionId = JUtils.GetDevId(obj["ConditionId"], ConditionId);
            MixOrNormal = JUtils.GetUIntVal(obj["MixOrNormal"], MixOrNormal);
            JArray arr = (JArray)obj["MixRatio"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, mixRatio.Length); i++)
                    mixRatio[i] = JUtils.GetIntVal(arr[i], mixRatio[i]);
            }
            arr = (JArray)obj["DestSlot"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, destSlot.Length); i++)
                    destSlot[i] = JUtils.GetUIntVal(arr[i], destSlot[i]);
            }
            arr = (JArray)obj["ConditionIdF"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, conditionIDF.Length); i++)
                    conditionIDF[i] = JUtils.GetDevId(arr[i], conditionIDF[i]);
            }
            MasterOverride = JUtils.GetUIntVal(obj["MasterOverride"], MasterOverride);
            ActivePositions = JUtils.GetUIntVal(obj["ActivePositions"], ActivePositions);
            Wireless = JUtils.GetUIntVal(obj["Wireless"], Wireless);
            BindType = JUtils.GetUIntVal(obj["BindType"], BindType);
            WltGUId = JUtils.GetUInt64Val(obj["WltGUId"], WltGUId);
        }
    }
}
