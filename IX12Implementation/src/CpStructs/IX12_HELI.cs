/*
 * Lays out eight sub-structures and 840 spare bytes as one 1340-byte block, and fills the same
 * sub-structures from a JSON token by key. ToBytes and FromBytes share one member order, with each
 * FromBytes returning the offset for the next. The spare bytes survive only byte round trips;
 * Deserialize leaves them alone.
 */
using System.Collections.Generic;
using IXInterface.CPComms;
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using Shared;
using IXInterface;
using IXInterface.Model;

namespace IX12Implementation.CpStructs
{
    public class IX12_HELI : ICPStruct
    {
        public int NumBytes() { return 1340; }
        public IX12_THR_PIT PitCurve = new IX12_THR_PIT();
        public IX12_THR_PIT TailCurve = new IX12_THR_PIT();
        /// <summary>
        /// Gyro and Governor share the IX12_GOV_GYRO type, so only their position in the byte order
        /// tells the two blocks apart.
        /// </summary>
        public IX12_GOV_GYRO Gyro = new IX12_GOV_GYRO();
        public IX12_GOV_GYRO Governor = new IX12_GOV_GYRO();
        public IX12_MIX_CYCLIC Cyclic = new IX12_MIX_CYCLIC();
        public IX12_MIX_SWASHPLATE Swashmix = new IX12_MIX_SWASHPLATE();
        public IX12_SWASHPLATE Swashplate = new IX12_SWASHPLATE();
        public IX12_FMDELAYS FmDelays = new IX12_FMDELAYS();
        byte[] spare2 = new byte[840];


        public ICPStruct Copy()
        {
            IX12_HELI c = new IX12_HELI();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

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
            o.AddRange(spare2);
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
            // Copies the 840 trailing bytes into the existing array. The buffer must reach at
            // least 840 bytes past the FmDelays data, or the indexer throws.
            for(int loop = 0; loop < 840; loop++)
            {
                spare2[loop] = bytes[o];
                o++;
            }
            return o;
        }

        /// <summary>
        /// A missing key passes null to that member's Deserialize, and convert4096 is forwarded
        /// unchanged to every member.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096 = true)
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
