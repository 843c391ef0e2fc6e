/*
 * Converts one servo output setting between a byte image and an in-memory object, and fills it
 * from JSON. ToBytes and FromBytes share a field order, and Copy and Clone rely on that by
 * round-tripping an instance through its bytes. Speed, sub-trim and the absolute limits go through
 * ServoRangeMap on the way in and out, so the byte image and the in-memory value differ for those
 * fields. The balance curve is a nested record that serializes and deserializes itself within this
 * one.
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

namespace IX12Implementation.CpStructs
{
	public class IX12_SERVO : ICPStruct, IServo
	{
		/// <summary>
		/// This is the fixed size the rest of the program uses for a servo record; FromBytes itself
		/// reads 52 bytes before the balance curve and 2 after it.
		/// </summary>
		public int NumBytes()
		{
			return 84;
		}

		/// <summary>
		/// Fields outside the byte image, such as inhPosition, start at their defaults in the copy.
		/// </summary>
		public ICPStruct Copy()
		{
			IX12_SERVO ix12_SERVO = new IX12_SERVO();
			ix12_SERVO.FromBytes(this.ToBytes(), 0);
			return ix12_SERVO;
		}

		/// <summary>
		/// The write order mirrors FromBytes; fields with no public property, such as position,
		/// pulse, speedOutputValue and the spares, are still written so they survive Copy.
		/// </summary>
		public byte[] ToBytes()
		{
			List<byte> list = new List<byte>
			{
				(byte)DevIdMap.DevId2Int(this.sourceID),
				(byte)DevIdMap.DevId2Int(this.conditionID)
			};
			list.AddRange(BitConverter.GetBytes(this.activePositions));
			// On write the stored speed is passed through SpeedTo2048, and FromBytes applies
			// SpeedTo4096 to undo it, so the two maps must stay paired.
			list.AddRange(BitConverter.GetBytes(ServoRangeMap.SpeedTo2048(this.speed)));
			list.AddRange(BitConverter.GetBytes(ServoRangeMap.SpeedTo2048(this.speedDown)));
			list.AddRange(BitConverter.GetBytes(this.position));
			list.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(this.subTrim)));
			list.AddRange(BitConverter.GetBytes(this.travelLimitHigh));
			list.AddRange(BitConverter.GetBytes(this.travelLimitLow));
			list.Add(this.reverse);
			list.Add((byte)ChNameMap.ChName2Int(this.name));
			list.AddRange(BitConverter.GetBytes(this.pulse));
			list.AddRange(BitConverter.GetBytes(ServoRangeMap.PulseTo2048(this.absLimitHigh)));
			list.AddRange(BitConverter.GetBytes(ServoRangeMap.PulseTo2048(this.absLimitLow)));
			list.AddRange(BitConverter.GetBytes(this.speedOutputValue));
			list.Add((byte)VSourceMap.VtoI(this.vSource));
			list.Add(this.spare);
			list.Add((byte)DevIdMap.DevId2Int(this.trimID));
			list.Add(this.useManualName);
			// The short and long names take fixed slots of 4 and 16 bytes, matching the
			// fixed-length reads in FromBytes.
			list.AddRange(CpSupportUtils.StringToBytes(this.nameShort, 4));
			list.AddRange(CpSupportUtils.StringToBytes(this.nameLong, 16));
			// The balance curve writes its own bytes inline here, so its size is part of this
			// record's layout.
			list.AddRange(this.balance.ToBytes());
			list.AddRange(BitConverter.GetBytes(this.spare_16));
			return list.ToArray();
		}

		/// <summary>
		/// The buffer must hold this record from start onward; the returned offset points just past
		/// spare_16, after the balance curve.
		/// </summary>
		public int FromBytes(byte[] bytes, int start)
		{
			int i = 0;
			int offset = start;
			this.sourceID = DevIdMap.Int2DevId((int)bytes[offset]);
			offset++;
			this.conditionID = DevIdMap.Int2DevId((int)bytes[offset]);
			offset++;
			this.activePositions = BitConverter.ToUInt16(bytes, offset);
			offset += 2;
			// Each 16-bit field is read at its own offset, and the offset then advances by that
			// field's width.
			this.speed = ServoRangeMap.SpeedTo4096(BitConverter.ToUInt16(bytes, offset));
			offset += 2;
			this.speedDown = ServoRangeMap.SpeedTo4096(BitConverter.ToUInt16(bytes, offset));
			offset += 2;
			this.position = BitConverter.ToInt16(bytes, offset);
			offset += 2;
			this.subTrim = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, offset));
			offset += 2;
			this.travelLimitHigh = BitConverter.ToInt16(bytes, offset);
			offset += 2;
			this.travelLimitLow = BitConverter.ToInt16(bytes, offset);
			offset += 2;
			this.reverse = bytes[offset];
			offset++;
			this.name = ChNameMap.Int2ChName((int)bytes[offset]);
			offset++;
			this.pulse = BitConverter.ToUInt16(bytes, offset);
			offset += 2;
			this.absLimitHigh = ServoRangeMap.PulseTo4096(BitConverter.ToUInt16(bytes, offset));
			offset += 2;
			this.absLimitLow = ServoRangeMap.PulseTo4096(BitConverter.ToUInt16(bytes, offset));
			offset += 2;
			this.speedOutputValue = BitConverter.ToInt32(bytes, offset);
			offset += 4;
			this.vSource = VSourceMap.ItoV((int)bytes[offset]);
			offset++;
			this.spare = bytes[offset];
			offset++;
			this.trimID = DevIdMap.Int2DevId((int)bytes[offset]);
			offset++;
			this.useManualName = bytes[offset];
			offset++;
			// Each byte becomes one char directly, with no text encoding applied.
			char[] array = new char[4];
			for (i = 0; i < 4; i++)
			{
				array[i] = (char)bytes[offset];
				offset++;
			}
			// Every NUL char is dropped, not only trailing padding, so a NUL inside the slot also
			// disappears and the rest of the name closes up.
			this.nameShort = new string((from c in array
			where c > '\0'
			select c).ToArray<char>());
			array = new char[16];
			for (i = 0; i < 16; i++)
			{
				array[i] = (char)bytes[offset];
				offset++;
			}
			this.nameLong = new string((from c in array
			where c > '\0'
			select c).ToArray<char>());
			// The curve's FromBytes returns the offset after its own bytes, so reading resumes
			// from that position instead of a fixed count.
			offset = this.balance.FromBytes(bytes, offset);
			this.spare_16 = BitConverter.ToUInt16(bytes, offset);
			offset += 2;
			return offset;
		}

		public IServo Clone()
		{
			return (IServo)this.Copy();
		}

		public DEVID SourceId
		{
			get
			{
				return this.sourceID;
			}
			set
			{
				this.sourceID = value;
			}
		}

		public DEVID ConditionId
		{
			get
			{
				return this.conditionID;
			}
			set
			{
				this.conditionID = value;
			}
		}

		public uint ActivePositions
		{
			get
			{
				return this.activePositions;
			}
			set
			{
				this.activePositions = (ushort)value;
			}
		}

		public uint Speed
		{
			get
			{
				return this.speed;
			}
			set
			{
				this.speed = value;
			}
		}

		public uint SpeedDown
		{
			get
			{
				return this.speedDown;
			}
			set
			{
				this.speedDown = value;
			}
		}

		public int SubTrim
		{
			get
			{
				return this.subTrim;
			}
			set
			{
				this.subTrim = (short)value;
			}
		}

		/// <summary>
		/// InhPosition is outside the byte image and the JSON, so it is kept only in memory.
		/// </summary>
		[JsonIgnore]
		public int InhPosition
		{
			get
			{
				return this.inhPosition;
			}
			set
			{
				this.inhPosition = (short)value;
			}
		}

		public int TravelLimitHigh
		{
			get
			{
				return this.travelLimitHigh;
			}
			set
			{
				this.travelLimitHigh = (short)value;
			}
		}

		public int TravelLimitLow
		{
			get
			{
				return this.travelLimitLow;
			}
			set
			{
				this.travelLimitLow = (short)value;
			}
		}

		public uint Reverse
		{
			get
			{
				return this.reverse;
			}
			set
			{
				this.reverse = (byte)value;
			}
		}

		public ChName Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public uint AbsLimitHigh
		{
			get
			{
				return this.absLimitHigh;
			}
			set
			{
				this.absLimitHigh = (ushort)value;
			}
		}

		public uint AbsLimitLow
		{
			get
			{
				return this.absLimitLow;
			}
			set
			{
				this.absLimitLow = (ushort)value;
			}
		}

		public VSourceId VSource
		{
			get
			{
				return this.vSource;
			}
			set
			{
				this.vSource = value;
			}
		}

		public DEVID TrimId
		{
			get
			{
				return this.trimID;
			}
			set
			{
				this.trimID = value;
			}
		}

		public uint UseManualName
		{
			get
			{
				return this.useManualName;
			}
			set
			{
				this.useManualName = (byte)value;
			}
		}

		public string NameShort
		{
			get
			{
				return this.nameShort;
			}
			set
			{
				this.nameShort = value;
			}
		}

		public string NameLong
		{
			get
			{
				return this.nameLong;
			}
			set
			{
				this.nameLong = value;
			}
		}

		public ICurve Balance
		{
			get
			{
				return this.balance;
			}
			set
			{
				this.balance = (IX12_CURVE)value;
			}
		}

		/// <summary>
		/// Missing keys keep their current values because each getter is passed the current value
		/// as its fallback.
		/// </summary>
		public void Deserialize(JToken obj, bool convert4096)
		{
			if (obj == null)
			{
				return;
			}
			this.SourceId = JUtils.GetDevId(obj["SourceId"], this.SourceId);
			this.ConditionId = JUtils.GetDevId(obj["ConditionId"], this.ConditionId);
			this.ActivePositions = JUtils.GetUIntVal(obj["ActivePositions"], this.ActivePositions);
			uint uintVal = JUtils.GetUIntVal(obj["Speed"], this.Speed);
			// The ServoRangeMap conversion is applied only when the key is present, because the
			// fallback is the current value, which is already in memory form and would be changed
			// if converted again. The cast to ushort keeps the low 16 bits, e.g. 70000 becomes
			// 4464.
			this.Speed = (convert4096 && obj["Speed"] != null ? ServoRangeMap.SpeedTo4096((ushort)uintVal) : uintVal);
			uintVal = JUtils.GetUIntVal(obj["SpeedDown"], this.SpeedDown);
			this.SpeedDown = (convert4096 && obj["SpeedDown"] != null ? ServoRangeMap.SpeedTo4096((ushort)uintVal) : uintVal);
			int intVal = JUtils.GetIntVal(obj["SubTrim"], this.SubTrim);
			this.SubTrim = (convert4096 && obj["SubTrim"] != null ? ServoRangeMap.To4096((short)intVal) : intVal);
			this.TravelLimitHigh = JUtils.GetIntVal(obj["TravelLimitHigh"], this.TravelLimitHigh);
			this.TravelLimitLow = JUtils.GetIntVal(obj["TravelLimitLow"], this.TravelLimitLow);
			this.Reverse = JUtils.GetUIntVal(obj["Reverse"], this.Reverse);
			this.Name = JUtils.GetChName(obj["Name"], this.Name);
			uintVal = JUtils.GetUIntVal(obj["AbsLimitHigh"], this.AbsLimitHigh);
			this.AbsLimitHigh = (convert4096 && obj["AbsLimitHigh"] != null ? ServoRangeMap.PulseTo4096((ushort)uintVal) : uintVal);
			uintVal = JUtils.GetUIntVal(obj["AbsLimitLow"], this.AbsLimitLow);
			this.AbsLimitLow = (convert4096 && obj["AbsLimitLow"] != null ? ServoRangeMap.PulseTo4096((ushort)uintVal) : uintVal);
			this.VSource = JUtils.GetVSourceId(obj["VSource"], this.VSource);
			this.TrimId = JUtils.GetDevId(obj["TrimId"], this.TrimId);
			this.UseManualName = JUtils.GetUIntVal(obj["UseManualName"], this.UseManualName);
			this.NameShort = JUtils.GetString(obj["NameShort"], this.NameShort);
			this.NameLong = JUtils.GetString(obj["NameLong"], this.NameLong);
			// The curve receives the token as it is, even when the key is absent.
			this.balance.Deserialize(obj["Balance"], convert4096);
		}

		private DEVID sourceID;

		private DEVID conditionID;

		private ushort activePositions = 0;

		private uint speed;

		private uint speedDown;

		/// <summary>
		/// Position, pulse, speedOutputValue and the spare fields have no properties and JSON keys;
		/// they are set only by FromBytes.
		/// </summary>
		private short position;

		private short subTrim;

		private short travelLimitHigh;

		private short travelLimitLow;

		private byte reverse;

		private ChName name;

		private ushort pulse;

		private ushort absLimitHigh;

		private ushort absLimitLow;

		private int speedOutputValue;

		private VSourceId vSource;

		private byte spare;

		private DEVID trimID;

		private byte useManualName;

		private string nameShort = string.Empty;

		private string nameLong = string.Empty;

		private IX12_CURVE balance = new IX12_CURVE();

		private ushort spare_16;

		/// <summary>
		/// Not written by ToBytes, so Copy and Clone do not keep it.
		/// </summary>
		private short inhPosition;
	}
}
