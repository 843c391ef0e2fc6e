/*
 * Serializes twelve sub-structures plus two spare bytes as one 1340-byte block, in one order
 * shared by ToBytes and FromBytes, and fills the same members from a JSON token by key. CrowMix
 * sits outside all three paths: the byte form and Deserialize skip it, and Json.NET is told to
 * ignore it.
 */
using System.Collections.Generic;
using IXInterface.CPComms;
using IXInterface.Constants;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;
using IXInterface;
using IXInterface.Model;

namespace IX12Implementation.CpStructs
{
    public class IX12_SAIL : ICPStruct
    {
        public int NumBytes() { return 1340; }
        public IX12_FLAP_SYS FlapSys = new IX12_FLAP_SYS();
        public IX12_RAE_MIX RaeMix = new IX12_RAE_MIX();
        public IX12_DIFFERENTIAL RudderDiff = new IX12_DIFFERENTIAL(true);
        public IX12_THR_PIT FlpEleMix = new IX12_THR_PIT();
        public IX12_SAIL_EFMIX EleFlpMix = new IX12_SAIL_EFMIX();
        /// <summary>
        /// ArMix and AfMix share the 158-byte IX12_SAIL_AR_AF layout, so only their position
        /// distinguishes them in the block.
        /// </summary>
        public IX12_SAIL_AR_AF ArMix = new IX12_SAIL_AR_AF();
        public IX12_SAIL_AR_AF AfMix = new IX12_SAIL_AR_AF();
        public IX12_DIFFERENTIAL AilDiff = new IX12_DIFFERENTIAL(true);
        public IX12_DIFFERENTIAL FlapDiff = new IX12_DIFFERENTIAL(true);
        public IX12_DIFFERENTIAL TipDiff = new IX12_DIFFERENTIAL(true);
        public IX12_SAIL_CAMBER_MIX CamberMix = new IX12_SAIL_CAMBER_MIX();
        public IX12_SAIL_CAMBER_MIX CamberPreset = new IX12_SAIL_CAMBER_MIX();
        byte[] spare2 = new byte[2];

        #region not_saved_to_cp
        /// <summary>
        /// Because Copy rebuilds through bytes, a copy always starts with a new default CrowMix
        /// rather than this object's settings.
        /// </summary>
        [JsonIgnore]
        public IX12_PMIX CrowMix = new IX12_PMIX();

        #endregion


        public ICPStruct Copy()
        {
            IX12_SAIL c = new IX12_SAIL();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();

            o.AddRange(FlapSys.ToBytes());
            o.AddRange(RaeMix.ToBytes());
            o.AddRange(RudderDiff.ToBytes());
            o.AddRange(FlpEleMix.ToBytes());
            o.AddRange(EleFlpMix.ToBytes());
            o.AddRange(ArMix.ToBytes());
            o.AddRange(AfMix.ToBytes());
            o.AddRange(AilDiff.ToBytes());
            o.AddRange(FlapDiff.ToBytes());
            o.AddRange(TipDiff.ToBytes());
            o.AddRange(CamberMix.ToBytes());
            o.AddRange(CamberPreset.ToBytes());
            o.AddRange(spare2);
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int o = start;
            o = FlapSys.FromBytes(bytes, o);
            o = RaeMix.FromBytes(bytes, o);
            o = RudderDiff.FromBytes(bytes, o);
            o = FlpEleMix.FromBytes(bytes, o);
            o = EleFlpMix.FromBytes(bytes, o);
            o = ArMix.FromBytes(bytes, o);
            o = AfMix.FromBytes(bytes, o);
            o = AilDiff.FromBytes(bytes, o);
            o = FlapDiff.FromBytes(bytes, o);
            o = TipDiff.FromBytes(bytes, o);
            o = CamberMix.FromBytes(bytes, o);
            o = CamberPreset.FromBytes(bytes, o);
            // The two spare bytes are read individually, so the buffer must still hold them or the
            // indexer throws.
            spare2[0] = bytes[o];
            o++;
            spare2[1] = bytes[o];
            o++;
            return o;
        }

        /// <summary>
        /// A member whose key is missing gets a null token. CrowMix and the spare bytes are never
        /// read from JSON.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096 = true)
        {
            if (obj == null) return;
            FlapSys.Deserialize(obj["FlapSys"], convert4096);
            RaeMix.Deserialize(obj["RaeMix"], convert4096);
            RudderDiff.Deserialize(obj["RudderDiff"], convert4096);
            FlpEleMix.Deserialize(obj["FlpEleMix"], convert4096);
            EleFlpMix.Deserialize(obj["EleFlpMix"], convert4096);
            ArMix.Deserialize(obj["ArMix"], convert4096);
            AfMix.Deserialize(obj["AfMix"], convert4096);
            AilDiff.Deserialize(obj["AilDiff"], convert4096);
            FlapDiff.Deserialize(obj["FlapDiff"], convert4096);
            TipDiff.Deserialize(obj["TipDiff"], convert4096);
            CamberMix.Deserialize(obj["CamberMix"], convert4096);
            CamberPreset.Deserialize(obj["CamberPreset"], convert4096);
        }

    }
}
