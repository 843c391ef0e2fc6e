/*
 * Holds one augment record as seven 16-bit fields and moves it between three forms: the 14-byte
 * byte layout written by ToBytes and read by FromBytes in the same field order, the model
 * interface properties, and JSON read by Deserialize. The properties widen the stored short and
 * ushort fields to int and uint on get, and narrow them back on set, so the fields always keep
 * their byte-layout widths. Copy and Clone build a new instance through a ToBytes/FromBytes round
 * trip.
 */
using System.Collections.Generic;
using IXInterface;
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_AUGMENT : IXInterface.CPComms.ICPStruct, IXInterface.Model.IAugment {

        private IXInterface.Constants.DEVID analogID;
        private IXInterface.Constants.DEVID conditionID;
        private ushort activePositions;
        private short inputLowEnd;
        private short inputHighEnd;
        private short outputLowEnd;
        private short outputHighEnd;
	
        /// <summary>
        /// There are seven fields of two bytes each, so 7 × 2 = 14, which matches what ToBytes
        /// emits and FromBytes consumes.
        /// </summary>
        public int NumBytes()
        {
            return 14;
        }

        public IXInterface.CPComms.ICPStruct Copy()
        {
            IX12_AUGMENT tmp = new IX12_AUGMENT();
            tmp.FromBytes(ToBytes(), 0);
            return tmp;
        }

        public byte[] ToBytes()
        { 
            List<byte> ret = new List<byte>();
            // Both device ids go out as 16-bit values from DevIdMap.DevId2Int. BitConverter writes
            // every field in the platform's byte order, so FromBytes must read the bytes on a
            // platform with the same order.
            ret.AddRange(System.BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            ret.AddRange(System.BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            ret.AddRange(System.BitConverter.GetBytes(activePositions));
            ret.AddRange(System.BitConverter.GetBytes(inputLowEnd));
            ret.AddRange(System.BitConverter.GetBytes(inputHighEnd));
            ret.AddRange(System.BitConverter.GetBytes(outputLowEnd));
            ret.AddRange(System.BitConverter.GetBytes(outputHighEnd));

            return ret.ToArray();
        }

        /// <summary>
        /// Reads in the same order ToBytes writes and returns start + 14, so a caller can decode
        /// the next record from there. If fewer than 14 bytes follow start, BitConverter throws.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int ii = start;
            analogID = DevIdMap.Int2DevId(System.BitConverter.ToUInt16(bytes, ii));
            ii += 2;
            conditionID = DevIdMap.Int2DevId(System.BitConverter.ToUInt16(bytes, ii));
            ii += 2;
            activePositions = System.BitConverter.ToUInt16(bytes, ii);
            ii += 2;
            inputLowEnd = System.BitConverter.ToInt16(bytes, ii);
            ii += 2;
            inputHighEnd = System.BitConverter.ToInt16(bytes, ii);
            ii += 2;
            outputLowEnd = System.BitConverter.ToInt16(bytes, ii);
            ii += 2;
            outputHighEnd = System.BitConverter.ToInt16(bytes, ii);
            ii += 2;

            return ii;
        }

        public IXInterface.Model.IAugment Clone() { return (IXInterface.Model.IAugment)Copy(); }

        public IXInterface.Constants.DEVID AnalogId { get { return analogID; } set { analogID = value; } }
        public IXInterface.Constants.DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        /// <summary>
        /// In the default unchecked context the cast keeps only the low 16 bits, so 65539 is stored
        /// as 3.
        /// </summary>
        public uint ActivePositions { get { return (uint)activePositions; } set { activePositions = (ushort)value; } }
        /// <summary>
        /// Values outside -32768..32767 wrap in the same way: setting 40000 stores -25536. The
        /// three setters below behave alike.
        /// </summary>
        public int InputLowEnd { get { return (int)inputLowEnd; } set { inputLowEnd = (short)value; } }
        public int InputHighEnd { get { return (int)inputHighEnd; } set { inputHighEnd = (short)value; } }
        public int OutputLowEnd { get { return (int)outputLowEnd; } set { outputLowEnd = (short)value; } }
        public int OutputHighEnd { get { return (int)outputHighEnd; } set { outputHighEnd = (short)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }

            // Each lookup passes the property's current value to the extension method as its
            // fallback argument.
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            InputLowEnd = obj["InputLowEnd"].GetIntVal(InputLowEnd);
            InputHighEnd = obj["InputHighEnd"].GetIntVal(InputHighEnd);
            OutputLowEnd = obj["OutputLowEnd"].GetIntVal(OutputLowEnd);
            OutputHighEnd = obj["OutputHighEnd"].GetIntVal(OutputHighEnd);
        }
    }
}
