/*
 * Holds four one-byte trim assignments and moves them between a 4-byte image and JSON. ToBytes and
 * FromBytes use the same throttle, aileron, elevator, rudder order. Copy and Clone go through that
 * byte image, so a field left out of it would be lost on copy.
 */
using System.Collections.Generic;
using IXInterface.CPComms;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    /// <summary>
    /// Trim assignment of the four primary axes, one byte each in the order throttle, aileron,
    /// elevator, rudder: 4 bytes.
    /// </summary>
    public class IX12_TRIMMAP : ICPStruct, ITrimMap
    {
        private byte thrTrim;
        private byte ailTrim;
        private byte eleTrim;
        private byte rudTrim;

        public int NumBytes() { return 4; }

        public ICPStruct Copy()
        {
            IX12_TRIMMAP c = new IX12_TRIMMAP();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        /// <summary>
        /// Byte order here must match FromBytes; e.g. trims 1, 2, 3, 4 give the array {1, 2, 3, 4}.
        /// </summary>
        public byte[] ToBytes()
        {
            return new List<byte> { thrTrim, ailTrim, eleTrim, rudTrim }.ToArray();
        }

        /// <summary>
        /// Needs four bytes from start and returns start + 4, which is the offset for the next
        /// record.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int o = start;
            thrTrim = bytes[o++];
            ailTrim = bytes[o++];
            eleTrim = bytes[o++];
            rudTrim = bytes[o++];
            return o;
        }

        public ITrimMap Clone()
        {
            return (ITrimMap)Copy();
        }

        /// <summary>
        /// The uint setters keep only the low byte, e.g. 260 stores 4.
        /// </summary>
        public uint ThrTrim { get => thrTrim; set => thrTrim = (byte)value; }
        public uint AilTrim { get => ailTrim; set => ailTrim = (byte)value; }
        public uint EleTrim { get => eleTrim; set => eleTrim = (byte)value; }
        public uint RudTrim { get => rudTrim; set => rudTrim = (byte)value; }

        /// <summary>
        /// Each key read passes the current value as its fallback.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            ThrTrim = JUtils.GetUIntVal(obj["ThrTrim"], ThrTrim);
            AilTrim = JUtils.GetUIntVal(obj["AilTrim"], AilTrim);
            EleTrim = JUtils.GetUIntVal(obj["EleTrim"], EleTrim);
            RudTrim = JUtils.GetUIntVal(obj["RudTrim"], RudTrim);
        }
    }
}
