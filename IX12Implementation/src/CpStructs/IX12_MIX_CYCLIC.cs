/*
 * Holds high and low rates for aileron, elevator and rudder, an active-positions value, a
 * condition device ID and a mix name, and converts them between a 32-byte record, JSON and the
 * object. Rates are kept in memory as ServoRangeMap.To4096 returns them and are passed through
 * To2048 on the way out, so the byte record holds To2048 of each property value rather than the
 * value itself. Copy round-trips through the bytes, and the six OTF objects, carried by neither
 * format, are fresh in the copy.
 */
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IX12Implementation.CpStructs
{
    public class IX12_MIX_CYCLIC : ICPStruct, IMixCyclic
    {
        private Int16 rateHighAilThr;
        private Int16 rateLowAilThr;
        private Int16 rateHighEleThr;
        private Int16 rateLowEleThr;
        private Int16 rateHighRudThr;
        private Int16 rateLowRudThr;
        private UInt16 activePositions;
        private DEVID conditionID;     // c.cond_id;
        private byte spare2;
        private string mixName = string.Empty; //MIX_NAME_SIZE

        private IX12_OTF otfIdHighAilThr = new IX12_OTF();
        private IX12_OTF otfIdLowAilThr = new IX12_OTF();
        private IX12_OTF otfIdHighEleThr = new IX12_OTF();
        private IX12_OTF otfIdLowEleThr = new IX12_OTF();
        private IX12_OTF otfIdHighRudThr = new IX12_OTF();
        private IX12_OTF otfIdLowRudThr = new IX12_OTF();

        /// <summary>
        /// 32 = six 2-byte rates, a 2-byte active-positions value, a condition byte, a spare byte
        /// and a 16-byte mix name.
        /// </summary>
        public int NumBytes()
        {
            return 32;
        }
        public ICPStruct Copy()
        {
            var ret = new IX12_MIX_CYCLIC();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public byte[] ToBytes()
        {
            var ret = new List<byte>();
            // Copy gives To4096(To2048(x)) for each rate, so a copied rate equals the original
            // only where that pair of mappings round-trips.
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(rateHighAilThr)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(rateLowAilThr)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(rateHighEleThr)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(rateLowEleThr)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(rateHighRudThr)));
            ret.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(rateLowRudThr)));
            ret.AddRange(BitConverter.GetBytes(activePositions));
            ret.Add((byte)DevIdMap.DevId2Int(conditionID));
            ret.Add(spare2);
            ret.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            return ret.ToArray();
        }

        /// <summary>
        /// Returns start + 32; each stored rate is To4096 of the Int16 read, so the properties show
        /// the mapped value rather than the raw bytes.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            var offset = start;
            rateHighAilThr = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, offset));
            offset+=2;
            rateLowAilThr = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, offset));
            offset += 2;
            rateHighEleThr = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, offset));
            offset += 2;
            rateLowEleThr = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, offset));
            offset += 2;
            rateHighRudThr = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, offset));
            offset += 2;
            rateLowRudThr = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, offset));
            offset += 2;
            activePositions = BitConverter.ToUInt16(bytes, offset);
            offset += 2;
            conditionID = DevIdMap.Int2DevId(bytes[offset]);
            offset++;
            spare2 = bytes[offset];
            offset++;
            // The 16 name bytes become chars by code and every NUL is removed, so a name padded
            // with zeros reads back without the padding.
            var charArr = new char[16];
            for (var i = 0; i < 16; i++)
            {
                charArr[i] = (char)bytes[offset];
                offset++;
            }
            mixName = string.Concat(charArr.Where(c => c != '\0').ToArray());
            return offset;
        }

        public IMixCyclic Clone()
        {
            return Copy() as IMixCyclic;
        }

        /// <summary>
        /// The rate setters narrow to Int16, so an int outside -32768..32767 wraps; 33000 is stored
        /// as -32536.
        /// </summary>
        public int RateHighAilThr
        {
            get { return rateHighAilThr; }
            set { rateHighAilThr = (short)value; }
        }

        public int RateLowAilThr
        {
            get { return rateLowAilThr; }
            set { rateLowAilThr = (short)value; }
        }

        public int RateHighEleThr
        {
            get { return rateHighEleThr; }
            set { rateHighEleThr = (short)value; }
        }

        public int RateLowEleThr
        {
            get { return rateLowEleThr; }
            set { rateLowEleThr = (short)value; }
        }

        public int RateHighRudThr
        {
            get { return rateHighRudThr; }
            set { rateHighRudThr = (short)value; }
        }

        public int RateLowRudThr
        {
            get { return rateLowRudThr; }
            set { rateLowRudThr = (short)value; }
        }

        public uint ActivePositions
        {
            get { return activePositions; }
            set { activePositions = (ushort)value; }
        }

        public DEVID ConditionId
        {
            get { return conditionID; }
            set { conditionID = value; }
        }

        public string MixName
        {
            get { return mixName; }
            set { mixName = value; }
        }

        /// <summary>
        /// The OTF objects are kept out of JSON and the byte record; the as setter stores null for
        /// any IOtf that is not an IX12_OTF.
        /// </summary>
        [JsonIgnore]
        public IOtf OtfHighAilThrFuture
        {
            get { return otfIdHighAilThr; }
            set { otfIdHighAilThr = value as IX12_OTF; }
        }

        [JsonIgnore]
        public IOtf OtfLowAilThrFuture
        {
            get { return otfIdLowAilThr; }
            set { otfIdLowAilThr = value as IX12_OTF; }
        }

        [JsonIgnore]
        public IOtf OtfHighEleThrFuture
        {
            get { return otfIdHighEleThr; }
            set { otfIdHighEleThr = value as IX12_OTF; }
        }

        [JsonIgnore]
        public IOtf OtfLowEleThrFuture
        {
            get { return otfIdLowEleThr; }
            set { otfIdLowEleThr = value as IX12_OTF; }
        }

        [JsonIgnore]
        public IOtf OtfHighRudThrFuture
        {
            get { return otfIdHighRudThr; }
            set { otfIdHighRudThr = value as IX12_OTF; }
        }

        [JsonIgnore]
        public IOtf OtfLowRudThrFuture
        {
            get { return otfIdLowRudThr; }
            set { otfIdLowRudThr = value as IX12_OTF; }
        }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }

            // With convert4096 set, a rate present in JSON is narrowed to Int16 and passed through
            // To4096 before being stored; without the flag the JSON number is stored as given.
            var temp = obj["RateHighAilThr"].GetIntVal(RateHighAilThr);
            // The null check skips the conversion for a missing key, so whatever GetIntVal yields
            // from the current rate, which is already in memory form, is not mapped a second time.
            RateHighAilThr = convert4096 && obj["RateHighAilThr"] != null ? ServoRangeMap.To4096((Int16)temp) : temp;
            temp = obj["RateLowAilThr"].GetIntVal(RateLowAilThr);
            RateLowAilThr = convert4096 && obj["RateLowAilThr"] != null ? ServoRangeMap.To4096((Int16)temp) : temp;
            temp = obj["RateHighEleThr"].GetIntVal(RateHighEleThr);
            RateHighEleThr = convert4096 && obj["RateHighEleThr"] != null ? ServoRangeMap.To4096((Int16)temp) : temp;
            temp = obj["RateLowEleThr"].GetIntVal(RateLowEleThr);
            RateLowEleThr = convert4096 && obj["RateLowEleThr"] != null ? ServoRangeMap.To4096((Int16)temp) : temp;
            temp = obj["RateHighRudThr"].GetIntVal(RateHighRudThr);
            RateHighRudThr = convert4096 && obj["RateHighRudThr"] != null ? ServoRangeMap.To4096((Int16)temp) : temp;
            temp = obj["RateLowRudThr"].GetIntVal(RateLowRudThr);
            RateLowRudThr = convert4096 && obj["RateLowRudThr"] != null ? ServoRangeMap.To4096((Int16)temp) : temp;

            // ActivePositions is taken without mapping, and its setter keeps only the low 16 bits.
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            MixName = obj["MixName"].GetString(MixName);
        }
    }
}
