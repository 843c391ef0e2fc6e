/*
 * Packs a tweaker's source, active flag and control mask into a 4-byte image, reads it back, and
 * fills the same fields from JSON. Copy and Clone duplicate through that image, so the byte
 * layouts in ToBytes and FromBytes must stay in step.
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
    /// Tweaker record: source id (one mapped byte), active flag (one byte) and a 16-bit control
    /// mask, 4 bytes in all.
    /// </summary>
    public class IX12_TWEAKER : ICPStruct, ITweaker
    {
        private DEVID sourceID;
        private byte active;
        private UInt16 controlMask;

        public int NumBytes() { return 4; }

        public ICPStruct Copy()
        {
            IX12_TWEAKER c = new IX12_TWEAKER();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            // The source id goes through DevIdMap as an int and is cut to one byte. The mask
            // follows in BitConverter's host byte order, e.g. 0x0102 gives 02 01 on a
            // little-endian host.
            List<byte> o = new List<byte> { (byte)DevIdMap.DevId2Int(sourceID), active };
            o.AddRange(BitConverter.GetBytes(controlMask));
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int o = start;
            sourceID = DevIdMap.Int2DevId(bytes[o++]);
            active = bytes[o++];
            controlMask = BitConverter.ToUInt16(bytes, o);
            // Step past the two mask bytes so the returned offset is start + 4.
            o += 2;
            return o;
        }

        public ITweaker Clone()
        {
            return (ITweaker)Copy();
        }

        public DEVID SourceId { get => sourceID; set => sourceID = value; }
        public uint Active { get => active; set => active = (byte)value; }
        /// <summary>
        /// Keeps the low 16 bits, e.g. 0x12345 stores 0x2345.
        /// </summary>
        public uint ControlMask { get => controlMask; set => controlMask = (UInt16)value; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            SourceId = JUtils.GetDevId(obj["SourceId"], SourceId);
            Active = JUtils.GetUIntVal(obj["Active"], Active);
            ControlMask = JUtils.GetUIntVal(obj["ControlMask"], ControlMask);
        }
    }
}
