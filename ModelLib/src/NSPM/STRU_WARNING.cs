/*
 * Holds warning settings for one aircraft type. Deserialize fills whichever of the Acro,
 * Sailplane, Helicopter or Multirotor keys it finds first, and Serialize returns {}.
 */
using Shared;
using Newtonsoft.Json.Linq;

namespace ModelLib.NSPM
{
    public class STRU_WARNING
    {


        STRU_ACROWARN Acro;

        STRU_SAILWARN Sailplane;

        STRU_HELIWARN Helicopter;

        STRU_MULTIWARN Multirotor;

        public string Serialize() { return "{}"; }

        public void Deserialize(JToken obj)
        {
            if (obj == null)
                return;

            // The keys are checked in a fixed order and the method returns after the first match.
            // If the JSON has both Acro and Helicopter, only Acro is read and the other three
            // fields stay as they were, which is null on a new instance.
            if ((JObject)obj["Acro"] != null)
            {
                Acro = new STRU_ACROWARN();
                Acro.Deserialize(obj["Acro"]);
                return;
            }
            if ((JObject)obj["Sailplane"] != null)
            {
                Sailplane = new STRU_SAILWARN();
                Sailplane.Deserialize(obj["Sailplane"]);
                return;
            }
            if ((JObject)obj["Helicopter"] != null)
            {
                Helicopter = new STRU_HELIWARN();
                Helicopter.Deserialize(obj["Helicopter"]);
                return;
            }
            if ((JObject)obj["Multirotor"] != null)
            {
                Multirotor = new STRU_MULTIWARN();
                Multirotor.Deserialize(obj["Multirotor"]);
                return;
            }
        }
    }
}
