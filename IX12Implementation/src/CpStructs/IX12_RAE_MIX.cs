/*
 * Packs a mix record into a fixed 36-byte block of two device ids, an active-positions word, eight
 * signed 16-bit percentages and a 16-byte name, and reads the same layout back. Values are written
 * raw, with no ServoRangeMap rescaling. The four non-FP percentages travel through the bytes but
 * have no public property and are not read by Deserialize, so here they change only via FromBytes.
 * The four OTF members are outside the byte layout and the JSON, so Copy, which round-trips
 * through ToBytes and FromBytes, leaves them at fresh defaults.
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
    public class IX12_RAE_MIX : ICPStruct, IRaeMix
    {
        private string mixName = string.Empty;
        private DEVID analogID;
        private DEVID conditionID;
        private ushort activePositions;
        private short percentAileron;
        private short percentElevator;
        private short percentAileronRight;
        private short percentElevatorRight;
        private short FPpercentAileron;
        private short FPpercentElevator;
        private short FPpercentAileronRight;
        private short FPpercentElevatorRight;
        private IX12_OTF otfIdAileron = new IX12_OTF();
        private IX12_OTF otfIdElevator = new IX12_OTF();
        private IX12_OTF otfIdAileronRight = new IX12_OTF();
        private IX12_OTF otfIdElevatorRight = new IX12_OTF();

        public ICPStruct Copy()
        {
            var newObj = new IX12_RAE_MIX();
            newObj.FromBytes(ToBytes(), 0);
            return newObj;
        }

        public byte[] ToBytes()
        {
            List<byte> block = new List<byte>();
            byte[] arr = null;

            block.Add((byte)DevIdMap.DevId2Int(analogID));
            block.Add((byte)DevIdMap.DevId2Int(conditionID));
            // Fields go out in the order FromBytes reads them: ids at offsets 0 and 1,
            // activePositions at 2, the eight percentages at 4 to 19 and the name from 20.
            block.AddRange(BitConverter.GetBytes(activePositions));
            block.AddRange(BitConverter.GetBytes(percentAileron));
            block.AddRange(BitConverter.GetBytes(percentElevator));
            block.AddRange(BitConverter.GetBytes(percentAileronRight));
            block.AddRange(BitConverter.GetBytes(percentElevatorRight));
            block.AddRange(BitConverter.GetBytes(FPpercentAileron));
            block.AddRange(BitConverter.GetBytes(FPpercentElevator));
            block.AddRange(BitConverter.GetBytes(FPpercentAileronRight));
            block.AddRange(BitConverter.GetBytes(FPpercentElevatorRight));
            // The name occupies a 16-byte field, matching the 16 bytes FromBytes reads back.
            block.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            arr = block.ToArray();
            return arr;
        }

        //36
        public int NumBytes()
        {
            return 36;
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int s = start;
            analogID = DevIdMap.Int2DevId(bytes[s++]);
            conditionID = DevIdMap.Int2DevId(bytes[s++]);
            activePositions = BitConverter.ToUInt16(bytes, s);
            s += 2;
            percentAileron = BitConverter.ToInt16(bytes, s);
            s += 2;
            percentElevator = BitConverter.ToInt16(bytes, s);
            s += 2;
            percentAileronRight = BitConverter.ToInt16(bytes, s);
            s += 2;
            percentElevatorRight = BitConverter.ToInt16(bytes, s);
            s += 2;
            FPpercentAileron = BitConverter.ToInt16(bytes, s);
            s += 2;
            FPpercentElevator = BitConverter.ToInt16(bytes, s);
            s += 2;
            FPpercentAileronRight = BitConverter.ToInt16(bytes, s);
            s += 2;
            FPpercentElevatorRight = BitConverter.ToInt16(bytes, s);
            s += 2;
            // Each byte becomes one char by a direct cast, so bytes map to code points 0 to 255
            // rather than being decoded as UTF-8.
            var arr = new char[16];
            for (int i = 0; i < 16; i++)
            {
                arr[i] = (char)bytes[s];
                s++;
            }
            // Every NUL is dropped, not only trailing padding, so the bytes 'A', 0, 'B' followed
            // by zeros give "AB".
            mixName = new string(arr.Where(c => c != '\0').ToArray());
            // Returns start + 36.
            return s;
        }

        public IRaeMix Clone()
        {
            return Copy() as IRaeMix;
        }


        public DEVID AnalogId { get => analogID; set => analogID = value; }
        public DEVID ConditionId { get => conditionID; set => conditionID = value; }
        /// <summary>
        /// Setters truncate to the field width: ActivePositions keeps the low 16 bits, and the FP
        /// percentages are cast to short, so 40000 becomes -25536.
        /// </summary>
        public uint ActivePositions { get => activePositions; set => activePositions = (ushort)value; }
        public int FpPercentAileron { get => FPpercentAileron; set => FPpercentAileron = (short)value; }
        public int FpPercentElevator { get => FPpercentElevator; set => FPpercentElevator = (short)value; }
        public int FpPercentAileronRight { get => FPpercentAileronRight; set => FPpercentAileronRight = (short)value; }
        public int FpPercentElevatorRight { get => FPpercentElevatorRight; set => FPpercentElevatorRight = (short)value; }
        public string MixName { get => mixName; set => mixName = value; }

        [JsonIgnoreAttribute]
        public IOtf OtfAileron { get => otfIdAileron; set => otfIdAileron = value as IX12_OTF; }
        [JsonIgnoreAttribute]
        public IOtf OtfElevator { get => otfIdElevator; set => otfIdElevator = value as IX12_OTF; }
        [JsonIgnoreAttribute]
        public IOtf OtfAileronRight { get => otfIdAileronRight; set => otfIdAileronRight = value as IX12_OTF; }
        [JsonIgnoreAttribute]
        public IOtf OtfElevatorRight { get => otfIdElevatorRight; set => otfIdElevatorRight = value as IX12_OTF; }

        /// <summary>
        /// Reads only the ids, active positions, the four FP percentages and the name; convert4096
        /// is not used.
        /// </summary>
        public new void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;

            AnalogId = JUtils.GetDevId(obj["AnalogId"], AnalogId);
            ConditionId = JUtils.GetDevId(obj["ConditionId"], ConditionId);
            ActivePositions = JUtils.GetUIntVal(obj["ActivePositions"], ActivePositions);
            FpPercentAileron = JUtils.GetIntVal(obj["FpPercentAileron"], FpPercentAileron);
            FpPercentElevator = JUtils.GetIntVal(obj["FpPercentElevator"], FpPercentElevator);
            FpPercentAileronRight = JUtils.GetIntVal(obj["FpPercentAileronRight"], FpPercentAileronRight);
            FpPercentElevatorRight = JUtils.GetIntVal(obj["FpPercentElevatorRight"], FpPercentElevatorRight);
            MixName = JUtils.GetString(obj["MixName"], MixName);
        }
    }
}
