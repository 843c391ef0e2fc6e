/*
 * Adds a Helicopter block and 256 spare 32-bit words after the shared channel-processing layout.
 * ToBytes and FromBytes handle them in matching order, base first. Deserialize runs the base
 * settings and then reads the "Helicopter" key.
 */
using IXInterface.CPComms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    public class IX20_CHANPROC_HELI : IX20_CHANPROC
    {
        private const int _modelGrowthSize = 256;

        /// <summary>
        /// Overriding keeps the copy a helicopter instance. Otherwise only the base bytes would be
        /// parsed and the Helicopter block lost.
        /// </summary>
        public override ICPStruct Copy()
        {
            IX20_CHANPROC_HELI chanProc = new IX20_CHANPROC_HELI();
            chanProc.FromBytes(this.ToBytes(), 0);
            return chanProc;
        }

        public override byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(base.ToBytes());

            bytes.AddRange(this.Helicopter.ToBytes());
            
            for (int i = 0; i < _modelGrowthSize; i++)
            {
                bytes.AddRange(BitConverter.GetBytes(this.spare[i]));
            }

            return bytes.ToArray();
        }

        public override int FromBytes(byte[] bytes, int start)
        {
            int offset = start;

            offset = base.FromBytes(bytes, offset);

            // Helicopter begins at the offset returned by the base, so its position depends on the
            // whole base layout.
            offset = this.Helicopter.FromBytes(bytes, offset);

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

            Helicopter.Deserialize(obj["Helicopter"], convert4096);
        }

        public IX20_HELI Helicopter = new IX20_HELI();

        /// <summary>
        /// Spare words exist only in the byte image and are never filled from JSON.
        /// </summary>
        private uint[] spare = new uint[_modelGrowthSize];
    }
}
