/*
 * Holds five per-bank throttle delays, five growth values and spare bytes, and converts them
 * between a fixed 32-byte record, JSON and the object. ToBytes and FromBytes walk the same field
 * order, so Copy and Clone make a new instance by writing this one out and reading it back. The
 * two OTF objects are carried by neither the byte record nor JSON, so a copy starts with fresh
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using IXInterface.CPComms;
using IXInterface.Model;
using Newtonsoft.Json;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_FMDELAYS : ICPStruct, IFlightModeDelays
    {
        private uint[] thrDelay = new uint[5]; //NUM_CS_BANKS
        private byte spare1, spare2, spare3;
        private uint[] growth = new uint[5]; //NUM_CS_BANKS
        private uint spare32;

        private IX12_OTF otfIdThrDelay = new IX12_OTF();
        private IX12_OTF otfIdGrowth = new IX12_OTF();

        /// <summary>
        /// 32 = 5 one-byte delays + 3 spare bytes + 5 four-byte growth values + a four-byte spare;
        /// ToBytes and FromBytes must keep this layout in step.
        /// </summary>
        public int NumBytes()
        {
            return 32;
        }
        public ICPStruct Copy()
        {
            var ret = new IX12_FMDELAYS();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public byte[] ToBytes()
        {
            var ret = new List<byte>();
            for (var i = 0; i < 5; i++)
            {
                // Each delay goes out as a single byte: the cast keeps only the low 8 bits, so a
                // delay of 300 is written as 44. ToBytes needs ThrDelay and Growth to hold at
                // least 5 entries each.
                ret.Add((byte)thrDelay[i]);
            }
            ret.Add(spare1);
            ret.Add(spare2);
            ret.Add(spare3);
            for (var i = 0; i < 5; i++)
            {
                // Growth values and the trailing spare use BitConverter's platform byte order,
                // which the ToUInt32 reads in FromBytes rely on.
                ret.AddRange(BitConverter.GetBytes(growth[i]));
            }
            ret.AddRange(BitConverter.GetBytes(spare32));
            return ret.ToArray();
        }

        /// <summary>
        /// Reads the record from start and returns the offset just past it, start + 32; a buffer
        /// with fewer bytes left throws from the indexer or from BitConverter.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            var offset = start;
            for (var i = 0; i < 5; i++)
            {
                thrDelay[i] = bytes[offset];
                offset++;
            }
            spare1 = bytes[offset];
            offset++;
            spare2 = bytes[offset];
            offset++;
            spare3 = bytes[offset];
            offset++;
            for (var i = 0; i < 5; i++)
            {
                growth[i] = BitConverter.ToUInt32(bytes, offset);
                offset += 4;
            }
            spare32 = BitConverter.ToUInt32(bytes, offset);
            offset += 4;
            return offset;
        }

        public IFlightModeDelays Clone()
        {
            return Copy() as IFlightModeDelays;
        }

        public uint[] ThrDelay
        {
            get { return thrDelay; }
            set { thrDelay = value; }
        }


        public uint[] Growth
        {
            get { return growth; }
            set { growth = value; }

        }

        [JsonIgnore]
        public IOtf OtfThrDelayFuture
        {
            get { return otfIdThrDelay; }
            // The as cast stores null when given an IOtf that is not an IX12_OTF.
            set { otfIdThrDelay = value as IX12_OTF; }
        }

        [JsonIgnore]
        public IOtf OtfGrowthFuture
        {
            get { return otfIdGrowth; }
            set { otfIdGrowth = value as IX12_OTF; }
        }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            // Values are written into the existing arrays in place, and only the first min(JSON
            // count, 5) entries change: a 3-element array leaves entries 3 and 4 as they were, and
            // extra JSON elements are ignored. A token that is not an array fails the cast.
            JArray vals = (JArray)obj["ThrDelay"];
            if (vals != null)
            {
                var x = Math.Min(vals.Count, ThrDelay.Length);
                for (var i = 0; i < x; i++)
                {
                    ThrDelay[i] = vals[i].GetUIntVal(ThrDelay[i]);
                }
            }
            vals = (JArray)obj["Growth"];
            if (vals != null)
            {
                var x = Math.Min(vals.Count, Growth.Length);
                for (var i = 0; i < x; i++)
                {
                    Growth[i] = vals[i].GetUIntVal(Growth[i]);
                }
            }
        }
    }
}
