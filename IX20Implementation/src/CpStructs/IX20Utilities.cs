using IXInterface.Constants;
using System;

namespace IX20Implementation.CpStructs
{
    public static class IX20Utilities
    {
        /// <summary>
        /// An acro instance gives the size; every variant has the same size.
        /// </summary>
        public static int GetCpSize()
        {
            return new IX20_CHANPROC_ACRO().NumBytes();
        }

        /// <summary>
        /// The first 16-bit word is the model type and chooses the subclass; unknown types are
        /// parsed as acro.
        /// </summary>
        public static IX20_CHANPROC CpFromBytes(byte[] bytes)
        {
            IX20_CHANPROC temp;
            switch ((ModelType)BitConverter.ToUInt16(bytes, 0))
            {
                case ModelType.HELI:
                    temp = new IX20_CHANPROC_HELI();
                    break;
                case ModelType.SAIL:
                    temp = new IX20_CHANPROC_SAIL();
                    break;
                case ModelType.MULTI:
                    temp = new IX20_CHANPROC_MULTI();
                    break;
                default:
                    temp = new IX20_CHANPROC_ACRO();
                    break;
            }
            temp.FromBytes(bytes, 0);
            return temp;
        }
    }
}
