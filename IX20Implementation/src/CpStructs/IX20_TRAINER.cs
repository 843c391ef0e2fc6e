/*
 * Converts a trainer record between 89 wire bytes, typed properties and JSON. The byte methods
 * share one fixed order, and the field widths add up to the size: 1 + 2 + 1 + 40 + 20 + 12 + 1 + 2
 * + 1 + 1 + 8 = 89. Copy and Clone run the byte round trip to get an independent instance,
 * including fresh arrays. Deserialize sets scalars through the narrowing setters and fills the
 * three arrays in place, ignoring convert4096.
 */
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
    /// Trainer record, 89 bytes: type, 16-bit condition id, mix-or-normal flag, 20 mix ratios as
    /// 16-bit numbers, 20 destination slots a byte each, 6 16-bit flight mode conditions, master
    /// override, 16-bit position mask, wireless flag, bind type and the 64-bit wireless trainer id.
    /// </summary>
    public class IX20_TRAINER : ICPStruct, ITrainer
    {
        private byte type;
        private DEVID conditionID;
        private byte mixOrNormal;
        /// <summary>
        /// Each ratio is 16 bits on the wire: ToBytes keeps the low 16 bits and FromBytes
        /// sign-extends.
        /// </summary>
        private int[] mixRatio = new int[20];
        /// <summary>
        /// Each slot is one byte on the wire, so a value above 255 keeps only its low 8 bits.
        /// </summary>
        private uint[] destSlot = new uint[20];
        private DEVID[] conditionIDF = new DEVID[6];
        private byte masterOverride;
        private ushort activePositions;
        private byte wireless;
        private byte bindType;
        private ulong wltGUId;

        public int NumBytes() { return 89; }

        public ICPStruct Copy()
        {
            IX20_TRAINER c = new IX20_TRAINER();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte> { type };
            o.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            o.Add(mixOrNormal);
            // Mix ratios fill offsets 4 to 43, two bytes each, so destination slot 0 sits at
            // offset 44 and slot 19 at offset 63.
            for (int i = 0; i < 20; i++)
            {
                o.AddRange(BitConverter.GetBytes((short)mixRatio[i]));
            }
            for (int i = 0; i < 20; i++)
            {
                o.Add((byte)destSlot[i]);
            }
            // Flight mode condition ids take offsets 64 to 75. The master override follows at 76
            // and the position mask at 77 and 78.
            for (int i = 0; i < 6; i++)
            {
                o.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionIDF[i])));
            }
            o.Add(masterOverride);
            o.AddRange(BitConverter.GetBytes(activePositions));
            o.Add(wireless);
            o.Add(bindType);
            // The 64-bit id closes the record at offsets 81 to 88, in the machine byte order that
            // BitConverter uses.
            o.AddRange(BitConverter.GetBytes(wltGUId));
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            // Here o is a read offset. It ends at start + 89, which is returned.
            int o = start;
            type = bytes[o++];
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, o)); o += 2;
            mixOrNormal = bytes[o++];
            for (int i = 0; i < 20; i++)
            {
                mixRatio[i] = BitConverter.ToInt16(bytes, o);
                o += 2;
            }
            for (int i = 0; i < 20; i++)
            {
                destSlot[i] = bytes[o++];
            }
            for (int i = 0; i < 6; i++)
            {
                conditionIDF[i] = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, o));
                o += 2;
            }
            masterOverride = bytes[o++];
            activePositions = BitConverter.ToUInt16(bytes, o); o += 2;
            wireless = bytes[o++];
            bindType = bytes[o++];
            wltGUId = BitConverter.ToUInt64(bytes, o); o += 8;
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
        /// The three arrays have no setters, so their lengths stay 20, 20 and 6, which the fixed
        /// loops in ToBytes and FromBytes depend on.
        /// </summary>
        public int[] MixRatio { get => mixRatio; }
        public uint[] DestSlot { get => destSlot; }
        public DEVID[] ConditionIdF { get => conditionIDF; }
        public uint MasterOverride { get => masterOverride; set => masterOverride = (byte)value; }
        public uint ActivePositions { get => activePositions; set => activePositions = (ushort)value; }
        public uint Wireless { get => wireless; set => wireless = (byte)value; }
        public uint BindType { get => bindType; set => bindType = (byte)value; }
        public ulong WltGUId { get => wltGUId; set => wltGUId = value; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            Type = obj["Type"].GetUIntVal(Type);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            MixOrNormal = obj["MixOrNormal"].GetUIntVal(MixOrNormal);
            JArray arr = (JArray)obj["MixRatio"];
            if (arr != null)
            {
                // A JSON array shorter than 20 updates only the leading ratios, and entries beyond
                // 20 are ignored. A missing key skips the loop, and a non-array value makes the
                // cast throw InvalidCastException.
                for (int i = 0; i < Math.Min(arr.Count, mixRatio.Length); i++)
                    mixRatio[i] = arr[i].GetIntVal(mixRatio[i]);
            }
            arr = (JArray)obj["DestSlot"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, destSlot.Length); i++)
                    destSlot[i] = arr[i].GetUIntVal(destSlot[i]);
            }
            arr = (JArray)obj["ConditionIdF"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, conditionIDF.Length); i++)
                    conditionIDF[i] = arr[i].GetDevId(conditionIDF[i]);
            }
            MasterOverride = obj["MasterOverride"].GetUIntVal(MasterOverride);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            Wireless = obj["Wireless"].GetUIntVal(Wireless);
            BindType = obj["BindType"].GetUIntVal(BindType);
            // The id is read as a full 64-bit value, with no narrowing in its setter.
            WltGUId = obj["WltGUId"].GetUInt64Val(WltGUId);
        }
    }
}
