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
    /// Analog trim record, 4 bytes: the 16-bit ADC port and the 16-bit output device id.
    /// </summary>
    public class IX20_ANTRIM : ICPStruct, IAnalogTrim
    {
        private ushort adcPort;
        private DEVID outputDevice;

        public int NumBytes()
        {
            return 4;
        }

        public ICPStruct Copy()
        {
            IX20_ANTRIM rval = new IX20_ANTRIM();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> rval = new List<byte>();
            rval.AddRange(BitConverter.GetBytes(adcPort));
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(outputDevice)));
            return rval.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            adcPort = BitConverter.ToUInt16(bytes, idx);
            idx += 2;
            outputDevice = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx));
            idx += 2;
            return idx;
        }

        public IAnalogTrim Clone()
        {
            return (IAnalogTrim)Copy();
        }

        public uint AdcPort { get { return adcPort; } set { adcPort = (ushort)value; } }
        public DEVID OutputDevice { get { return outputDevice; } set { outputDevice = value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            AdcPort = obj["AdcPort"].GetUIntVal(AdcPort);
            OutputDevice = obj["OutputDevice"].GetDevId(OutputDevice);
        }
    }
}
