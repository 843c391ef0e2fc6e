/*
 * Packs the multirotor settings block into an 11191-byte image and fills it from JSON; the total
 * is the same as IX20_HELI's. The constructor must populate the Gyro and ChannelSet arrays first,
 * because ToBytes, FromBytes and Deserialize all call into every element. Records are written and
 * read in one fixed order, FromBytes chains the offsets, and the spare tail closes the image.
 */
using IXInterface.CPComms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Multirotor block, 11191 bytes: the records in the order IMultirotor declares them, with
    /// ten channel sets (one per flight mode), then a spare tail that fills the slot.
    /// </summary>
    public class IX20_MULTI : ICPStruct
    {
        public int NumBytes() { return 11191; }
        public IX20_FLAP_SYS FlapSys = new IX20_FLAP_SYS();
        public IX20_RAE_MIX RaeMix = new IX20_RAE_MIX();
        public IX20_DIFFERENTIAL RudderDiff = new IX20_DIFFERENTIAL();
        public IX20_PMIX AilRudMix = new IX20_PMIX();
        public IX20_PMIX EleFlpMix = new IX20_PMIX();
        public IX20_DIFFERENTIAL Differential = new IX20_DIFFERENTIAL();
        /// <summary>
        /// The constructor fills the three entries of this public array. Storing null in any slot
        /// makes ToBytes and FromBytes throw.
        /// </summary>
        public IX20_GYRO_ACRO[] Gyro = new IX20_GYRO_ACRO[3];
        public IX20_THR_PIT PitCurve = new IX20_THR_PIT();
        /// <summary>
        /// Ten channel sets of 41 bytes each take 410 of the 6495 record bytes (11191 minus the
        /// 4696 spare).
        /// </summary>
        public IX20_MULTICHAN[] ChannelSet = new IX20_MULTICHAN[10];
        /// <summary>
        /// Kept so unused bytes round-trip unchanged. Its length changes with any record size.
        /// </summary>
        private byte[] spare = new byte[4696];

        public IX20_MULTI()
        {
            for (int loop = 0; loop < Gyro.Length; loop++) Gyro[loop] = new IX20_GYRO_ACRO();
            for (int loop = 0; loop < ChannelSet.Length; loop++) ChannelSet[loop] = new IX20_MULTICHAN();
        }

        public ICPStruct Copy()
        {
            IX20_MULTI c = new IX20_MULTI();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();
            o.AddRange(FlapSys.ToBytes());
            o.AddRange(RaeMix.ToBytes());
            o.AddRange(RudderDiff.ToBytes());
            o.AddRange(AilRudMix.ToBytes());
            o.AddRange(EleFlpMix.ToBytes());
            o.AddRange(Differential.ToBytes());
            // Arrays are written in index order, so Gyro[0] comes before Gyro[2], and
            // ChannelSet[9] is the last record before the spare.
            foreach (var gyro in Gyro) o.AddRange(gyro.ToBytes());
            o.AddRange(PitCurve.ToBytes());
            foreach (var set in ChannelSet) o.AddRange(set.ToBytes());
            o.AddRange(spare);
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int o = start;
            o = FlapSys.FromBytes(bytes, o);
            o = RaeMix.FromBytes(bytes, o);
            o = RudderDiff.FromBytes(bytes, o);
            o = AilRudMix.FromBytes(bytes, o);
            o = EleFlpMix.FromBytes(bytes, o);
            o = Differential.FromBytes(bytes, o);
            foreach (var gyro in Gyro) o = gyro.FromBytes(bytes, o);
            o = PitCurve.FromBytes(bytes, o);
            foreach (var set in ChannelSet) o = set.FromBytes(bytes, o);
            // At least 4696 bytes must remain after the last channel set, or Array.Copy throws.
            // With matching record sizes the result is start + 11191.
            Array.Copy(bytes, o, spare, 0, spare.Length);
            return o + spare.Length;
        }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            FlapSys.Deserialize(obj["FlapSys"], convert4096);
            RaeMix.Deserialize(obj["RaeMix"], convert4096);
            RudderDiff.Deserialize(obj["RudderDiff"], convert4096);
            AilRudMix.Deserialize(obj["AilRudMix"], convert4096);
            EleFlpMix.Deserialize(obj["EleFlpMix"], convert4096);
            Differential.Deserialize(obj["Differential"], convert4096);
            // Gyro and ChannelSet are matched to JSON arrays by position. A shorter array updates
            // only its first entries, a longer one is cut to the field's length, and a non-array
            // value fails the cast.
            JArray arr = (JArray)obj["Gyro"];
            if (arr != null)
            {
                for (int loop = 0; loop < Math.Min(arr.Count, Gyro.Length); loop++)
                    Gyro[loop].Deserialize(arr[loop], convert4096);
            }
            PitCurve.Deserialize(obj["PitCurve"], convert4096);
            arr = (JArray)obj["ChannelSet"];
            if (arr != null)
            {
                for (int loop = 0; loop < Math.Min(arr.Count, ChannelSet.Length); loop++)
                    ChannelSet[loop].Deserialize(arr[loop], convert4096);
            }
        }
    }
}
