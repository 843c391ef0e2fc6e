/*
 * Converts a touch input record between 14 wire bytes, typed properties and JSON. ToBytes and
 * FromBytes use one fixed order: mode, spare byte, click limit, step size, master switch id, then
 * the three positions. Each multi-byte value is in the machine byte order that BitConverter uses.
 * Copy and Clone get an independent instance through the byte round trip. Deserialize fills the
 * properties and the positions and ignores convert4096.
 */
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Touch input record, 14 bytes: the operating mode and a spare byte, the trim click limit
    /// and step size, the master switch, then one 16-bit position for each of the 3 switch
    /// positions.
    /// </summary>
    public class IX20_TOUCH : ICPStruct, ITouchInput
    {
        private byte operatingMode;
        /// <summary>
        /// The byte methods round-trip it, but no property exposes it and Deserialize leaves it
        /// alone, so it keeps whatever the last FromBytes read.
        /// </summary>
        private byte spare8;
        private short trimMaxClicks;
        private short trimStepSize;
        private DEVID masterSwitch;
        /// <summary>
        /// Held as int but stored as 16 bits: ToBytes keeps the low 16 bits and FromBytes
        /// sign-extends, so 40000 comes back as -25536.
        /// </summary>
        private int[] position = new int[3];

        public int NumBytes()
        {
            return 14;
        }

        public ICPStruct Copy()
        {
            IX20_TOUCH rval = new IX20_TOUCH();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> rval = new List<byte> { operatingMode, spare8 };
            rval.AddRange(BitConverter.GetBytes(trimMaxClicks));
            rval.AddRange(BitConverter.GetBytes(trimStepSize));
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(masterSwitch)));
            // Only indexes 0 to 2 are written, so entries past the third in a longer array set
            // through Position are dropped.
            for (int i = 0; i < 3; i++)
            {
                rval.AddRange(BitConverter.GetBytes((short)position[i]));
            }
            return rval.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            operatingMode = bytes[idx++];
            spare8 = bytes[idx++];
            trimMaxClicks = BitConverter.ToInt16(bytes, idx);
            idx += 2;
            trimStepSize = BitConverter.ToInt16(bytes, idx);
            idx += 2;
            masterSwitch = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx));
            idx += 2;
            for (int i = 0; i < 3; i++)
            {
                position[i] = BitConverter.ToInt16(bytes, idx);
                idx += 2;
            }
            return idx;
        }

        public ITouchInput Clone()
        {
            return (ITouchInput)Copy();
        }

        public uint OperatingMode { get { return operatingMode; } set { operatingMode = (byte)value; } }
        public int TrimMaxClicks { get { return trimMaxClicks; } set { trimMaxClicks = (short)value; } }
        public int TrimStepSize { get { return trimStepSize; } set { trimStepSize = (short)value; } }
        public DEVID MasterSwitch { get { return masterSwitch; } set { masterSwitch = value; } }
        /// <summary>
        /// The layout holds 3 positions, so an array set here needs at least 3 entries.
        /// </summary>
        public int[] Position { get { return position; } set { position = value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            OperatingMode = obj["OperatingMode"].GetUIntVal(OperatingMode);
            TrimMaxClicks = obj["TrimMaxClicks"].GetIntVal(TrimMaxClicks);
            TrimStepSize = obj["TrimStepSize"].GetIntVal(TrimStepSize);
            MasterSwitch = obj["MasterSwitch"].GetDevId(MasterSwitch);
            JArray array = (JArray)obj["Position"];
            if (array != null)
            {
                // The bound uses the current array's length. After Position is set to a longer
                // array, Deserialize can fill entries that ToBytes never writes.
                for (int i = 0; i < Math.Min(array.Count, position.Length); i++)
                {
                    position[i] = array[i].GetIntVal(position[i]);
                }
            }
        }
    }
}
