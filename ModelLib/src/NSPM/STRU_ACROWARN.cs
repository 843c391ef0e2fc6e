/*
 * Holds one set of warning settings and fills it from a JSON token, reading each field under a key
 * equal to its name. Serialize returns the fixed text {} and writes no field, so data only flows
 * in through Deserialize.
 */
using Shared;
using Newtonsoft.Json.Linq;

namespace ModelLib.NSPM
{
    public class STRU_ACROWARN
    {

        public byte Vibrate;
        public byte thrType;
        public short thrSetpoint;
        public ushort fmodeType;
        public byte gearType;
        public byte flapType;
        public byte chanAchan;
        public byte chanAtype;
        public byte chanBchan;
        public byte chanBtype;
        public short chanAsetpoint;
        public short chanBsetpoint;

        public string Serialize() { return "{}"; }

        public void Deserialize(JToken obj)
        {
            if (obj == null)
                return;

            // Each getter receives the field's current value. The result is cast down to the
            // field's width, so in the default unchecked context only the low bits survive: 300
            // read into a byte becomes 44.
            Vibrate = (byte)obj["Vibrate"].GetUIntVal(Vibrate);
            thrType = (byte)obj["thrType"].GetUIntVal(thrType);
            // Setpoints are read with the signed getter and narrowed to short, so negative values
            // keep their sign.
            thrSetpoint = (short)obj["thrSetpoint"].GetIntVal(thrSetpoint);
            fmodeType = (ushort)obj["fmodeType"].GetUIntVal(fmodeType);
            gearType = (byte)obj["gearType"].GetUIntVal(gearType);
            flapType = (byte)obj["flapType"].GetUIntVal(flapType);
            chanAchan = (byte)obj["chanAchan"].GetUIntVal(chanAchan);
            chanAtype = (byte)obj["chanAtype"].GetUIntVal(chanAtype);
            chanBchan = (byte)obj["chanBchan"].GetUIntVal(chanBchan);
            chanBtype = (byte)obj["chanBtype"].GetUIntVal(chanBtype);
            chanAsetpoint = (short)obj["chanAsetpoint"].GetIntVal(chanAsetpoint);
            chanBsetpoint = (short)obj["chanBsetpoint"].GetIntVal(chanBsetpoint);
        }

    }
}
