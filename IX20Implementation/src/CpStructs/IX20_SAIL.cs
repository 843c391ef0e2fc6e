/*
 * Groups the sailplane records into one block and moves that block to and from bytes and JSON.
 * ToBytes concatenates the records in a fixed order and then appends the spare bytes. FromBytes
 * reads the records back in the same order, each returning the offset where the next begins, and
 * then copies the spare tail. The records are public fields created with the block, so callers
 * reach and edit them directly. Deserialize hands each record its own JSON key and leaves the
 * spare bytes alone.
 */
using IXInterface.CPComms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Sailplane block, 11191 bytes: the records in the order ISailplane declares them, then a
    /// spare tail that fills the slot.
    /// </summary>
    public class IX20_SAIL : ICPStruct
    {
        /// <summary>
        /// A constant; it stays correct only while the records and the spare array together add up
        /// to it.
        /// </summary>
        public int NumBytes() { return 11191; }
        /// <summary>
        /// Public fields can be swapped for other instances, and the block then serializes whatever
        /// object each field holds at that moment.
        /// </summary>
        public IX20_FLAP_SYS FlapSys = new IX20_FLAP_SYS();
        public IX20_RAE_MIX RaeMix = new IX20_RAE_MIX();
        public IX20_DIFFERENTIAL RudderDiff = new IX20_DIFFERENTIAL();
        /// <summary>
        /// The crow mix reuses the programmable mix record type, and the flap-to-elevator mix
        /// reuses IX20_THR_PIT.
        /// </summary>
        public IX20_PMIX CrowMix = new IX20_PMIX();
        public IX20_THR_PIT FlpEleMix = new IX20_THR_PIT();
        public IX20_SAIL_EFMIX EleFlpMix = new IX20_SAIL_EFMIX();
        /// <summary>
        /// ArMix and AfMix share one type and therefore one layout; only their position in the
        /// block tells them apart.
        /// </summary>
        public IX20_SAIL_AR_AF ArMix = new IX20_SAIL_AR_AF();
        public IX20_SAIL_AR_AF AfMix = new IX20_SAIL_AR_AF();
        public IX20_DIFFERENTIAL AilDiff = new IX20_DIFFERENTIAL();
        public IX20_DIFFERENTIAL FlapDiff = new IX20_DIFFERENTIAL();
        public IX20_DIFFERENTIAL TipDiff = new IX20_DIFFERENTIAL();
        public IX20_SAIL_CAMBER_MIX CamberMix = new IX20_SAIL_CAMBER_MIX();
        public IX20_SAIL_CAMBER_MIX CamberPreset = new IX20_SAIL_CAMBER_MIX();
        /// <summary>
        /// Kept so unused bytes round-trip unchanged. Its length changes with any record size.
        /// </summary>
        private byte[] spare = new byte[6943];

        public ICPStruct Copy()
        {
            // Round-tripping through the bytes copies the spare tail as well as every record.
            IX20_SAIL c = new IX20_SAIL();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();
            // This order is the block layout, and FromBytes must read in the same order; inserting
            // or resizing a record moves every later one.
            o.AddRange(FlapSys.ToBytes());
            o.AddRange(RaeMix.ToBytes());
            o.AddRange(RudderDiff.ToBytes());
            o.AddRange(CrowMix.ToBytes());
            o.AddRange(FlpEleMix.ToBytes());
            o.AddRange(EleFlpMix.ToBytes());
            o.AddRange(ArMix.ToBytes());
            o.AddRange(AfMix.ToBytes());
            o.AddRange(AilDiff.ToBytes());
            o.AddRange(FlapDiff.ToBytes());
            o.AddRange(TipDiff.ToBytes());
            o.AddRange(CamberMix.ToBytes());
            o.AddRange(CamberPreset.ToBytes());
            o.AddRange(spare);
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int o = start;
            o = FlapSys.FromBytes(bytes, o);
            o = RaeMix.FromBytes(bytes, o);
            o = RudderDiff.FromBytes(bytes, o);
            o = CrowMix.FromBytes(bytes, o);
            o = FlpEleMix.FromBytes(bytes, o);
            o = EleFlpMix.FromBytes(bytes, o);
            o = ArMix.FromBytes(bytes, o);
            o = AfMix.FromBytes(bytes, o);
            o = AilDiff.FromBytes(bytes, o);
            o = FlapDiff.FromBytes(bytes, o);
            o = TipDiff.FromBytes(bytes, o);
            o = CamberMix.FromBytes(bytes, o);
            o = CamberPreset.FromBytes(bytes, o);
            // Copies exactly spare.Length bytes after the last record; a shorter buffer makes
            // Array.Copy throw ArgumentException rather than yield a partial tail.
            Array.Copy(bytes, o, spare, 0, spare.Length);
            return o + spare.Length;
        }

        /// <summary>
        /// Leaves spare untouched, so bytes read earlier through FromBytes survive a JSON update.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            FlapSys.Deserialize(obj["FlapSys"], convert4096);
            RaeMix.Deserialize(obj["RaeMix"], convert4096);
            RudderDiff.Deserialize(obj["RudderDiff"], convert4096);
            CrowMix.Deserialize(obj["CrowMix"], convert4096);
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
