/*
 * Holds a trim input: a nested IX20_INPUT_DATA followed by the trim settings, in a 14-byte image.
 * ToBytes, FromBytes and Deserialize each hand the first part to the nested record and then handle
 * the rest, so the layout is the nested 6 bytes, the click limit at 6, four single bytes at 8 to
 * 11 and the condition id at 12.
 */
using IXInterface;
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
    /// Trim input record, 14 bytes: the input data, the click limit, four single-byte settings and
    /// the 16-bit condition id.
    /// </summary>
    public class IX20_INPUT_TRIM : ICPStruct, IInputTrim
    {
        /// <summary>
        /// Owned for the record's lifetime: InputData exposes it without a setter and FromBytes
        /// fills it in place, so a caller holding it sees later loads.
        /// </summary>
        private IX20_INPUT_DATA inputData = new IX20_INPUT_DATA();
        private short trimMaxClicks;
        private byte trimStepSize;
        private byte trimNextDelta;
        private byte trimMinRepeat;
        private byte trimMode;
        private DEVID conditionId;

        /// <summary>
        /// 6 for the input data, 2 for the click limit, 4 single bytes and 2 for the condition id:
        /// 14.
        /// </summary>
        public int NumBytes()
        {
            return 14;
        }

        public ICPStruct Copy()
        {
            IX20_INPUT_TRIM rval = new IX20_INPUT_TRIM();
            // The copy gets its own nested input data, because FromBytes fills the new instance's
            // field.
            rval.FromBytes(this.ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> rval = new List<byte>();
            rval.AddRange(inputData.ToBytes());
            rval.AddRange(BitConverter.GetBytes(trimMaxClicks));
            rval.Add(trimStepSize);
            rval.Add(trimNextDelta);
            rval.Add(trimMinRepeat);
            rval.Add(trimMode);
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionId)));
            return rval.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            // The nested record returns start + 6, so reading continues right after it.
            idx = inputData.FromBytes(bytes, idx);
            trimMaxClicks = BitConverter.ToInt16(bytes, idx);
            idx += 2;
            trimStepSize = bytes[idx++];
            trimNextDelta = bytes[idx++];
            trimMinRepeat = bytes[idx++];
            trimMode = bytes[idx++];
            conditionId = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx));
            idx += 2;
            return idx;
        }

        public IInputTrim Clone()
        {
            return (IInputTrim)Copy();
        }

        public IInputData InputData { get { return inputData; } }
        public int TrimMaxClicks { get { return trimMaxClicks; } set { trimMaxClicks = (short)value; } }
        /// <summary>
        /// Byte-sized settings keep only the low 8 bits; e.g. TrimStepSize = 300 stores 44.
        /// </summary>
        public uint TrimStepSize { get { return trimStepSize; } set { trimStepSize = (byte)value; } }
        public uint TrimNextDelta { get { return trimNextDelta; } set { trimNextDelta = (byte)value; } }
        public uint TrimMinRepeat { get { return trimMinRepeat; } set { trimMinRepeat = (byte)value; } }
        public uint TrimMode { get { return trimMode; } set { trimMode = (byte)value; } }
        public DEVID ConditionId { get { return conditionId; } set { conditionId = value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            // Passes the nested token, which may be null; IX20_INPUT_DATA then leaves its
            // positions unchanged.
            inputData.Deserialize(obj["InputData"], convert4096);
            TrimMaxClicks = obj["TrimMaxClicks"].GetIntVal(TrimMaxClicks);
            uint ss = obj["TrimStepSize"].GetUIntVal(TrimStepSize);
            // Only the step size gets the trim conversion, and only when its key is present; the
            // click limit and the other settings are taken as stored.
            TrimStepSize = convert4096 && obj["TrimStepSize"] != null ? ServoRangeMap.TrimTo4096((byte)ss) : ss;
            TrimNextDelta = obj["TrimNextDelta"].GetUIntVal(TrimNextDelta);
            TrimMinRepeat = obj["TrimMinRepeat"].GetUIntVal(TrimMinRepeat);
            TrimMode = obj["TrimMode"].GetUIntVal(TrimMode);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
        }
    }
}
