/*
 * Pairs an analog id with one curve and converts the pair between an 86-byte block, the IGenCurve
 * view and a JSON object, with the curve reading and writing its own part; Copy round-trips the
 * bytes into a new instance.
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
    /// Generic curve record, 86 bytes: the 16-bit analog id and the curve.
    /// </summary>
    public class IX20_GENCURVE : ICPStruct, IGenCurve
    {
        private DEVID analogID;
        private IX20_CURVE curve = new IX20_CURVE();

        public int NumBytes()
        {
            return 86;
        }

        public ICPStruct Copy()
        {
            IX20_GENCURVE rval = new IX20_GENCURVE();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> rval = new List<byte>();
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            rval.AddRange(curve.ToBytes());
            return rval.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            analogID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, start));
            // The id takes 2 bytes, so the curve starts at start + 2, and its FromBytes returns
            // the offset after the whole record. NumBytes of 86 leaves 84 bytes for the curve.
            return curve.FromBytes(bytes, start + 2);
        }

        public IGenCurve Clone()
        {
            return (IGenCurve)Copy();
        }

        public DEVID AnalogId { get { return analogID; } set { analogID = value; } }
        public ICurve Curve { get { return curve; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
            curve.Deserialize(obj["Curve"], convert4096);
        }
    }
}
