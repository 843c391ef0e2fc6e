/*
 * Holds one servo channel's settings and converts them between the fixed byte layout, the IServo
 * properties and JSON. The record ends with an embedded IX20_CURVE that this object owns. ToBytes
 * appends the curve's bytes, FromBytes hands its running offset to the curve, and Deserialize
 * passes the Balance token and the flag on to it. Copy and Clone build an independent copy by
 * round-tripping through the bytes.
 */
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Settings for one servo channel, 130 bytes: 16-bit source and condition ids, position mask,
    /// the two speeds, sub-trim and travel limits, reverse and channel name a byte each, the two
    /// 16-bit absolute limits, the virtual source byte, the 16-bit trim id, the manual name flag,
    /// a 4-byte short and a 16-byte long name, then the balance curve.
    /// </summary>
    public class IX20_SERVO : ICPStruct, IServo
    {
        /// <summary>
        /// Source, condition and trim ids are DEVID in memory and 16-bit DevIdMap codes in the
        /// layout. An identifier absent from the table is written as 0.
        /// </summary>
        private DEVID sourceID;
        private DEVID conditionID;
        private ushort activePositions;
        private ushort speed;
        private ushort speedDown;
        private short subTrim;
        private short travelLimitHigh;
        private short travelLimitLow;
        private byte reverse;
        /// <summary>
        /// The channel name and the virtual source are enum values in memory but one byte each in
        /// the layout, through ChNameMap and VSourceMap.
        /// </summary>
        private ChName name;
        private ushort absLimitHigh;
        private ushort absLimitLow;
        private VSourceId vSource;
        private DEVID trimID;
        private byte useManualName;
        private string nameShort = string.Empty;
        private string nameLong = string.Empty;
        /// <summary>
        /// Created with the servo and never replaced, since Balance has no setter. Byte reads and
        /// JSON reads both write into this one curve.
        /// </summary>
        private IX20_CURVE balance = new IX20_CURVE();
        private short inhPosition;

        public int NumBytes()
        {
            // The fixed part takes 46 bytes: eight 16-bit fields, two single bytes, two 16-bit
            // limits, the source byte, the 16-bit trim id, the flag byte and 20 bytes of names.
            // The remainder of the 130 is left for the curve.
            return 130;
        }

        public ICPStruct Copy()
        {
            IX20_SERVO servo = new IX20_SERVO();
            // InhPosition is not in the layout, so the copy gets 0.
            servo.FromBytes(this.ToBytes(), 0);
            return servo;
        }

        public byte[] ToBytes()
        {
            List<byte> list = new List<byte>();
            list.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(sourceID)));
            list.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            list.AddRange(BitConverter.GetBytes(activePositions));
            list.AddRange(BitConverter.GetBytes(speed));
            list.AddRange(BitConverter.GetBytes(speedDown));
            // Sub-trim and both travel limits are signed, while the speeds and absolute limits are
            // unsigned. FromBytes reads each with the matching signed or unsigned converter.
            list.AddRange(BitConverter.GetBytes(subTrim));
            list.AddRange(BitConverter.GetBytes(travelLimitHigh));
            list.AddRange(BitConverter.GetBytes(travelLimitLow));
            list.Add(reverse);
            // ChName2Int's result is cut to one byte, so only codes 0 to 255 round-trip.
            list.Add((byte)ChNameMap.ChName2Int(name));
            list.AddRange(BitConverter.GetBytes(absLimitHigh));
            list.AddRange(BitConverter.GetBytes(absLimitLow));
            list.Add((byte)VSourceMap.VtoI(vSource));
            list.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(trimID)));
            list.Add(useManualName);
            list.AddRange(CpSupportUtils.StringToBytes(nameShort, 4));
            list.AddRange(CpSupportUtils.StringToBytes(nameLong, 16));
            // The curve's bytes go last, so anything added to the servo's fixed part belongs
            // before this call, with the matching read placed before balance.FromBytes.
            list.AddRange(balance.ToBytes());
            return list.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int offset = start;
            // Reads the fixed part in the order ToBytes wrote it; nothing checks the buffer length
            // first.
            sourceID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, offset)); offset += 2;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, offset)); offset += 2;
            activePositions = BitConverter.ToUInt16(bytes, offset); offset += 2;
            speed = BitConverter.ToUInt16(bytes, offset); offset += 2;
            speedDown = BitConverter.ToUInt16(bytes, offset); offset += 2;
            subTrim = BitConverter.ToInt16(bytes, offset); offset += 2;
            travelLimitHigh = BitConverter.ToInt16(bytes, offset); offset += 2;
            travelLimitLow = BitConverter.ToInt16(bytes, offset); offset += 2;
            reverse = bytes[offset++];
            name = ChNameMap.Int2ChName(bytes[offset++]);
            absLimitHigh = BitConverter.ToUInt16(bytes, offset); offset += 2;
            absLimitLow = BitConverter.ToUInt16(bytes, offset); offset += 2;
            vSource = VSourceMap.ItoV(bytes[offset++]);
            trimID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, offset)); offset += 2;
            useManualName = bytes[offset++];
            // Zero bytes pad the names; they are dropped.
            nameShort = new string(bytes.Skip(offset).Take(4).Select(b => (char)b).Where(c => c > '\0').ToArray());
            offset += 4;
            nameLong = new string(bytes.Skip(offset).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            offset += 16;
            // The curve reads from here and returns the offset past its own bytes, which becomes
            // this record's end offset. A caller walking several records depends on it.
            offset = balance.FromBytes(bytes, offset);
            return offset;
        }

        public IServo Clone()
        {
            // Copy always returns an IX20_SERVO, so this cast succeeds.
            return (IServo)this.Copy();
        }

        public DEVID SourceId { get { return sourceID; } set { sourceID = value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        /// <summary>
        /// Setters narrow to the stored width, so Speed set to 70000 keeps 4464 (70000 - 65536).
        /// </summary>
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }
        public uint Speed { get { return speed; } set { speed = (ushort)value; } }
        public uint SpeedDown { get { return speedDown; } set { speedDown = (ushort)value; } }
        public int SubTrim { get { return subTrim; } set { subTrim = (short)value; } }
        public int TravelLimitHigh { get { return travelLimitHigh; } set { travelLimitHigh = (short)value; } }
        public int TravelLimitLow { get { return travelLimitLow; } set { travelLimitLow = (short)value; } }
        public uint Reverse { get { return reverse; } set { reverse = (byte)value; } }
        public ChName Name { get { return name; } set { name = value; } }
        public uint AbsLimitHigh { get { return absLimitHigh; } set { absLimitHigh = (ushort)value; } }
        public uint AbsLimitLow { get { return absLimitLow; } set { absLimitLow = (ushort)value; } }
        public VSourceId VSource { get { return vSource; } set { vSource = value; } }
        public DEVID TrimId { get { return trimID; } set { trimID = value; } }
        public uint UseManualName { get { return useManualName; } set { useManualName = (byte)value; } }
        public string NameShort { get { return nameShort; } set { nameShort = value; } }
        public string NameLong { get { return nameLong; } set { nameLong = value; } }
        /// <summary>
        /// Returns the owned curve itself, so edits through it change this servo directly.
        /// </summary>
        public ICurve Balance { get { return balance; } }

        /// <summary>
        /// Not written to JSON and not part of the byte layout.
        /// </summary>
        [JsonIgnore]
        public int InhPosition { get { return inhPosition; } set { inhPosition = (short)value; } }

        /// <summary>
        /// With convert4096 set, speeds, sub-trim and the absolute limits are read as 2048-range
        /// values and rescaled; the travel limits never are.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            // Every read passes the current value as its fallback, so keys absent from the token
            // leave fields unchanged.
            SourceId = obj["SourceId"].GetDevId(SourceId);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            uint uintVal = obj["Speed"].GetUIntVal(Speed);
            // Rescaling only when the key exists stops a kept current value from being converted
            // again.
            Speed = convert4096 && obj["Speed"] != null ? ServoRangeMap.SpeedTo4096((ushort)uintVal) : uintVal;
            uintVal = obj["SpeedDown"].GetUIntVal(SpeedDown);
            SpeedDown = convert4096 && obj["SpeedDown"] != null ? ServoRangeMap.SpeedTo4096((ushort)uintVal) : uintVal;
            int intVal = obj["SubTrim"].GetIntVal(SubTrim);
            SubTrim = convert4096 && obj["SubTrim"] != null ? ServoRangeMap.To4096((short)intVal) : intVal;
            TravelLimitHigh = obj["TravelLimitHigh"].GetIntVal(TravelLimitHigh);
            TravelLimitLow = obj["TravelLimitLow"].GetIntVal(TravelLimitLow);
            Reverse = obj["Reverse"].GetUIntVal(Reverse);
            Name = obj["Name"].GetChName(Name);
            uintVal = obj["AbsLimitHigh"].GetUIntVal(AbsLimitHigh);
            // The absolute limits go through PulseTo4096, not the SpeedTo4096 or To4096 used for
            // the speeds and sub-trim.
            AbsLimitHigh = convert4096 && obj["AbsLimitHigh"] != null ? ServoRangeMap.PulseTo4096((ushort)uintVal) : uintVal;
            uintVal = obj["AbsLimitLow"].GetUIntVal(AbsLimitLow);
            AbsLimitLow = convert4096 && obj["AbsLimitLow"] != null ? ServoRangeMap.PulseTo4096((ushort)uintVal) : uintVal;
            VSource = obj["VSource"].GetVSourceId(VSource);
            TrimId = obj["TrimId"].GetDevId(TrimId);
            UseManualName = obj["UseManualName"].GetUIntVal(UseManualName);
            NameShort = obj["NameShort"].GetString(NameShort);
            NameLong = obj["NameLong"].GetString(NameLong);
            // The same flag is passed to the curve; when the Balance key is missing, the curve
            // receives null.
            balance.Deserialize(obj["Balance"], convert4096);
        }
    }
}
