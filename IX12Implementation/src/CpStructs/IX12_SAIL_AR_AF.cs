/*
 * Groups ten IX12SUB_SAIL_ARAF entries with a condition ID, a 16-byte name and a spare byte (10 ×
 * 14 + 1 + 16 + 1 = 158 bytes). It moves them between that byte form, copies and a JSON token. The
 * three OTF members and the ten augment entries are exposed through properties but are never
 * written by ToBytes, read by FromBytes or set by Deserialize. A Copy or Clone therefore gets
 * fresh default ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXInterface.CPComms;
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using Shared;
using IXInterface;
using IXInterface.Model;

namespace IX12Implementation.CpStructs
{
    public class IX12_SAIL_AR_AF : ICPStruct, ISailArAf
    {

        public int NumBytes() { return 158; }

        IX12SUB_SAIL_ARAF[] mix = new IX12SUB_SAIL_ARAF[10];
        private DEVID conditionID;
        private string mixName = string.Empty;
        private IX12_OTF otfIdLR = new IX12_OTF();
        private IX12_OTF otfIdLR1 = new IX12_OTF();
        private IX12_OTF otfIdLR2 = new IX12_OTF();
        IX12_AUGMENT[] augment = new IX12_AUGMENT[10];
        private byte spare_8;

        /// <summary>
        /// Fills both arrays so that no slot is null; ToBytes, FromBytes and Deserialize index mix
        /// without null checks.
        /// </summary>
        public IX12_SAIL_AR_AF()
        {
            for (int loop = 0; loop < 10; loop++)
            {
                mix[loop] = new IX12SUB_SAIL_ARAF();
                augment[loop] = new IX12_AUGMENT();
            }
        }

        public ICPStruct Copy()
        {
            IX12_SAIL_AR_AF c = new IX12_SAIL_AR_AF();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();
            for (int i = 0; i < 10; i++)
            {
                o.AddRange(mix[i].ToBytes());
            }
            o.Add((byte)DevIdMap.DevId2Int(conditionID));
            // Width 16 matches the 16 bytes FromBytes reads back for the name.
            o.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            o.Add(spare_8);
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int o = start;
            for (int loop = 0; loop < 10; loop++)
            {
                o = mix[loop].FromBytes(bytes, o);
            }
            conditionID = DevIdMap.Int2DevId(bytes[o]);
            o++;
            // Each byte becomes one char directly, with no text decoding. Every zero char is
            // removed, not just trailing ones: bytes 'A', 'B', 0, 'C' followed by zeros give
            // "ABC".
            char[] cstr = new char[16];
            for (int loop = 0; loop < 16; loop++)
            {
                cstr[loop] = (char)bytes[o];
                o++;
            }
            mixName = new string(cstr.Where(c => c != (char)0).ToArray());

            spare_8 = bytes[o];
            o++;
            return o;
        }

        public ISailArAf Clone()
        {
            return (ISailArAf)Copy();
        }

        /// <summary>
        /// The getter returns the internal array itself. The setter casts, so assigning an array
        /// whose runtime type is not IX12SUB_SAIL_ARAF[] throws InvalidCastException.
        /// </summary>
        public ISubSailArAf[] Mix
        {
            get
            {
                return mix;
            }
            set { mix = (IX12SUB_SAIL_ARAF[])value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public IAugment[] Augment
        {
            get { IAugment[] o = augment; return o; }
            set { augment = (IX12_AUGMENT[])value; }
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

        [Newtonsoft.Json.JsonIgnore]
        public IOtf OtfLR
        {
            get { return otfIdLR; }
            set { otfIdLR = (IX12_OTF)value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public IOtf OtfLR1
        {
            get { return otfIdLR1; }
            set { otfIdLR1 = (IX12_OTF)value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public IOtf OtfLR2
        {
            get { return otfIdLR2; }
            set { otfIdLR2 = (IX12_OTF)value; }
        }

        public void Deserialize(JToken obj, bool convert4096 = true)
        {
            if (obj == null) return;
            #region mix
            // The cast throws if Mix is present but is not an array. Only the first min(count, 10)
            // entries are applied, each with convert4096 passed down; the rest keep their values.
            JArray mixs = (JArray)obj["Mix"];
            if (mixs != null)
                for (int loop = 0; loop < Math.Min(mixs.Count, mix.Length); loop++)
                    mix[loop].Deserialize(mixs[loop], convert4096);
            #endregion
            ConditionId = JUtils.GetDevId(obj["ConditionId"], ConditionId);
            MixName = JUtils.GetString(obj["MixName"], MixName);
        }

    }
}
