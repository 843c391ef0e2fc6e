/*
 * Packs a fixed sequence of sub-structures and two spare areas into one 1340-byte block, rebuilds
 * them from it, and fills the same sub-structures from a JSON token. ToBytes and FromBytes walk
 * the members in the same order, and each FromBytes returns the offset for the next one.
 * Reordering either list without the other misaligns every later field. The spare areas are
 * carried only by the byte form; Deserialize never touches them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IXInterface.CPComms;
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using Shared;
using IXInterface;
using IXInterface.Model;

namespace IX12Implementation.CpStructs
{
    public class IX12_ACRO : ICPStruct
    {
        public int NumBytes() { return 1340; }
        public IX12_FLAP_SYS FlapSys = new IX12_FLAP_SYS();
        public IX12_RAE_MIX RaeMix = new IX12_RAE_MIX();
        public IX12_DIFFERENTIAL RudderDiff = new IX12_DIFFERENTIAL(true);
        public IX12_PMIX AilRudMix = new IX12_PMIX();
        public IX12_PMIX EleFlpMix = new IX12_PMIX();
        public IX12_DIFFERENTIAL Differential = new IX12_DIFFERENTIAL(false);
        /// <summary>
        /// Exactly three entries, all created in the constructor. ToBytes and FromBytes address
        /// indices 0 to 2 directly, so the array must keep that length and have no null slots.
        /// </summary>
        public IX12_GYRO_ACRO[] Gyro = new IX12_GYRO_ACRO[3];
        public IX12_THR_PIT PitCurve = new IX12_THR_PIT();
        private ushort spare_16;        
        public IX12_MULT_ENGINE MultiEngine = new IX12_MULT_ENGINE();
        byte[] spare2 = new byte[192];

        public IX12_ACRO()
        {
            for (int loop = 0; loop < 3; loop++) Gyro[loop] = new IX12_GYRO_ACRO();
        }

        public ICPStruct Copy()
        {
            IX12_ACRO c = new IX12_ACRO();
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
            o.AddRange(Gyro[0].ToBytes());
            o.AddRange(Gyro[1].ToBytes());
            o.AddRange(Gyro[2].ToBytes());
            o.AddRange(PitCurve.ToBytes());
            o.AddRange(BitConverter.GetBytes(spare_16));
            o.AddRange(MultiEngine.ToBytes());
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
            o = Gyro[0].FromBytes(bytes, o);
            o = Gyro[1].FromBytes(bytes, o);
            o = Gyro[2].FromBytes(bytes, o);
            o = PitCurve.FromBytes(bytes, o);
            spare_16 = BitConverter.ToUInt16(bytes, o);
            o += 2;
            o = MultiEngine.FromBytes(bytes, o);
            // The 192 spare bytes are copied one by one into the existing array, so the buffer
            // must extend at least 192 bytes past the MultiEngine data.
            for (int loop = 0; loop < 192; loop++)

            {
                spare2[loop] = bytes[o];
                o++;
            }
            return o;

        }

        /// <summary>
        /// Each member receives its own child token, which is null when its key is missing.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096 = true)
        {
            if (obj == null) return;
            FlapSys.Deserialize(obj["FlapSys"], convert4096);
            RaeMix.Deserialize(obj["RaeMix"], convert4096);
            RudderDiff.Deserialize(obj["RudderDiff"], convert4096);
            AilRudMix.Deserialize(obj["AilRudMix"], convert4096);
            EleFlpMix.Deserialize(obj["EleFlpMix"], convert4096);
            Differential.Deserialize(obj["Differential"], convert4096);
            // The cast throws InvalidCastException if Gyro is present but is not a JSON array.
            // Only the first min(count, 3) entries are applied: a two-element array updates
            // Gyro[0] and Gyro[1] and leaves Gyro[2] as it was. Any extra entries are ignored.
            JArray gyros = (JArray)obj["Gyro"];
            if (gyros != null)
            {
                for (int loop = 0; loop < Math.Min(gyros.Count, Gyro.Length); loop++)
                    Gyro[loop].Deserialize(gyros[loop], convert4096);
            }
            PitCurve.Deserialize(obj["PitCurve"], convert4096);
            MultiEngine.Deserialize(obj["MultiEngine"], convert4096);
        }

    }
}
