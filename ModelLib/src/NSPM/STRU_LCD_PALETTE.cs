/*
 * Has no fields: Deserialize ignores its token and Serialize always returns {}.
 */
using Shared;
using Newtonsoft.Json.Linq;

namespace ModelLib.NSPM
{
    public class STRU_LCD_PALETTE
    {

        public string Serialize() { return "{}"; }

        public void Deserialize(JToken obj)
        {
        }
    }
}
