/*
 * Packs the heli settings block into one fixed-length byte image and back, and fills it from JSON.
 * ToBytes and FromBytes walk the eight records in the same fixed order, and each FromBytes returns
 * the offset where the next record begins. The spare tail closes the image so the total stays at
 * 11191 bytes. Copy round-trips through that image, so the copy shares no record objects with the
 * source.
 */
using IXInterface.CPComms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Heli block, 11191 bytes: the records in the order IHelicopter declares them, then a spare
    /// tail that fills the slot.
    /// </summary>
    public class IX20_HELI : ICPStruct
    {
        public int NumBytes() { return 11191; }
        public IX20_THR_PIT PitCurve = new IX20_THR_PIT();
        public IX20_THR_PIT TailCurve = new IX20_THR_PIT();
        public IX20_GOV_GYRO Gyro = new IX20_GOV_GYRO();
        public IX20_GOV_GYRO Governor = new IX20_GOV_GYRO();
        public IX20_MIX_CYCLIC Cyclic = new IX20_MIX_CYCLIC();
        public IX20_MIX_SWASHPLATE Swashmix = new IX20_MIX_SWASHPLATE();
        public IX20_SWASHPLATE Swashplate = new IX20_SWASHPLATE();
        public IX20_FMDELAYS FmDelays = new IX20_FMDELAYS();
        /// <summary>
        /// Kept so unused bytes round-trip unchanged. Its length changes with any record size.
        /// </summary>
        private byte[] spare = new byte[9183];

        public ICPStruct Copy()
        {
            IX20_HELI c = new IX20_HELI();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        /// <summary>
        /// The order of these appends is the byte layout and must match FromBytes step for step.
        /// The records sum to 2008 bytes (11191 minus the 9183 spare), and Cyclic gives 68 and
        /// Swashmix 52 of them.
        /// </summary>
        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();
            o.AddRange(PitCurve.ToBytes());
            o.AddRange(TailCurve.ToBytes());
            o.AddRange(Gyro.ToBytes());
            o.AddRange(Governor.ToBytes());
            o.AddRange(Cyclic.ToBytes());
            o.AddRange(Swashmix.ToBytes());
            o.AddRange(Swashplate.ToBytes());
            o.AddRange(FmDelays.ToBytes());
            o.AddRange(spare);
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int o = start;
            o = PitCurve.FromBytes(bytes, o);
            o = TailCurve.FromBytes(bytes, o);
            o = Gyro.FromBytes(bytes, o);
            o = Governor.FromBytes(bytes, o);
            o = Cyclic.FromBytes(bytes, o);
            o = Swashmix.FromBytes(bytes, o);
            o = Swashplate.FromBytes(bytes, o);
            o = FmDelays.FromBytes(bytes, o);
            // At least 9183 bytes must remain after the last record, or Array.Copy throws. With
            // matching record sizes the result is start + 11191.
            Array.Copy(bytes, o, spare, 0, spare.Length);
            return o + spare.Length;
        }

        /// <summary>
        /// A missing key yields null for that record; IX20_MIX_CYCLIC and IX20_MIX_SWASHPLATE
        /// return unchanged on null. The spare bytes have no JSON key, so they keep whatever the
        /// last FromBytes put there.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            PitCurve.Deserialize(obj["PitCurve"], convert4096);
            TailCurve.Deserialize(obj["TailCurve"], convert4096);
            Gyro.Deserialize(obj["Gyro"], convert4096);
            Governor.Deserialize(obj["Governor"], convert4096);
            Cyclic.Deserialize(obj["Cyclic"], convert4096);
            Swashmix.Deserialize(obj["Swashmix"], convert4096);
            Swashplate.Deserialize(obj["Swashplate"], convert4096);
            FmDelays.Deserialize(obj["FmDelays"], convert4096);
        }
    }
}
