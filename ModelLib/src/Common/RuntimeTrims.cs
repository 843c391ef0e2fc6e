using System;
using System.Linq;
using IXInterface.Constants;
using IXInterface.CPComms;

namespace ModelLib.Common
{
    /// <summary>
    /// The current model's trim positions, in clicks, for each trim and flight mode. The CP keeps
    /// them in two blocks of 60 words (trims 1-6, trims 7-12); a trim's 10 flight modes follow one
    /// another, so trim t (0-based) in flight mode f is word t * 10 + f.
    /// </summary>
    public class RuntimeTrims : ICPStruct
    {
        private const int NumFlightModes = 10;
        private const int BlockWords = 60;
        private const int FirstTrimDevice = 150;

        private short[] _clicks = new short[2 * BlockWords];

        /// <summary>The CP field of trims 1-6 (this project's choice of address).</summary>
        public static FieldDataX FieldData()
        {
            return new FieldDataX { GroupId = 0x99, SubGroupId = 0x10 };
        }

        /// <summary>The CP field of trims 7-12.</summary>
        public static FieldDataX FieldDataEx()
        {
            return new FieldDataX { GroupId = 0x99, SubGroupId = 0x11 };
        }

        public short[] GetTrims()
        {
            return _clicks.Take(BlockWords).ToArray();
        }

        public short[] GetTrimsEx()
        {
            return _clicks.Skip(BlockWords).ToArray();
        }

        public void UpdateTrims(short[] trims)
        {
            Array.Copy(trims, 0, _clicks, 0, Math.Min(trims.Length, BlockWords));
        }

        public void UpdateTrimsEx(short[] trims)
        {
            Array.Copy(trims, 0, _clicks, BlockWords, Math.Min(trims.Length, BlockWords));
        }

        /// <summary>
        /// Stores the clicks of trim <paramref name="trimId"/> (1-based) in a flight mode; an
        /// unknown trim or flight mode is ignored.
        /// </summary>
        public void UpdateTrimClick(byte trimId, short clicks, int fMode)
        {
            int index = IndexOf(trimId - 1, fMode);
            if (index >= 0)
            {
                _clicks[index] = clicks;
            }
        }

        /// <summary>
        /// The clicks of a trim device in a flight mode; 0 for an unknown trim or flight mode.
        /// </summary>
        public short GetTrimClicksForFMode(DEVID trimId, int fMode)
        {
            int index = IndexOf((int)trimId - FirstTrimDevice, fMode);
            return index >= 0 ? _clicks[index] : (short)0;
        }

        private int IndexOf(int trimIndex, int fMode)
        {
            int index = trimIndex * NumFlightModes + fMode;
            bool valid = fMode >= 0 && fMode < NumFlightModes && trimIndex >= 0 && index < _clicks.Length;
            return valid ? index : -1;
        }

        public int NumBytes()
        {
            return _clicks.Length * sizeof(short);
        }

        /// <summary>
        /// Both blocks, little-endian words.
        /// </summary>
        public byte[] ToBytes()
        {
            var bytes = new byte[NumBytes()];
            Buffer.BlockCopy(_clicks, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        public int FromBytes(byte[] bytes, int start = 0)
        {
            Buffer.BlockCopy(bytes, start, _clicks, 0, Math.Min(NumBytes(), bytes.Length - start));
            return start + NumBytes();
        }

        public ICPStruct Copy()
        {
            var copy = new RuntimeTrims();
            copy.FromBytes(ToBytes());
            return copy;
        }
    }
}
