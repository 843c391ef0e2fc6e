/*
 * Holds the three signed 16-bit positions of a three-position input and converts them between a
 * 6-byte image, properties and a JSON token. Copy round-trips through ToBytes and FromBytes, whose
 * field order must stay the same.
 */
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Three position input record, 6 bytes: Pos0, Pos1 and Pos2 as 16-bit numbers.
    /// </summary>
    public class IX20_INPUT_DATA : ICPStruct, IInputData
    {
        private short pos0;
        private short pos1;
        private short pos2;

        public int NumBytes()
        {
            return 6;
        }

        public ICPStruct Copy()
        {
            IX20_INPUT_DATA tmp = new IX20_INPUT_DATA();
            tmp.FromBytes(ToBytes(), 0);
            return tmp;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            ret.AddRange(BitConverter.GetBytes(pos0));
            ret.AddRange(BitConverter.GetBytes(pos1));
            ret.AddRange(BitConverter.GetBytes(pos2));
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int ii = start;
            pos0 = BitConverter.ToInt16(bytes, ii);
            ii += 2;
            pos1 = BitConverter.ToInt16(bytes, ii);
            ii += 2;
            pos2 = BitConverter.ToInt16(bytes, ii);
            ii += 2;
            // Returns start + 6, the offset of whatever follows; IX20_INPUT_TRIM reads on from it.
            return ii;
        }

        public IInputData Clone() { return (IInputData)Copy(); }

        /// <summary>
        /// Setters keep only the low 16 bits; e.g. 40000 reads back as -25536.
        /// </summary>
        public int Pos0 { get { return pos0; } set { pos0 = (short)value; } }
        public int Pos1 { get { return pos1; } set { pos1 = (short)value; } }
        public int Pos2 { get { return pos2; } set { pos2 = (short)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            // A null token or a missing key keeps the current value; the conversion to the 4096
            // range applies only to keys that are present.
            int val = obj["Pos0"].GetIntVal(Pos0);
            Pos0 = convert4096 && obj["Pos0"] != null ? ServoRangeMap.To4096((short)val) : val;
            val = obj["Pos1"].GetIntVal(Pos1);
            Pos1 = convert4096 && obj["Pos1"] != null ? ServoRangeMap.To4096((short)val) : val;
            val = obj["Pos2"].GetIntVal(Pos2);
            Pos2 = convert4096 && obj["Pos2"] != null ? ServoRangeMap.To4096((short)val) : val;
        }
    }
}
