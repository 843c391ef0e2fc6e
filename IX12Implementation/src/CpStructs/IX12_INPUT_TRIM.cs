/*
 * Holds input trim settings as a byte record made of a nested IX12_INPUT_DATA followed by ten
 * 16-bit click counts, two 16-bit values and six single bytes. ToBytes and FromBytes walk that
 * layout in the same order and hand the first part to the nested input data. Copy and Clone
 * rebuild an instance from those bytes. The step size passes through ServoRangeMap in both
 * directions, while Deserialize applies that mapping only when asked to. ConditionId is kept
 * neither in the bytes nor in JSON.
 */
using System;
using System.Collections.Generic;
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_INPUT_TRIM : ICPStruct, IInputTrim
    {
        private IX12_INPUT_DATA inputData = new IX12_INPUT_DATA();
        /// <summary>
        /// Each entry is stored as Int32 but written as Int16, so values outside -32768..32767 lose
        /// their upper bits on the wire.
        /// </summary>
        private Int32[] trimClicks = new Int32[10];
        private Int16 trimMaxClicks;
        private Int16 trimOldOutputValue;
        private Byte trimStepSize;
        private Byte trimRepeat;
        private Byte trimNextRepeat;
        private Byte trimNextDelta;
        private Byte trimMinRepeat;
        private Byte trimMode;
        private DEVID conditionId;

        #region ICPStruct
        public Int32 NumBytes()
        {
            return 38;
        }

        /// <summary>
        /// Fields outside the byte layout, such as ConditionId, come back at their defaults in the
        /// copy.
        /// </summary>
        public ICPStruct Copy()
        {
            IX12_INPUT_TRIM rval = new IX12_INPUT_TRIM();
            rval.FromBytes(this.ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<Byte> rval = new List<byte>();

            rval.AddRange(inputData.ToBytes());

            for (int x = 0; x < 10; x++)
            {
                Int16 tmp = (Int16)trimClicks[x];
                rval.AddRange(BitConverter.GetBytes(tmp));
            }
            rval.AddRange(BitConverter.GetBytes(trimMaxClicks));
            rval.AddRange(BitConverter.GetBytes(trimOldOutputValue));
            // The step size is passed through ServoRangeMap.TrimTo2048 on write and through
            // TrimTo4096 on read. A Copy round trip therefore applies both mappings instead of
            // copying the byte verbatim.
            rval.Add(ServoRangeMap.TrimTo2048(trimStepSize));
            rval.Add(trimRepeat);
            rval.Add(trimNextRepeat);
            rval.Add(trimNextDelta);
            rval.Add(trimMinRepeat);
            rval.Add(trimMode);

            return rval.ToArray();
        }

        /// <summary>
        /// Returns the index after the last byte read. The nested input data reports its own end
        /// index, so this method does not need to know that part's length.
        /// </summary>
        public Int32 FromBytes(byte[] bytes, Int32 start)
        {
            Int32 idx = start;

            idx = inputData.FromBytes(bytes, idx);

            for (int x = 0; x < 10; x++)
            {
                trimClicks[x] = BitConverter.ToInt16(bytes, idx);
                idx += 2;
            }
            trimMaxClicks = BitConverter.ToInt16(bytes, idx);
            idx += 2;
            trimOldOutputValue = BitConverter.ToInt16(bytes, idx);
            idx += 2;
            trimStepSize = ServoRangeMap.TrimTo4096(bytes[idx]);
            idx++;
            trimRepeat = bytes[idx];
            idx++;
            trimNextRepeat = bytes[idx];
            idx++;
            trimNextDelta = bytes[idx];
            idx++;
            trimMinRepeat = bytes[idx];
            idx++;
            trimMode = bytes[idx];
            idx++;

            return idx;
        }

        public IInputTrim Clone()
        {
            return (IInputTrim)Copy();
        }
        #endregion

        #region IInputTrim
        public IInputData InputData
        {
            get { return this.inputData; }
            // The cast throws InvalidCastException for any other IInputData implementation; null
            // is accepted.
            set { this.inputData = (IX12_INPUT_DATA)value; }
        }

        public int TrimMaxClicks
        {
            get { return trimMaxClicks; }
            set { trimMaxClicks = (Int16)value; }
        }

        public uint TrimStepSize
        {
            get { return trimStepSize; }
            set { trimStepSize = (Byte)value; }
        }

        public uint TrimNextDelta
        {
            get { return trimNextDelta; }
            set { trimNextDelta = (Byte)value; }
        }

        public uint TrimMinRepeat
        {
            get { return trimMinRepeat; }
            set { trimMinRepeat = (Byte)value; }
        }

        public uint TrimMode
        {
            get { return trimMode; }
            set { trimMode = (Byte)value; }
        }

        [JsonIgnore]
        public DEVID ConditionId
        {
            get { return this.conditionId; }
            set { this.conditionId = value; }
        }

        /// <summary>
        /// Keys absent from the JSON keep their current values. The click array, the old output
        /// value and the two repeat bytes are not read here.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;

            this.inputData.Deserialize(obj["InputData"], convert4096);
            this.TrimMaxClicks = JUtils.GetIntVal(obj["TrimMaxClicks"], TrimMaxClicks);
            uint ss = JUtils.GetUIntVal(obj["TrimStepSize"], this.TrimStepSize);
            // TrimTo4096 runs only when convert4096 is set and the key exists. When the key is
            // absent, ss is just the current value, and mapping it again would alter it. The value
            // is narrowed to a byte before mapping.
            this.TrimStepSize = convert4096 && obj["TrimStepSize"] != null ? ServoRangeMap.TrimTo4096((byte)ss) : ss;
            this.TrimNextDelta = JUtils.GetUIntVal(obj["TrimNextDelta"], this.TrimNextDelta);
            this.TrimMinRepeat = JUtils.GetUIntVal(obj["TrimMinRepeat"], this.TrimMinRepeat);
            this.TrimMode = JUtils.GetUIntVal(obj["TrimMode"], this.TrimMode);
        }

        #endregion
    }
}
