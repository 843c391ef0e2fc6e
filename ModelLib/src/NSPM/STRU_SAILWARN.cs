/*
 * Holds one set of warning settings that has motorType where the acro and multirotor sets read
 * flapType. Each field is filled from the JSON key of the same name, and Serialize returns {}
 * without writing anything.
 */
using Shared;
using Newtonsoft.Json.Linq;

namespace ModelLib.NSPM
{
    public class STRU_SAILWARN
    {

        public byte Vibrate;
        public byte thrType;
        public short thrSetpoint;
        public ushort fmodeType;
        public byte gearType;
        public byte motorType;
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

            // Each getter receives the field's current value, and the result is cast to the
            // field's width. In an unchecked context a byte keeps the low eight bits, so 300
            // becomes 44.
            Vibrate = (byte)obj["Vibrate"].GetUIntVal(Vibrate);
            thrType = (byte)obj["thrType"].GetUIntVal(thrType);
            // The three setpoints are read signed and narrowed to short, so negative values keep
            // their sign.
            thrSetpoint = (short)obj["thrSetpoint"].GetIntVal(thrSetpoint);
            fmodeType = (ushort)obj["fmodeType"].GetUIntVal(fmodeType);
            gearType = (byte)obj["gearType"].GetUIntVal(gearType);
            motorType = (byte)obj["motorType"].GetUIntVal(motorType);
            chanAchan = (byte)obj["chanAchan"].GetUIntVal(chanAchan);
            chanAtype = (byte)obj["chanAtype"].GetUIntVal(chanAtype);
            chanBchan = (byte)obj["chanBchan"].GetUIntVal(chanBchan);
            chanBtype = (byte)obj["chanBtype"].GetUIntVal(chanBtype);
            chanAsetpoint = (short)obj["chanAsetpoint"].GetIntVal(chanAsetpoint);
            chanBsetpoint = (short)obj["chanBsetpoint"].GetIntVal(chanBsetpoint);
        }

    }
}
