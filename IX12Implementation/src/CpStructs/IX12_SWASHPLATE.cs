/*
 * Holds aileron, elevator and pitch rates, an expo rate, two enable bytes and an elevator
 * compensation value, and converts them between a 12-byte record, JSON and the object. The rates
 * go into the bytes unchanged as Int16 values, with no servo-range mapping. Copy and Clone write
 * this instance out and read it back, while the five OTF objects travel with neither format and
 * start fresh in the copy.
 */
using IXInterface.CPComms;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;

namespace IX12Implementation.CpStructs
{
    public class IX12_SWASHPLATE : ICPStruct, ISwashPlate
    {
        private Int16 rateAileron;
        private Int16 rateElevator;
        private Int16 ratePitch;
        private Int16 rateExpo;
        private byte e_ringEnabled;
        private byte expoEnabled;
        private Int16 eleComp;
        private IX12_OTF otfIdAileron = new IX12_OTF();
        private IX12_OTF otfIdElevator = new IX12_OTF();
        private IX12_OTF otfIdPitch = new IX12_OTF();
        private IX12_OTF otfIdExpo = new IX12_OTF();
        private IX12_OTF otfIdEleComp = new IX12_OTF();

        /// <summary>
        /// 12 = four 2-byte rates, two 1-byte flags and the 2-byte elevator compensation, in the
        /// order ToBytes and FromBytes both follow.
        /// </summary>
        public int NumBytes()
        {
            return 12;
        }

        public ICPStruct Copy()
        {
            var ret = new IX12_SWASHPLATE();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public byte[] ToBytes()
        {
            var ret = new List<byte>();
            // Int16 values are written in BitConverter's platform byte order, which the ToInt16
            // reads in FromBytes rely on.
            ret.AddRange(BitConverter.GetBytes(rateAileron));
            ret.AddRange(BitConverter.GetBytes(rateElevator));
            ret.AddRange(BitConverter.GetBytes(ratePitch));
            ret.AddRange(BitConverter.GetBytes(rateExpo));
            ret.Add(e_ringEnabled);
            ret.Add(expoEnabled);
            ret.AddRange(BitConverter.GetBytes(eleComp));
            return ret.ToArray();
        }

        /// <summary>
        /// Returns start + 12; a buffer with fewer than 12 bytes left from start throws from the
        /// indexer or BitConverter.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            var offset = start;
            rateAileron = BitConverter.ToInt16(bytes, offset);
            offset += 2;
            rateElevator = BitConverter.ToInt16(bytes, offset);
            offset += 2;
            ratePitch = BitConverter.ToInt16(bytes, offset);
            offset += 2;
            rateExpo = BitConverter.ToInt16(bytes, offset);
            offset += 2;
            e_ringEnabled = bytes[offset];
            offset += 1;
            expoEnabled = bytes[offset];
            offset += 1;
            eleComp = BitConverter.ToInt16(bytes, offset);
            offset += 2;
            return offset;
        }

        public ISwashPlate Clone()
        {
            return Copy() as ISwashPlate;
        }

        /// <summary>
        /// The values are stored as Int16; a setter value outside -32768..32767 wraps, so 40000
        /// becomes -25536.
        /// </summary>
        public int RateAileron
        {
            get { return rateAileron; }
            set { rateAileron = (short)value; }
        }

        public int RateElevator
        {
            get { return rateElevator; }
            set { rateElevator = (short)value; }
        }

        public int RatePitch
        {
            get { return ratePitch; }
            set { ratePitch = (short)value; }
        }

        public int RateExpo
        {
            get { return rateExpo; }
            set { rateExpo = (short)value; }
        }

        /// <summary>
        /// The flag setters keep only the low byte, so 257 is stored as 1.
        /// </summary>
        public uint ERingEnabled
        {
            get { return e_ringEnabled; }
            set { e_ringEnabled = (byte)value; }
        }

        public uint ExpoEnabled
        {
            get { return expoEnabled; }
            set { expoEnabled = (byte)value; }
        }

        public int EleComp
        {
            get { return eleComp; }
            set { eleComp = (short)value; }
        }

        /// <summary>
        /// Each OTF object is excluded from JSON and bytes; the as setter stores null for any IOtf
        /// that is not an IX12_OTF.
        /// </summary>
        [JsonIgnore]
        public IOtf OtfAileronFuture
        {
            get { return otfIdAileron; }
            set { otfIdAileron = value as IX12_OTF; }
        }

        [JsonIgnore]
        public IOtf OtfElevatorFuture
        {
            get { return otfIdElevator; }
            set { otfIdElevator = value as IX12_OTF; }
        }

        [JsonIgnore]
        public IOtf OtfPitchFuture
        {
            get { return otfIdPitch; }
            set { otfIdPitch = value as IX12_OTF; }
        }

        [JsonIgnore]
        public IOtf OtfExpoFuture
        {
            get { return otfIdExpo; }
            set { otfIdExpo = value as IX12_OTF; }
        }

        [JsonIgnore]
        public IOtf OtfEleCompFuture
        {
            get { return otfIdEleComp; }
            set { otfIdEleComp = value as IX12_OTF; }
        }

        /// <summary>
        /// A null token leaves every field as it is; otherwise each property is read under its own
        /// JSON key, and the current value is handed to GetIntVal or GetUIntVal with it.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            RateAileron = obj["RateAileron"].GetIntVal(RateAileron);
            RateElevator = obj["RateElevator"].GetIntVal(RateElevator);
            RatePitch = obj["RatePitch"].GetIntVal(RatePitch);
            RateExpo = obj["RateExpo"].GetIntVal(RateExpo);
            ERingEnabled = obj["ERingEnabled"].GetUIntVal(ERingEnabled);
            ExpoEnabled = obj["ExpoEnabled"].GetUIntVal(ExpoEnabled);
            EleComp = obj["EleComp"].GetIntVal(EleComp);
        }
    }
}
