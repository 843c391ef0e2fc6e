/*
 * Packs a condition device id, a spare byte and ten 16-bit rates into a fixed 22-byte block and
 * reads them back, optionally rescaling each rate through ServoRangeMap in both directions. Copy
 * and Clone rebuild an instance by round-tripping through ToBytes and FromBytes, so only the
 * byte-backed fields carry over and the OTF and augment members start fresh in the copy.
 * Deserialize fills the id and the rates from a JSON token.
 */
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_DIFFERENTIAL : ICPStruct, IDifferential
    {
        private DEVID conditionID;
        private byte spare1;
        private int[] rate = new int[10];
        private IX12_OTF otfId = new IX12_OTF();
        private IX12_AUGMENT[] augment = new IX12_AUGMENT[10];

		public bool Convert4096 { get; set; } = true;

		/// <summary>
		/// The flag decides whether ToBytes and FromBytes rescale rates; Copy passes it on so the
		/// copy decodes the bytes the same way they were encoded.
		/// </summary>
		public IX12_DIFFERENTIAL(bool convert4096)
		{
			Convert4096 = convert4096;
			for (int x = 0; x < 10; x++)
				augment[x] = new IX12_AUGMENT();
		}

        //22
        public int NumBytes()
        {
            return 22;
        }

        public ICPStruct Copy()
        {
            var newObj = new IX12_DIFFERENTIAL(Convert4096);
            newObj.FromBytes(ToBytes(), 0);
            return newObj;
        }

        public byte[] ToBytes()
        {
            List<byte> block = new List<byte>();
            byte[] arr = null;

            block.Add((byte)DevIdMap.DevId2Int(conditionID));
            block.Add(spare1);

            for (int i = 0; i < 10; i++)
            {
				// With conversion on, each rate goes through To2048 before being written; with it
				// off the int is cast to Int16, so only its low 16 bits are kept.
				int val = Convert4096 ? ServoRangeMap.To2048((short)rate[i]) : rate[i];
                block.AddRange(BitConverter.GetBytes((Int16)val));
            }

            arr = block.ToArray();
            return arr;
        }

        /// <summary>
        /// Returns the offset just past the 22 bytes read, e.g. start 10 gives 32, so a caller can
        /// read the next struct from there.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int s = start;
            conditionID = DevIdMap.Int2DevId(bytes[s++]);
            spare1 = bytes[s++];

            for (int i = 0; i < 10; i++) {
                var val = BitConverter.ToInt16(bytes, s);
                rate[i] = Convert4096 ? ServoRangeMap.To4096(val) : val;
                s += 2;
            }

            return s;
        }

        public IDifferential Clone()
        {
            return Copy() as IDifferential;
        }

        public DEVID ConditionId { get => conditionID; set => conditionID = value; }
        [JsonIgnoreAttribute]
		public IOtf Otf { get => otfId; set => otfId = value as IX12_OTF; }

        /// <summary>
        /// ToBytes and FromBytes index ten entries, so an array set here needs at least ten.
        /// </summary>
        public int[] Rate { get => rate; set => rate = value; }
        [JsonIgnoreAttribute]
		public IAugment[] Augment { get => augment; set => augment = value as IX12_AUGMENT[]; }

        /// <summary>
        /// Uses the convert4096 argument, not the Convert4096 property.
        /// </summary>
        public new void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;

            ConditionId = JUtils.GetDevId(obj["ConditionId"], ConditionId);
            JArray arr = (JArray)obj["Rate"];
            if (arr != null)
            {
                // Only the first min(JSON count, 10) rates are replaced; extra JSON entries are
                // ignored and missing ones leave the later rates as they were.
                var count = Math.Min(arr.Count, Rate.Length);
                for (var i = 0; i < count; i++)
                {
                    var val = JUtils.GetIntVal(arr[i], Rate[i]);
                    Rate[i] = convert4096 ? ServoRangeMap.To4096((short)val) : val;
                }
            }
        }
    }
}
