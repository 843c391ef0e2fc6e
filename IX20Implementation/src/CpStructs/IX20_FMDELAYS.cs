/*
 * Holds the heli flight mode delays and converts them between a 32-byte block, the
 * IFlightModeDelays view and a JSON object. The five throttle delays come first, then the five
 * growth values, then the two OTF records, whose own FromBytes returns the offset for the next
 * read. Copy decodes this instance's bytes into a new object, so the copy has its own arrays and
 * OTF records.
 */
using IXInterface.CPComms;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Heli flight mode delays, 32 bytes: 5 throttle delays and 5 growth values as 16-bit
    /// numbers, then the two OTF records.
    /// </summary>
    public class IX20_FMDELAYS : ICPStruct, IFlightModeDelays
    {
        private uint[] thrDelay = new uint[5];
        private uint[] growth = new uint[5];
        private IX20_OTF otfThrDelay = new IX20_OTF();
        private IX20_OTF otfGrowth = new IX20_OTF();

        public int NumBytes()
        {
            return 32;
        }

        public ICPStruct Copy()
        {
            IX20_FMDELAYS rval = new IX20_FMDELAYS();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            for (int i = 0; i < 5; i++)
            {
                // Only the low 16 bits are written, so a delay of 65536 goes out, and copies back,
                // as 0.
                ret.AddRange(BitConverter.GetBytes((ushort)thrDelay[i]));
            }
            for (int i = 0; i < 5; i++)
            {
                ret.AddRange(BitConverter.GetBytes((ushort)growth[i]));
            }
            ret.AddRange(otfThrDelay.ToBytes());
            ret.AddRange(otfGrowth.ToBytes());
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            for (int i = 0; i < 5; i++)
            {
                thrDelay[i] = BitConverter.ToUInt16(bytes, idx);
                idx += 2;
            }
            for (int i = 0; i < 5; i++)
            {
                growth[i] = BitConverter.ToUInt16(bytes, idx);
                idx += 2;
            }
            // The two arrays take 20 bytes, which leaves 12 of the 32 for the two OTF records.
            idx = otfThrDelay.FromBytes(bytes, idx);
            idx = otfGrowth.FromBytes(bytes, idx);
            return idx;
        }

        public IFlightModeDelays Clone()
        {
            return (IFlightModeDelays)Copy();
        }

        /// <summary>
        /// Both properties return the live internal arrays, each of length 5.
        /// </summary>
        public uint[] ThrDelay { get { return thrDelay; } }
        public uint[] Growth { get { return growth; } }
        /// <summary>
        /// Setting either OTF property to a type other than IX20_OTF throws InvalidCastException.
        /// </summary>
        public IOtf OtfThrDelayFuture { get { return otfThrDelay; } set { otfThrDelay = (IX20_OTF)value; } }
        public IOtf OtfGrowthFuture { get { return otfGrowth; } set { otfGrowth = (IX20_OTF)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            JArray vals = (JArray)obj["ThrDelay"];
            if (vals != null)
            {
                // No array value in this record is converted with convert4096; the flag only
                // reaches the two OTF records.
                for (int i = 0; i < Math.Min(vals.Count, thrDelay.Length); i++)
                {
                    thrDelay[i] = vals[i].GetUIntVal(thrDelay[i]);
                }
            }
            vals = (JArray)obj["Growth"];
            if (vals != null)
            {
                for (int i = 0; i < Math.Min(vals.Count, growth.Length); i++)
                {
                    growth[i] = vals[i].GetUIntVal(growth[i]);
                }
            }
            otfThrDelay.Deserialize(obj["OtfThrDelayFuture"], convert4096);
            otfGrowth.Deserialize(obj["OtfGrowthFuture"], convert4096);
        }
    }
}
