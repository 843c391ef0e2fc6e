/*
 * Packs and unpacks a center report as a fixed 6-byte record and fills it from JSON. Copy
 * round-trips through ToBytes and FromBytes, so the copy gets its own PosAction array.
 */
using System;
using System.Collections.Generic;
using IXInterface.CPComms;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    /// <summary>
    /// Center report of one analog input: alarm, action and position alert, then one action byte
    /// for each of the three positions, 6 bytes in all.
    /// </summary>
    public class IX12_CENTER_REPORT : ICPStruct, ICenterReport
    {
        private byte alarm;
        private byte action;
        private byte posAlert;
        /// <summary>
        /// Held as uint for the interface but stored as one byte each: ToBytes keeps only the low
        /// byte, so 300 is written as 44.
        /// </summary>
        private uint[] posAction = new uint[3];

        public int NumBytes() { return 6; }

        public ICPStruct Copy()
        {
            IX12_CENTER_REPORT c = new IX12_CENTER_REPORT();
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

        /// <summary>
        /// Needs 6 bytes from start; returns the offset just past the record, so callers can chain
        /// records.
        /// </summary>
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

        /// <summary>
        /// The setters keep only the low byte: setting 256 stores 0.
        /// </summary>
        public UInt32 Alarm { get => alarm; set => alarm = (byte)value; }
        public UInt32 Action { get => action; set => action = (byte)value; }
        public UInt32 PosAlert { get => posAlert; set => posAlert = (byte)value; }
        /// <summary>
        /// Returns the live array, so writes through it change this record.
        /// </summary>
        public UInt32[] PosAction { get => posAction; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            Alarm = JUtils.GetUIntVal(obj["Alarm"], Alarm);
            Action = JUtils.GetUIntVal(obj["Action"], Action);
            PosAlert = JUtils.GetUIntVal(obj["PosAlert"], PosAlert);
            // Each read passes the current value as its fallback. A PosAction array longer than
            // three has its extra entries ignored, and a shorter one updates only its first
            // entries.
            JArray arr = (JArray)obj["PosAction"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, posAction.Length); i++)
                    posAction[i] = JUtils.GetUIntVal(arr[i], posAction[i]);
            }
        }
    }
}
