/*
 * Holds the helicopter swashplate settings with five nested OTF records and converts them between
 * the 42-byte block, JSON and a duplicate. The fixed fields come first and the OTF records follow
 * in array order, each written and read by its own ToBytes and FromBytes, so their sizes decide
 * where the block ends. The properties map the five array slots to named OTF entries, and
 * Deserialize reads the JSON keys in that same slot order.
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
    /// Heli swashplate record, 42 bytes: four 16-bit rates, the E-ring and expo flags a byte each,
    /// the 16-bit elevator compensation and the five OTF records.
    /// </summary>
    public class IX20_SWASHPLATE : ICPStruct, ISwashPlate
    {
        private short rateAileron;
        private short rateElevator;
        private short ratePitch;
        private short rateExpo;
        private byte e_ringEnabled;
        private byte expoEnabled;
        private short eleComp;
        /// <summary>
        /// Slot order is fixed: 0 aileron, 1 elevator, 2 pitch, 3 expo and 4 elevator compensation.
        /// The same order is used in the block and in JSON.
        /// </summary>
        private IX20_OTF[] otf = { new IX20_OTF(), new IX20_OTF(), new IX20_OTF(), new IX20_OTF(), new IX20_OTF() };

        public int NumBytes()
        {
            // The fixed fields take 12 bytes, leaving 30 of the 42 for the five OTF records.
            return 42;
        }

        public ICPStruct Copy()
        {
            IX20_SWASHPLATE rval = new IX20_SWASHPLATE();
            // FromBytes fills the new instance's own OTF objects, so the copy shares none with
            // this one.
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            ret.AddRange(BitConverter.GetBytes(rateAileron));
            ret.AddRange(BitConverter.GetBytes(rateElevator));
            ret.AddRange(BitConverter.GetBytes(ratePitch));
            ret.AddRange(BitConverter.GetBytes(rateExpo));
            ret.Add(e_ringEnabled);
            ret.Add(expoEnabled);
            ret.AddRange(BitConverter.GetBytes(eleComp));
            for (int i = 0; i < 5; i++)
            {
                ret.AddRange(otf[i].ToBytes());
            }
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            rateAileron = BitConverter.ToInt16(bytes, idx); idx += 2;
            rateElevator = BitConverter.ToInt16(bytes, idx); idx += 2;
            ratePitch = BitConverter.ToInt16(bytes, idx); idx += 2;
            rateExpo = BitConverter.ToInt16(bytes, idx); idx += 2;
            e_ringEnabled = bytes[idx++];
            expoEnabled = bytes[idx++];
            eleComp = BitConverter.ToInt16(bytes, idx); idx += 2;
            for (int i = 0; i < 5; i++)
            {
                // Each OTF reads from where the previous one ended and returns its own end, which
                // chains the five records together.
                idx = otf[i].FromBytes(bytes, idx);
            }
            return idx;
        }

        public ISwashPlate Clone()
        {
            return (ISwashPlate)Copy();
        }

        /// <summary>
        /// Rates and compensation keep 16 bits; the flag setters keep 8, so 256 becomes 0.
        /// </summary>
        public int RateAileron { get { return rateAileron; } set { rateAileron = (short)value; } }
        public int RateElevator { get { return rateElevator; } set { rateElevator = (short)value; } }
        public int RatePitch { get { return ratePitch; } set { ratePitch = (short)value; } }
        public int RateExpo { get { return rateExpo; } set { rateExpo = (short)value; } }
        public uint ERingEnabled { get { return e_ringEnabled; } set { e_ringEnabled = (byte)value; } }
        public uint ExpoEnabled { get { return expoEnabled; } set { expoEnabled = (byte)value; } }
        public int EleComp { get { return eleComp; } set { eleComp = (short)value; } }
        /// <summary>
        /// These setters replace the slot object and accept only an IX20_OTF; any other IOtf
        /// implementation throws InvalidCastException at the cast.
        /// </summary>
        public IOtf OtfAileronFuture { get { return otf[0]; } set { otf[0] = (IX20_OTF)value; } }
        public IOtf OtfElevatorFuture { get { return otf[1]; } set { otf[1] = (IX20_OTF)value; } }
        public IOtf OtfPitchFuture { get { return otf[2]; } set { otf[2] = (IX20_OTF)value; } }
        public IOtf OtfExpoFuture { get { return otf[3]; } set { otf[3] = (IX20_OTF)value; } }
        public IOtf OtfEleCompFuture { get { return otf[4]; } set { otf[4] = (IX20_OTF)value; } }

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
            // otfs[i] must name slot i, matching the properties above, or JSON values would land
            // in the wrong OTF.
            string[] otfs = { "OtfAileronFuture", "OtfElevatorFuture", "OtfPitchFuture", "OtfExpoFuture", "OtfEleCompFuture" };
            for (int i = 0; i < 5; i++)
            {
                otf[i].Deserialize(obj[otfs[i]], convert4096);
            }
        }
    }
}
