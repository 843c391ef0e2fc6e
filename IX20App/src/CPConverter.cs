/*
 * Converts a channel-processor byte image from the older IX12 format into IX20 bytes. The old
 * bytes are parsed and serialized, and the result is deserialized onto a copy of the IX20 default
 * template that matches the aircraft type. Sequencer trip points are then rescaled before the new
 * bytes are returned.
 */
using AirWare.UI;
using IX12Implementation;
using IX12Implementation.Model;
using IX20Implementation.Model;

namespace IX20App
{
    public class CpConverter
    {
        public static byte[] ConvertOldCPtoG3CP(byte[] oldCP)
        {
            var cp12 = new IX12ChanProc(null);
            cp12.FromBytes(oldCP);
            var xmlStr = cp12.Serialize();

            var cp20 = new IX20ChanProc(null);
            // Acro and any aircraft type not listed both use the acro template.
            switch (cp12.AircraftType)
            {
                case IXInterface.Constants.ModelType.Acro:
                default:
                    {
                        // Rebuilding from ToBytes gives cp20 state of its own rather than the
                        // Globals template object, and it needs the templates that the application
                        // loaded at startup.
                        cp20.FromBytes(Globals.DefaultAcro.ToBytes());
                        break;
                    }
                case IXInterface.Constants.ModelType.Heli:
                    {
                        cp20.FromBytes(Globals.DefaultHeli.ToBytes());
                        break;
                    }
                case IXInterface.Constants.ModelType.Sail:
                    {
                        cp20.FromBytes(Globals.DefaultSail.ToBytes());
                        break;
                    }
                case IXInterface.Constants.ModelType.Multi:
                    {
                        cp20.FromBytes(Globals.DefaultMulti.ToBytes());
                        break;
                    }
            }


            cp20.Deserialize(xmlStr, false);
            ModelLib.GenericModel.ModelUtils.PatchCpCache(cp20, "IX12", -1);

            //Sequencers need to be scaled
            for (uint i = 0; i < 2; i++)
            {
                // Only sequencers 0 and 1 are converted, and a null sequencer is skipped; each
                // trip point is cast to short, rescaled with ServoRangeMap.To4096 and stored back
                // with SetSequencer.
                var sequencer = cp20.GetSequencer(i);
                if(sequencer != null)
                {
                    sequencer.TripLow = IXInterface.ServoRangeMap.To4096((short)sequencer.TripLow);
                    sequencer.TripHigh = IXInterface.ServoRangeMap.To4096((short)sequencer.TripHigh);
                    cp20.SetSequencer(sequencer, i);
                }
                
            }


            return cp20.ToBytes();
        }

    }
}
