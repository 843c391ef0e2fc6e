/*
 * Stores four trim values as single bytes and converts them to and from a fixed four-byte array in
 * field order. Copy builds an independent instance by passing this instance's ToBytes output into
 * FromBytes.
 */
using IXInterface.CPComms;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Shared.Records
{
    [StructLayout(LayoutKind.Sequential)]
    public class TxSystemTrimMap : ICPStruct
    {
        /// <summary>
        /// Setters cast to byte, so values outside 0–255 keep only their low eight bits; 300 stores
        /// 44.
        /// </summary>
        public int Trim1 { get { return _trim1; } set { _trim1 = (byte)value; } }
        public int Trim2 { get { return _trim2; } set { _trim2 = (byte)value; } }
        public int Trim3 { get { return _trim3; } set { _trim3 = (byte)value; } }
        public int Trim4 { get { return _trim4; } set { _trim4 = (byte)value; } }
        private byte _trim1;
        private byte _trim2;
        private byte _trim3;
        private byte _trim4;

        public int NumBytes()
        {
            return 4;
        }
        public ICPStruct Copy()
        {
            TxSystemTrimMap c = new TxSystemTrimMap();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            return (new List<byte> { _trim1, _trim2, _trim3, _trim4 }).ToArray();
        }

        /// <summary>
        /// Returns the index just past the four bytes read, so callers can chain reads through a
        /// larger buffer; start 2 returns 6.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            var c = start;
            _trim1 = bytes[c]; c++; 
            _trim2 = bytes[c]; c++; 
            _trim3 = bytes[c]; c++; 
            _trim4 = bytes[c]; c++; 
            return c;

        }
    }
}
