/*
 * Appends a Multirotor block and 256 spare 32-bit words to the base channel-processing image.
 * FromBytes reads them back in the same order after the base part and returns the final offset.
 * JSON reading applies the base keys before the "Multirotor" key.
 */
using IXInterface.CPComms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    public class IX20_CHANPROC_MULTI : IX20_CHANPROC
    {
        private const int _modelGrowthSize = 256;

        /// <summary>
        /// Overridden so the result is a multirotor instance that includes the Multirotor block and
        /// spare words. The base Copy would drop both.
        /// </summary>
        public override ICPStruct Copy()
        {
            IX20_CHANPROC_MULTI chanProc = new IX20_CHANPROC_MULTI();
            chanProc.FromBytes(this.ToBytes(), 0);
            return chanProc;
        }

        public override byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(base.ToBytes());

            bytes.AddRange(this.Multirotor.ToBytes());

            for (int i = 0; i < _modelGrowthSize; i++)
            {
                bytes.AddRange(BitConverter.GetBytes(this.spare[i]));
            }

            return bytes.ToArray();
        }

        public override int FromBytes(byte[] bytes, int start)
        {
            int offset = start;

            // The offset returned here marks where the Multirotor block begins.
            offset = base.FromBytes(bytes, offset);

            offset = this.Multirotor.FromBytes(bytes, offset);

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

            Multirotor.Deserialize(obj["Multirotor"], convert4096);
        }

        public IX20_MULTI Multirotor = new IX20_MULTI();

        /// <summary>
        /// 1024 bytes that are round-tripped through the byte image but never set by Deserialize.
        /// </summary>
        private uint[] spare = new uint[_modelGrowthSize];
    }
}
