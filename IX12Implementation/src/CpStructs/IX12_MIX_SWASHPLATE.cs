using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Shared;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace IX12Implementation.CpStructs
{
    public class IX12_MIX_SWASHPLATE : ICPStruct, IMixSwashPlate
    {
        private string mixName = string.Empty;

        private Int16 rateHighAilEle;
        private Int16 rateLowAilEle;
        private Int16 rateHighEleAil;
        private Int16 rateLowEleAil;
        private UInt16 activePositions;
        private DEVID conditionID;
        private byte spare;
        private IX12_OTF otfIdHighAilEle = new IX12_OTF();
        private IX12_OTF otfIdLowAilEle = new IX12_OTF();
        private IX12_OTF otfIdHighEleAil = new IX12_OTF();
        private IX12_OTF otfIdLowEleAil = new IX12_OTF();

        #region ICPStruct implements

        /// <summary>
        /// Sum of the serialized layout: four 2-byte rates (8), 2-byte active positions (10),
        /// condition byte and spare byte (12), then a 16-byte name, giving 28; this must match
        /// ToBytes and FromBytes.
        /// </summary>
        public int NumBytes()
        {
            return 28;
        }

        /// <summary>
        /// The copy goes through a ToBytes/FromBytes round trip, so only serialized fields carry
        /// over; the four OTF fields in the copy are fresh default instances.
        /// </summary>
        public ICPStruct Copy()
        {
            IX12_MIX_SWASHPLATE ret = new IX12_MIX_SWASHPLATE();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        /// <summary>
        /// Layout is little-endian or big-endian as BitConverter follows the host; rates are held
        /// in memory in the 4096 scale and converted to the 2048 scale only on output.
        /// </summary>
        public byte[] ToBytes()
        {
            List<byte> p = new List<byte>();
            p.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(rateHighAilEle)));
            p.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(rateLowAilEle)));
            p.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(rateHighEleAil)));
            p.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(rateLowEleAil)));
            p.AddRange(BitConverter.GetBytes(activePositions));
            // The condition ID is written as a single byte, so any mapped value above 255 loses
            // its high bits.
            p.Add((byte)DevIdMap.DevId2Int(conditionID));
            p.Add(spare);
            // The name is padded or cut to exactly 16 bytes so the record stays 28 bytes long.
            p.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            return p.ToArray();
        }

        /// <summary>
        /// This reads the same 28-byte layout that ToBytes writes, converting each rate back to the
        /// 4096 scale. It returns the index just past the record, so for start 0 it returns 28.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int i = start;
            this.rateHighAilEle = IXInterface.ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i));
            i += 2;
            this.rateLowAilEle = IXInterface.ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i));
            i += 2;
            this.rateHighEleAil = IXInterface.ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i));
            i += 2;
            this.rateLowEleAil = IXInterface.ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i));
            i += 2;
            this.activePositions = BitConverter.ToUInt16(bytes, i); i += 2;
            conditionID = DevIdMap.Int2DevId(bytes[i]); i += 1;
            this.spare = bytes[i]; i += 1;
            // Each byte becomes one char directly, with no text encoding applied.
            var nameBytes = new char[16];
            for (int j = 0; j < 16; j++, i += 1)
            {
                nameBytes[j] = (char)bytes[i];
            }
            // Every zero char is dropped, not just trailing padding, so "AB\0C" would come back as
            // "ABC".
            this.mixName = new String(nameBytes.Where(c => (c != 0)).ToArray());
            return i;
        }

        public IMixSwashPlate Clone()
        {
            return (IMixSwashPlate)Copy();
        }

        #endregion

        #region IMixSwashPlate implements

        public int RateHighAilEle
        {
            get { return this.rateHighAilEle; }
            // The cast truncates without a range check, so under C#'s default unchecked arithmetic
            // 40000 becomes -25536.
            set { this.rateHighAilEle = (Int16)value; }
        }

        public int RateLowAilEle
        {
            get { return this.rateLowAilEle; }
            set { this.rateLowAilEle = (Int16)value; }
        }

        public int RateHighEleAil
        {
            get { return this.rateHighEleAil; }
            set { this.rateHighEleAil = (Int16)value; }
        }

        public int RateLowEleAil
        {
            get { return this.rateLowEleAil; }
            set { this.rateLowEleAil = (Int16)value; }
        }

        public UInt32 ActivePositions
        {
            get { return activePositions; }
            // Only the low 16 bits are kept, so 0x10001 is stored as 1.
            set { activePositions = (UInt16)value; }
        }

        public DEVID ConditionId
        {
            get { return this.conditionID; }
            set { this.conditionID = value; }
        }

        public string MixName
        {
            get { return this.mixName; }
            set { this.mixName = value; }
        }

        [JsonIgnore]
        public IOtf OtfHighAilEleFuture
        {
            get { return this.otfIdHighAilEle; }
            set { this.otfIdHighAilEle = (IX12_OTF)value; }
        }

        [JsonIgnore]
        public IOtf OtfLowAilEleFuture
        {
            get { return this.otfIdLowAilEle; }
            set { this.otfIdLowAilEle = (IX12_OTF)value; }
        }

        [JsonIgnore]
        public IOtf OtfHighEleAilFuture
        {
            get { return this.otfIdHighEleAil; }
            set { this.otfIdHighEleAil = (IX12_OTF)value; }
        }

        [JsonIgnore]
        public IOtf OtfLowEleAilFuture
        {
            get { return this.otfIdLowEleAil; }
            set { this.otfIdLowEleAil = (IX12_OTF)value; }
        }
        #endregion

        #region IConvert implements

        /// <summary>
        /// Keys that are missing keep the current values as defaults; the OTF properties are not
        /// read here.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            var val = JUtils.GetIntVal(obj["RateHighAilEle"], this.RateHighAilEle);
            // The 4096 conversion runs only when the key is present. This stops an existing
            // in-memory value, which is already in the 4096 scale, from being converted a second
            // time when it is used as the fallback.
            this.RateHighAilEle = convert4096 && obj["RateHighAilEle"] != null ? ServoRangeMap.To4096((Int16)val) : val;
            val = JUtils.GetIntVal(obj["RateLowAilEle"], this.RateLowAilEle);
            this.RateLowAilEle = convert4096 && obj["RateLowAilEle"] != null ? ServoRangeMap.To4096((Int16)val) : val;
            val = JUtils.GetIntVal(obj["RateHighEleAil"], this.RateHighEleAil);
            this.RateHighEleAil = convert4096 && obj["RateHighEleAil"] != null ? ServoRangeMap.To4096((Int16)val) : val;
            val = JUtils.GetIntVal(obj["RateLowEleAil"], this.RateLowEleAil);
            this.RateLowEleAil = convert4096 && obj["RateLowEleAil"] != null ? ServoRangeMap.To4096((Int16)val) : val;
            this.ActivePositions = JUtils.GetUIntVal(obj["ActivePositions"], this.ActivePositions);
            this.ConditionId = JUtils.GetDevId(obj["ConditionId"], this.ConditionId);
            this.MixName = JUtils.GetString(obj["MixName"], this.MixName);
        }
        #endregion
    }
}
