/*
 * Serialises the multirotor block by concatenating its records' bytes in a fixed order, and reads
 * them back in the same order. Each FromBytes returns the offset where the next record starts.
 * ToBytes and FromBytes must list the records identically, since the offsets follow from the order
 * alone. Copy round-trips through bytes, which gives a deep copy. Deserialize updates the same
 * records from matching JSON keys.
 */
using System;
using System.Collections.Generic;
using IXInterface.CPComms;
using Newtonsoft.Json.Linq;

namespace IX12Implementation.CpStructs
{
    /// <summary>
    /// Multirotor block. The records it shares with the acro block sit at the same offsets, then
    /// five channel sets (one per flight mode, 24 bytes each) and a 214-byte spare tail fill the
    /// 1340-byte slot.
    /// </summary>
    public class IX12_MULTI : ICPStruct
    {
        public int NumBytes() { return 1340; }
        public IX12_FLAP_SYS FlapSys = new IX12_FLAP_SYS();
        public IX12_RAE_MIX RaeMix = new IX12_RAE_MIX();
        public IX12_DIFFERENTIAL RudderDiff = new IX12_DIFFERENTIAL(true);
        public IX12_PMIX AilRudMix = new IX12_PMIX();
        public IX12_PMIX EleFlpMix = new IX12_PMIX();
        public IX12_DIFFERENTIAL Differential = new IX12_DIFFERENTIAL(false);
        public IX12_GYRO_ACRO[] Gyro = new IX12_GYRO_ACRO[3];
        public IX12_THR_PIT PitCurve = new IX12_THR_PIT();
        public IX12_MULTICHAN[] ChannelSet = new IX12_MULTICHAN[IX12Target.SOLLAZA_TARGET_FMODES_MULTI_MAX];
        /// <summary>
        /// Kept as read, so a block that is read and written back keeps these bytes unchanged. With
        /// five 24-byte sets, the records before them total 1340 - 120 - 214 = 1006 bytes.
        /// </summary>
        byte[] spare2 = new byte[214];

        public IX12_MULTI()
        {
            // Every element is created here, because ToBytes and FromBytes call into each one.
            for (int loop = 0; loop < Gyro.Length; loop++) Gyro[loop] = new IX12_GYRO_ACRO();
            for (int loop = 0; loop < ChannelSet.Length; loop++) ChannelSet[loop] = new IX12_MULTICHAN();
        }

        public ICPStruct Copy()
        {
            IX12_MULTI c = new IX12_MULTI();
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
            foreach (var gyro in Gyro) o.AddRange(gyro.ToBytes());
            o.AddRange(PitCurve.ToBytes());
            foreach (var set in ChannelSet) o.AddRange(set.ToBytes());
            o.AddRange(spare2);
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
            // Needs all 214 spare bytes present in the buffer after the records, or Array.Copy
            // throws.
            Array.Copy(bytes, o, spare2, 0, spare2.Length);
            // When every record consumes its own size, this returns start + 1340.
            return o + spare2.Length;
        }

        public void Deserialize(JToken obj, bool convert4096 = true)
        {
            if (obj == null) return;
            FlapSys.Deserialize(obj["FlapSys"], convert4096);
            RaeMix.Deserialize(obj["RaeMix"], convert4096);
            RudderDiff.Deserialize(obj["RudderDiff"], convert4096);
            AilRudMix.Deserialize(obj["AilRudMix"], convert4096);
            EleFlpMix.Deserialize(obj["EleFlpMix"], convert4096);
            Differential.Deserialize(obj["Differential"], convert4096);
            // JSON carries no spare bytes, so spare2 is left as it was; Gyro or ChannelSet entries
            // beyond the array lengths are ignored.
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
