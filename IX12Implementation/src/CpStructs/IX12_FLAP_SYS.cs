/*
 * Packs a flap-system setup of three device ids, a spare byte, one speed, five flap targets, five
 * elevator targets and a curve into a block and reads it back, rescaling speed and targets through
 * ServoRangeMap in both directions. The speed lives in a one-element array that the private speed
 * property wraps, so the byte code and the public Speed array share storage. The aileron targets,
 * the aileron and flap curves and the three OTF members are outside the byte layout and
 * Deserialize, so Copy, which round-trips through ToBytes and FromBytes, leaves them at fresh
 * defaults.
 */
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_FLAP_SYS : ICPStruct, IFlapSystem
    {
        private DEVID analogID;
        private DEVID conditionID;
        private DEVID trimID;
        private byte spare1;
        /// <summary>
        /// Reads and writes slot 0 of _speedArray, so replacing the array through Speed changes
        /// what this property sees; an empty array set there makes it throw
        /// IndexOutOfRangeException.
        /// </summary>
        private uint speed { 
            get
            {
                return _speedArray[0];
            }
            set
            {
                _speedArray[0] = value;
            }
        }
        private int []flapTarget = new int[5];
        private int []elevatorTarget = new int[5];
        private int []aileronTarget = new int[5];
        private IX12_CURVE curve = new IX12_CURVE();
        private IX12_CURVE curveAileron = new IX12_CURVE();
        private IX12_CURVE curveFlap = new IX12_CURVE();
        private IX12_OTF otfIdFlap = new IX12_OTF();
        private IX12_OTF otfIdElev = new IX12_OTF();
        private IX12_OTF otfIdAileron = new IX12_OTF();
        private uint[] _speedArray = new uint[1];

        //56
        public int NumBytes()
        {
            return 56;
        }

        public ICPStruct Copy()
        {
            var newObj = new IX12_FLAP_SYS();
            newObj.FromBytes(ToBytes(), 0);
            return newObj;
        }

        public byte[] ToBytes()
        {
            int i = 0;
            List<byte> block = new List<byte>();

            block.Add((byte)DevIdMap.DevId2Int(analogID));
            block.Add((byte)DevIdMap.DevId2Int(conditionID));
            block.Add((byte)DevIdMap.DevId2Int(trimID));
            block.Add(spare1);
            // The speed goes out through SpeedTo2048; FromBytes reads it back as a UInt16 at
            // offset 4, after the four single-byte fields.
            block.AddRange(BitConverter.GetBytes(ServoRangeMap.SpeedTo2048(speed)));

            // Flap targets come before elevator targets and FromBytes reads them in the same
            // order; each int is cast to short before To2048, so a value outside the 16-bit range
            // keeps only its low bits.
            for (i = 0; i < 5; i++)
            {
                block.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048((short)flapTarget[i])));
            }
            for (i = 0; i < 5; i++)
            {
                block.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048((short)elevatorTarget[i])));
            }
            // The curve's bytes end the block, after the 26 fixed bytes written above.
            block.AddRange(curve.ToBytes());

            return block.ToArray();
        }

        /// <summary>
        /// Returns the offset reported by curve.FromBytes, so the result covers the 26 fixed bytes
        /// plus however many the curve consumes.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int i = 0;
            int s = start;
            analogID = DevIdMap.Int2DevId(bytes[s++]);
            conditionID = DevIdMap.Int2DevId(bytes[s++]);
            trimID = DevIdMap.Int2DevId(bytes[s++]);
            spare1 = bytes[s++];
            speed = ServoRangeMap.SpeedTo4096(BitConverter.ToUInt16(bytes, s));
            s += 2;

            for (i = 0; i < 5; i++)
            {
                flapTarget[i] = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, s));
                s += 2;
            }
            for (i = 0; i < 5; i++)
            {
                elevatorTarget[i] = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, s));
                s += 2;
            }
            s = curve.FromBytes(bytes, s);

            return s;
        }

        public IFlapSystem Clone()
        {
            return Copy() as IFlapSystem;
        }

        public DEVID AnalogId { get => analogID; set => analogID = value; }
        public DEVID ConditionId { get => conditionID; set => conditionID = value; }
        public DEVID TrimId { get => trimID; set => trimID = value; }
        
        [JsonIgnoreAttribute]
		public IOtf OtfFlap { get => otfIdFlap; set => otfIdFlap = value as IX12_OTF; }
        [JsonIgnoreAttribute]
		public IOtf OtfElev { get => otfIdElev; set => otfIdElev = value as IX12_OTF; }
        [JsonIgnoreAttribute]
		public IOtf OtfAileron { get => otfIdAileron; set => otfIdAileron = value as IX12_OTF; }
        
        public uint[] Speed { get => _speedArray; set => _speedArray = value; }
        public int[] FlapTarget { get => flapTarget; set => flapTarget = value; }
        public int[] ElevatorTarget { get => elevatorTarget; set => elevatorTarget = value; }
        [JsonIgnoreAttribute]
		public int[] AileronTarget { get => aileronTarget; set => aileronTarget = value; }

        public ICurve Curve { get => curve; set => curve = value as IX12_CURVE; }
        [JsonIgnoreAttribute]
		public ICurve CurveAileron { get => curveAileron; set => curveAileron = value as IX12_CURVE; }
        [JsonIgnoreAttribute]
		public ICurve CurveFlap { get => curveFlap; set => curveFlap = value as IX12_CURVE; }

        public new void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;

            AnalogId = JUtils.GetDevId(obj["AnalogId"], AnalogId);
            ConditionId = JUtils.GetDevId(obj["ConditionId"], ConditionId);
            TrimId = JUtils.GetDevId(obj["TrimId"], TrimId);
            int i;
            JArray arr = (JArray)obj["Speed"];
            if (arr != null)
            {
                var count = Math.Min(arr.Count, _speedArray.Length);
                for (i = 0; i < count; i++)
                {
                    var val = JUtils.GetUIntVal(arr[i], _speedArray[i]);
                    // With conversion, the JSON value is cast to ushort before SpeedTo4096, so
                    // 70000 becomes 4464 first; without it the value is stored as read.
                    _speedArray[i] = convert4096 ? ServoRangeMap.SpeedTo4096((ushort)val) : val; 
                }
            }
            // Two passes share one body: pass 0 fills FlapTarget from "FlapTarget", pass 1 fills
            // ElevatorTarget from "ElevatorTarget", each capped at the shorter of the JSON array
            // and the target array.
            for (int n = 0; n < 2; n++)
            {
                if (n == 0)
                    arr = (JArray)obj["FlapTarget"];
                else
                    arr = (JArray)obj["ElevatorTarget"];
                if (arr != null)
                {
                    var count = Math.Min(arr.Count, n == 0 ? FlapTarget.Length : ElevatorTarget.Length);
                    for (i = 0; i < count; i++)
                    {
                        int val;
                        if (n == 0)
                        {
                            val = JUtils.GetIntVal(arr[i], FlapTarget[i]);
                            FlapTarget[i] = convert4096 ? ServoRangeMap.To4096((short)val) : val;
                        }
                        else
                        {
                            val = JUtils.GetIntVal(arr[i], ElevatorTarget[i]);
                            ElevatorTarget[i] = convert4096 ? ServoRangeMap.To4096((short)val) : val;
                        }
                    }
                }
            }
            // The curve token is passed on without a null check here, leaving a missing "Curve"
            // key to the curve's own Deserialize.
            curve.Deserialize(obj["Curve"], convert4096);
        }
    }
}
