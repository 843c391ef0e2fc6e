/*
 * Holds six signed servo values (three left, three right), a condition ID and a spare byte, and
 * converts them to and from a 14-byte packed form and a JSON token. The fields keep the scale that
 * ServoRangeMap.To4096 returns: ToBytes passes each through To2048 on the way out, and FromBytes
 * passes each through To4096 on the way in. Both methods must therefore keep the same field order.
 * Copy and Clone both rebuild through ToBytes and FromBytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IXInterface.CPComms;
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using Shared;
using IXInterface;
using IXInterface.Model;

namespace IX12Implementation.CpStructs
{
    public class IX12SUB_SAIL_ARAF : ICPStruct, ISubSailArAf
    {
        /// <summary>
        /// Six 2-byte values plus two single bytes: 6 × 2 + 1 + 1 = 14, matching what ToBytes
        /// writes and FromBytes consumes.
        /// </summary>
        public int NumBytes() { return 14; }

        /// <summary>
        /// The copy gets its values after one To2048 then To4096 round trip rather than by field
        /// assignment, and the spare byte is carried along.
        /// </summary>
        public ICPStruct Copy()
        {
            IX12SUB_SAIL_ARAF c = new IX12SUB_SAIL_ARAF();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(left)));
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(left1)));
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(left2)));
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(right)));
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(right1)));
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(right2)));
            // The cast keeps only the low 8 bits of DevId2Int's result.
            o.Add((byte)DevIdMap.DevId2Int(conditionID));
            o.Add(spare_8);
            return o.ToArray();
        }

        /// <summary>
        /// Returns the offset just past the 14 bytes it reads, so start 28 returns 42 and
        /// containers can chain calls. The buffer must hold at least start + 14 bytes; otherwise
        /// the read throws partway through, and earlier fields are already overwritten.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int o = start;
            left = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, o));
            o += 2;
            left1 = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, o));
            o += 2;
            left2 = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, o));
            o += 2;
            right = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, o));
            o += 2;
            right1 = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, o));
            o += 2;
            right2 = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, o));
            o += 2;
            conditionID = DevIdMap.Int2DevId(bytes[o]);
            o++;
            spare_8 = bytes[o];
            o++;
            return o;
        }

        private short left;
        /// <summary>
        /// Exposed as int but stored as short: in the default unchecked context the setter keeps
        /// only the low 16 bits, so 40000 becomes -25536. The same holds for the five properties
        /// below.
        /// </summary>
        public int Left
        { 
            get { return left; }
            set { left = (short)value; }
        }

        private short left1;
        public int Left1
        {
            get { return left1; }
            set { left1 = (short)value; }
        }

        private short left2;
        public int Left2
        {
            get { return left2; }
            set { left2 = (short)value; }
        }

        private short right;
        public int Right
        {
            get { return right; }
            set { right = (short)value; }
        }

        private short right1;
        public int Right1
        {
            get { return right1; }
            set { right1 = (short)value; }
        }

        private short right2;
        public int Right2
        {
            get { return right2; }
            set { right2 = (short)value; }
        }

        private DEVID conditionID;
        public DEVID ConditionId
        {
            get { return conditionID; }
            set { conditionID = value; }
        }

        /// <summary>
        /// Carried only by the byte form; Deserialize never sets it.
        /// </summary>
        private byte spare_8;
        /// <summary>
        /// With convert4096 set, JSON values are taken as 2048 scale and rescaled; otherwise they
        /// are stored as given. Each lookup passes the current value as its fallback, which is
        /// kept as it is when its key is missing.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096 = true)
        {
            if (obj == null) return;
            int val;
            val = JUtils.GetIntVal(obj["Left"], Left);
            // Whether to rescale is decided by the key's presence, not by val, so a fallback that
            // is already in 4096 scale is never rescaled twice. A JSON value outside the short
            // range wraps in the cast before To4096 sees it.
            Left = convert4096 && obj["Left"] != null ? ServoRangeMap.To4096((short)val) : val;
            val = JUtils.GetIntVal(obj["Left1"], Left1);
            Left1 = convert4096 && obj["Left1"] != null ? ServoRangeMap.To4096((short)val) : val;
            val = JUtils.GetIntVal(obj["Left2"], Left2);
            Left2 = convert4096 && obj["Left2"] != null ? ServoRangeMap.To4096((short)val) : val;
            val = JUtils.GetIntVal(obj["Right"], Right);
            Right = convert4096 && obj["Right"] != null ? ServoRangeMap.To4096((short)val) : val;
            val = JUtils.GetIntVal(obj["Right1"], Right1);
            Right1 = convert4096 && obj["Right1"] != null ? ServoRangeMap.To4096((short)val) : val;
            val = JUtils.GetIntVal(obj["Right2"], Right2);
            Right2 = convert4096 && obj["Right2"] != null ? ServoRangeMap.To4096((short)val) : val;
            // The condition ID is never rescaled, whatever convert4096 says.
            ConditionId = JUtils.GetDevId(obj["ConditionId"], ConditionId);
        }

        public ISubSailArAf Clone()
        {
            return (ISubSailArAf)Copy();
        }

    }
}
