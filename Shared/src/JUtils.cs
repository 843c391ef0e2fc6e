/*
 * Extension methods that read a typed value from a Json.NET token and fall back to a
 * caller-supplied default instead of throwing. Each one returns the default for a null token, then
 * tries the explicit JToken cast and keeps the default if that cast throws. The enum readers read
 * an int first and accept it only when Enum.IsDefined finds a member with that value, so unknown
 * numbers also give the default.
 */
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using System;

namespace Shared
{
    public static class JUtils
    {
        public static bool GetBoolean(this JToken tok, bool defValue)
        {
            // A JObject indexer returns null for a missing key, so an absent optional property
            // ends here with defValue.
            if (tok == null) return defValue;
            bool val = defValue;
            // Casting an object or array token, or any other unsuitable kind, throws. The
            // exception is swallowed and val stays defValue.
            try { val = (bool)tok; }
            catch (Exception) { }
            return val;
        }

        public static uint GetUIntVal(this JToken tok, uint defValue)
        {
            if (tok == null) return defValue;
            uint val = defValue;
            // A number outside the uint range, such as -1, makes the cast throw, so defValue is
            // returned instead of a wrapped value.
            try { val = (uint)tok; }
            catch (Exception) { }
            return val;
        }

        /// <summary>
        /// Same pattern as GetUIntVal, for 64-bit unsigned values.
        /// </summary>
        public static ulong GetUInt64Val(this JToken tok, ulong defValue)
        {
            if (tok == null) return defValue;
            ulong val = defValue;
            try { val = (ulong)tok; }
            catch (Exception) { }
            return val;
        }

        /// <summary>
        /// A JSON null value is not accepted by the numeric casts. It throws and yields defValue,
        /// the same as a missing token.
        /// </summary>
        public static int GetIntVal(this JToken tok, int defValue)
        {
            if (tok == null) return defValue;
            int val = defValue;
            try { val = (int)tok; }
            catch (Exception) { }
            return val;
        }

        public static long GetLongVal(this JToken tok, long defValue)
        {
            if (tok == null) return defValue;
            long val = defValue;
            try { val = (long)tok; }
            catch (Exception) { }
            return val;
        }

        public static double GetDoubleVal(this JToken tok, double defValue)
        {
            if (tok == null) return defValue;
            double val = defValue;
            try { val = (Double)tok; }
            catch (Exception) { }
            return val;
        }

        /// <summary>
        /// Same null and exception handling as the numeric readers, plus a range check against the
        /// enum's members.
        /// </summary>
        public static ModelType GetModelType(this JToken tok, ModelType defValue)
        {
            if (tok == null) return defValue;
            ModelType val = defValue;
            try
            {
                // Casting an int straight to an enum accepts any number, so the raw value is read
                // first and checked below.
                int tmpVal = (int)tok;
                // Example: a token holding 99, when ModelType has no member valued 99, leaves val
                // at defValue.
                if (Enum.IsDefined(typeof(ModelType), tmpVal))
                {
                    val = (ModelType)tmpVal;
                }
            }
            catch (Exception) { }
            return val;
        }

        /// <summary>
        /// When the caller passes no default, this falls back to DEVID_A. It uses the same
        /// int-then-IsDefined check.
        /// </summary>
        public static DEVID GetDevId(this JToken tok, DEVID defValue = DEVID.DEVID_A)
        {
            if (tok == null) return defValue;
            DEVID val = defValue;
            try
            {
                int tmpVal = (int)tok;
                if (Enum.IsDefined(typeof(DEVID), tmpVal))
                {
                    val = (DEVID)tmpVal;
                }
            }
            catch (Exception) { }
            return val;
        }

        /// <summary>
        /// Falls back to ChannelA by default and uses the same int-then-IsDefined check.
        /// </summary>
        public static ChName GetChName(this JToken tok, ChName defValue = ChName.ChannelA)
        {
            if (tok == null) return defValue;
            ChName val = defValue;
            try
            {
                int tmpVal = (int)tok;
                if (Enum.IsDefined(typeof(ChName), tmpVal))
                {
                    val = (ChName)tmpVal;
                }
            }
            catch (Exception) { }
            return val;
        }

        /// <summary>
        /// Falls back to V_Battery by default and uses the same int-then-IsDefined check.
        /// </summary>
        public static VSourceId GetVSourceId(this JToken tok, VSourceId defValue = VSourceId.V_Battery)
        {
            if (tok == null) return defValue;
            VSourceId val = defValue;
            try
            {
                int tmpVal = (int)tok;
                if (Enum.IsDefined(typeof(VSourceId), tmpVal))
                {
                    val = (VSourceId)tmpVal;
                }
            }
            catch (Exception) { }
            return val;
        }

        /// <summary>
        /// Only a missing C# token is replaced up front. A JSON null value casts to null rather
        /// than defValue, a number token is turned into its text, and an object or array throws and
        /// gives defValue.
        /// </summary>
        public static string GetString(this JToken tok, string defValue)
        {
            if (tok == null) return defValue;
            string val = defValue;
            try { val = (string)tok; }
            catch (Exception) { }
            return val;
        }
    }
}
