/*
 * Holds one input reading: a raw ADCvalue and three positions, packed as four 16-bit values in an
 * 8-byte layout. Positions go through To2048 when written and To4096 when read, while ADCvalue
 * travels unchanged. ADCvalue is not exposed as a property and is not read from JSON, but Copy
 * carries it over.
 */
using System.Collections.Generic;
using IXInterface;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_INPUT_DATA : IXInterface.CPComms.ICPStruct, IXInterface.Model.IInputData {

        private short ADCvalue;
        private short pos0;
        private short pos1;
        private short pos2;
	
        public int NumBytes()
        {
            return 8;
        }

        public IXInterface.CPComms.ICPStruct Copy()
        {
            IX12_INPUT_DATA tmp = new IX12_INPUT_DATA();
            tmp.FromBytes(ToBytes(), 0);
            return tmp;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();

            ret.AddRange(System.BitConverter.GetBytes(ADCvalue));
            ret.AddRange(System.BitConverter.GetBytes(ServoRangeMap.To2048(pos0)));
            ret.AddRange(System.BitConverter.GetBytes(ServoRangeMap.To2048(pos1)));
            ret.AddRange(System.BitConverter.GetBytes(ServoRangeMap.To2048(pos2)));

            return ret.ToArray();
        }

        /// <summary>
        /// Returns start + 8 so the caller can continue from there. If fewer than 8 bytes follow
        /// start, BitConverter throws.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int ii = start;
            
            ADCvalue = System.BitConverter.ToInt16(bytes, ii);
            ii += 2;
            pos0 = ServoRangeMap.To4096(System.BitConverter.ToInt16(bytes, ii));
            ii += 2;
            pos1 = ServoRangeMap.To4096(System.BitConverter.ToInt16(bytes, ii));
            ii += 2;
            pos2 = ServoRangeMap.To4096(System.BitConverter.ToInt16(bytes, ii));
            ii += 2;

            return ii;
        }

        public IXInterface.Model.IInputData Clone() { return (IXInterface.Model.IInputData)Copy(); }

        public int Pos0 { get { return (int)pos0; } set { pos0 = (short)value; } }
        public int Pos1 { get { return (int)pos1; } set { pos1 = (short)value; } }
        public int Pos2 { get { return (int)pos2; } set { pos2 = (short)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            int val = obj["Pos0"].GetIntVal(Pos0);
            // The key check matters here. When Pos0 is missing, val is the current Pos0 fallback,
            // which is already on the To4096 side, so it is kept as it is rather than converted a
            // second time.
            Pos0 = convert4096 && obj["Pos0"] != null ? ServoRangeMap.To4096((short)val) : val;
            val = obj["Pos1"].GetIntVal(Pos1);
            Pos1 = convert4096 && obj["Pos1"] != null ? ServoRangeMap.To4096((short)val) : val;
            val = obj["Pos2"].GetIntVal(Pos2);
            Pos2 = convert4096 && obj["Pos2"] != null ? ServoRangeMap.To4096((short)val) : val;
        }
    }
}
