/*
 * Extends the shared channel-processing layout with an Acro block followed by 256 spare 32-bit
 * words. It writes them in ToBytes and reads them in FromBytes in the same order after the base
 * image. When reading JSON it applies the base settings first and then the "Acro" key.
 */
using IXInterface.CPComms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    public class IX20_CHANPROC_ACRO : IX20_CHANPROC
    {
        private const int _modelGrowthSize = 256;

        /// <summary>
        /// Overridden so the copy is built as this type. The base Copy would create a base instance
        /// and parse only the base portion.
        /// </summary>
        public override ICPStruct Copy()
        {
            IX20_CHANPROC_ACRO chanProc = new IX20_CHANPROC_ACRO();
            chanProc.FromBytes(this.ToBytes(), 0);
            return chanProc;
        }

        public override byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(base.ToBytes());

            bytes.AddRange(this.Acro.ToBytes());

            for (int i = 0; i < _modelGrowthSize; i++)
            {
                bytes.AddRange(BitConverter.GetBytes(this.spare[i]));
            }

            return bytes.ToArray();
        }

        public override int FromBytes(byte[] bytes, int start)
        {
            int offset = start;

            // The base returns the offset just past its own image, which is where Acro starts.
            offset = base.FromBytes(bytes, offset);


            offset = this.Acro.FromBytes(bytes, offset);

            for (int i = 0; i < _modelGrowthSize; i++)
            {
                this.spare[i] = BitConverter.ToUInt32(bytes, offset);
                offset += 4;
            }

            return offset;
        }

        public override void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }

            base.Deserialize(obj, convert4096);

            Acro.Deserialize(obj["Acro"], convert4096);
        }

        public IX20_ACRO Acro = new IX20_ACRO();

        /// <summary>
        /// These 1024 spare bytes are only carried through byte round trips. Deserialize does not
        /// touch them.
        /// </summary>
        private uint[] spare = new uint[_modelGrowthSize];
    }
}
