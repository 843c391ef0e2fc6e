/*
 * Converts one dual-rate and expo setting between a fixed 176-byte little-endian-on-typical-hosts
 * byte image and an in-memory object, and fills it from JSON. ToBytes and FromBytes walk the same
 * field order, so Copy and Clone can duplicate an instance by writing its bytes and reading them
 * into a fresh object. Deserialize updates only the keys present in the JSON and keeps the current
 * values for the rest. The OTF objects and augment entries are held alongside but are not part of
 * the byte image or the JSON.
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

namespace IX12Implementation.CpStructs
{
	/// <summary>
	/// The byte layout is four one-byte device ids, a two-byte mask, eight blocks of ten 16-bit
	/// values and ten one-byte curve numbers.
	/// </summary>
	public class IX12_DREXPO : ICPStruct, IDualRateExpo
	{
		/// <summary>
		/// The field initializer only creates ten null slots, so each augment entry is built here
		/// so that callers reading Augment never see null elements.
		/// </summary>
		public IX12_DREXPO()
		{
			for (int i = 0; i < 10; i++)
			{
				this.augment[i] = new IX12_AUGMENT();
			}
		}

		/// <summary>
		/// The sum is 4 id bytes, 2 mask bytes, 8 arrays × 10 × 2 bytes (160) and 10 curve bytes: 4
		/// + 2 + 160 + 10 = 176.
		/// </summary>
		public int NumBytes()
		{
			return 176;
		}

		/// <summary>
		/// Only what ToBytes writes survives the copy; the OTF objects and augment entries in the
		/// result are fresh ones from the constructor.
		/// </summary>
		public ICPStruct Copy()
		{
			IX12_DREXPO ix12_DREXPO = new IX12_DREXPO();
			ix12_DREXPO.FromBytes(this.ToBytes(), 0);
			return ix12_DREXPO;
		}

		/// <summary>
		/// The write order here must match the read order in FromBytes exactly, or Copy and any
		/// device read will shift every later field.
		/// </summary>
		public byte[] ToBytes()
		{
			int i = 0;
			List<byte> list = new List<byte>();
			list.Add((byte)DevIdMap.DevId2Int(this.analogID));
			list.Add((byte)DevIdMap.DevId2Int(this.conditionID));
			list.Add((byte)DevIdMap.DevId2Int(this.conditionID1));
			list.Add((byte)DevIdMap.DevId2Int(this.conditionID2));
			list.AddRange(BitConverter.GetBytes(this.activePositions));
			for (i = 0; i < 10; i++)
			{
				// The cast keeps only the low 16 bits, so a value outside the short range wraps,
				// e.g. 40000 is written as -25536.
				list.AddRange(BitConverter.GetBytes((short)this.dualRateHigh[i]));
			}
			for (i = 0; i < 10; i++)
			{
				list.AddRange(BitConverter.GetBytes((short)this.dualRateLow[i]));
			}
			for (i = 0; i < 10; i++)
			{
				list.AddRange(BitConverter.GetBytes((short)this.dualRateHigh1[i]));
			}
			for (i = 0; i < 10; i++)
			{
				list.AddRange(BitConverter.GetBytes((short)this.dualRateLow1[i]));
			}
			for (i = 0; i < 10; i++)
			{
				list.AddRange(BitConverter.GetBytes((short)this.dualRateHigh2[i]));
			}
			for (i = 0; i < 10; i++)
			{
				list.AddRange(BitConverter.GetBytes((short)this.dualRateLow2[i]));
			}
			for (i = 0; i < 10; i++)
			{
				list.AddRange(BitConverter.GetBytes((short)this.expoHigh[i]));
			}
			for (i = 0; i < 10; i++)
			{
				list.AddRange(BitConverter.GetBytes((short)this.expoLow[i]));
			}
			for (i = 0; i < 10; i++)
			{
				// Only the low byte is kept, so a curve number of 300 is written as 44.
				list.Add((byte)this.assignedCurve[i]);
			}
			return list.ToArray();
		}

		/// <summary>
		/// The buffer must hold at least start + 176 bytes; the return value is the offset just
		/// past this record, e.g. start 10 returns 186, so records packed back to back can be read
		/// in sequence.
		/// </summary>
		public int FromBytes(byte[] bytes, int start)
		{
			int i = 0;
			int offset = start;
			this.analogID = DevIdMap.Int2DevId((int)bytes[offset]);
			offset++;
			this.conditionID = DevIdMap.Int2DevId((int)bytes[offset]);
			offset++;
			this.conditionID1 = DevIdMap.Int2DevId((int)bytes[offset]);
			offset++;
			this.conditionID2 = DevIdMap.Int2DevId((int)bytes[offset]);
			offset++;
			// The mask is read unsigned, while the rate and expo values below are read signed and
			// widened to int, so negative values come back intact.
			this.activePositions = BitConverter.ToUInt16(bytes, offset);
			offset += 2;
			for (i = 0; i < 10; i++)
			{
				this.dualRateHigh[i] = (int)BitConverter.ToInt16(bytes, offset);
				offset += 2;
			}
			for (i = 0; i < 10; i++)
			{
				this.dualRateLow[i] = (int)BitConverter.ToInt16(bytes, offset);
				offset += 2;
			}
			for (i = 0; i < 10; i++)
			{
				this.dualRateHigh1[i] = (int)BitConverter.ToInt16(bytes, offset);
				offset += 2;
			}
			for (i = 0; i < 10; i++)
			{
				this.dualRateLow1[i] = (int)BitConverter.ToInt16(bytes, offset);
				offset += 2;
			}
			for (i = 0; i < 10; i++)
			{
				this.dualRateHigh2[i] = (int)BitConverter.ToInt16(bytes, offset);
				offset += 2;
			}
			for (i = 0; i < 10; i++)
			{
				this.dualRateLow2[i] = (int)BitConverter.ToInt16(bytes, offset);
				offset += 2;
			}
			for (i = 0; i < 10; i++)
			{
				this.expoHigh[i] = (int)BitConverter.ToInt16(bytes, offset);
				offset += 2;
			}
			for (i = 0; i < 10; i++)
			{
				this.expoLow[i] = (int)BitConverter.ToInt16(bytes, offset);
				offset += 2;
			}
			for (i = 0; i < 10; i++)
			{
				this.assignedCurve[i] = (uint)bytes[offset];
				offset++;
			}
			return offset;
		}

		/// <summary>
		/// Copy always builds an IX12_DREXPO, so the cast to the interface cannot fail.
		/// </summary>
		public IDualRateExpo Clone()
		{
			return (IDualRateExpo)this.Copy();
		}

		public DEVID AnalogId
		{
			get
			{
				return this.analogID;
			}
			set
			{
				this.analogID = value;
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

		public DEVID ConditionId1
		{
			get
			{
				return this.conditionID1;
			}
			set
			{
				this.conditionID1 = value;
			}
		}

		public DEVID ConditionId2
		{
			get
			{
				return this.conditionID2;
			}
			set
			{
				this.conditionID2 = value;
			}
		}

		/// <summary>
		/// The setter casts to IX12_OTF, so assigning another IOtf implementation throws
		/// InvalidCastException.
		/// </summary>
		[JsonIgnore]
		public IOtf OtfRatesHigh
		{
			get
			{
				return this.otfIdRatesHigh;
			}
			set
			{
				this.otfIdRatesHigh = (IX12_OTF)value;
			}
		}

		[JsonIgnore]
		public IOtf OtfRatesLow
		{
			get
			{
				return this.otfIdRatesLow;
			}
			set
			{
				this.otfIdRatesLow = (IX12_OTF)value;
			}
		}

		[JsonIgnore]
		public IOtf OtfExpoHigh
		{
			get
			{
				return this.otfIdExpoHigh;
			}
			set
			{
				this.otfIdExpoHigh = (IX12_OTF)value;
			}
		}

		[JsonIgnore]
		public IOtf OtfExpoLow
		{
			get
			{
				return this.otfIdExpoLow;
			}
			set
			{
				this.otfIdExpoLow = (IX12_OTF)value;
			}
		}

		public uint ActivePositions
		{
			get
			{
				return this.activePositions;
			}
			// Only the low 16 bits are stored, so 0x10003 becomes 3.
			set
			{
				this.activePositions = (ushort)value;
			}
		}

		/// <summary>
		/// The getter hands out the live array, so edits by the caller change this object; a
		/// replacement array needs at least ten entries because ToBytes indexes ten.
		/// </summary>
		public int[] DualRateHigh
		{
			get
			{
				return this.dualRateHigh;
			}
			set
			{
				this.dualRateHigh = value;
			}
		}

		public int[] DualRateLow
		{
			get
			{
				return this.dualRateLow;
			}
			set
			{
				this.dualRateLow = value;
			}
		}

		public int[] DualRateHigh1
		{
			get
			{
				return this.dualRateHigh1;
			}
			set
			{
				this.dualRateHigh1 = value;
			}
		}

		public int[] DualRateLow1
		{
			get
			{
				return this.dualRateLow1;
			}
			set
			{
				this.dualRateLow1 = value;
			}
		}

		public int[] DualRateHigh2
		{
			get
			{
				return this.dualRateHigh2;
			}
			set
			{
				this.dualRateHigh2 = value;
			}
		}

		public int[] DualRateLow2
		{
			get
			{
				return this.dualRateLow2;
			}
			set
			{
				this.dualRateLow2 = value;
			}
		}

		public int[] ExpoHigh
		{
			get
			{
				return this.expoHigh;
			}
			set
			{
				this.expoHigh = value;
			}
		}

		public int[] ExpoLow
		{
			get
			{
				return this.expoLow;
			}
			set
			{
				this.expoLow = value;
			}
		}

		public uint[] AssignedCurve
		{
			get
			{
				return this.assignedCurve;
			}
			set
			{
				this.assignedCurve = value;
			}
		}

		/// <summary>
		/// The cast is on the array itself, so an array created as IAugment[] throws even when
		/// every element is an IX12_AUGMENT.
		/// </summary>
		[JsonIgnore]
		public IAugment[] Augment
		{
			get
			{
				return this.augment;
			}
			set
			{
				this.augment = (IX12_AUGMENT[])value;
			}
		}

		/// <summary>
		/// Each value read from JSON is given the current value as its fallback, so keys that are
		/// absent leave the field unchanged.
		/// </summary>
		public void Deserialize(JToken obj, bool convert4096)
		{
			if (obj == null)
			{
				return;
			}
			this.AnalogId = JUtils.GetDevId(obj["AnalogId"], this.AnalogId);
			this.ConditionId = JUtils.GetDevId(obj["ConditionId"], this.ConditionId);
			this.ConditionId1 = JUtils.GetDevId(obj["ConditionId1"], this.ConditionId1);
			this.ConditionId2 = JUtils.GetDevId(obj["ConditionId2"], this.ConditionId2);
			this.ActivePositions = JUtils.GetUIntVal(obj["ActivePositions"], this.ActivePositions);
			// The explicit cast throws InvalidCastException if the key holds something other than
			// a JSON array; a missing key yields null and the block is skipped.
			JArray jarray = (JArray)obj["DualRateHigh"];
			if (jarray != null)
			{
				// Longer JSON arrays are cut to the array length and shorter ones update only the
				// leading entries, e.g. three items set indices 0 to 2 and leave 3 to 9 as they
				// were.
				int count = Math.Min(jarray.Count, this.DualRateHigh.Length);
				for (int i = 0; i < count; i++)
				{
					this.DualRateHigh[i] = JUtils.GetIntVal(jarray[i], this.DualRateHigh[i]);
				}
			}
			jarray = (JArray)obj["DualRateLow"];
			if (jarray != null)
			{
				int count = Math.Min(jarray.Count, this.DualRateLow.Length);
				for (int i = 0; i < count; i++)
				{
					this.DualRateLow[i] = JUtils.GetIntVal(jarray[i], this.DualRateLow[i]);
				}
			}
			jarray = (JArray)obj["DualRateHigh1"];
			if (jarray != null)
			{
				int count = Math.Min(jarray.Count, this.DualRateHigh1.Length);
				for (int i = 0; i < count; i++)
				{
					this.DualRateHigh1[i] = JUtils.GetIntVal(jarray[i], this.DualRateHigh1[i]);
				}
			}
			jarray = (JArray)obj["DualRateLow1"];
			if (jarray != null)
			{
				int count = Math.Min(jarray.Count, this.DualRateLow1.Length);
				for (int i = 0; i < count; i++)
				{
					this.DualRateLow1[i] = JUtils.GetIntVal(jarray[i], this.DualRateLow1[i]);
				}
			}
			jarray = (JArray)obj["DualRateHigh2"];
			if (jarray != null)
			{
				int count = Math.Min(jarray.Count, this.DualRateHigh2.Length);
				for (int i = 0; i < count; i++)
				{
					this.DualRateHigh2[i] = JUtils.GetIntVal(jarray[i], this.DualRateHigh2[i]);
				}
			}
			jarray = (JArray)obj["DualRateLow2"];
			if (jarray != null)
			{
				int count = Math.Min(jarray.Count, this.DualRateLow2.Length);
				for (int i = 0; i < count; i++)
				{
					this.DualRateLow2[i] = JUtils.GetIntVal(jarray[i], this.DualRateLow2[i]);
				}
			}
			jarray = (JArray)obj["ExpoHigh"];
			if (jarray != null)
			{
				int count = Math.Min(jarray.Count, this.ExpoHigh.Length);
				for (int i = 0; i < count; i++)
				{
					this.ExpoHigh[i] = JUtils.GetIntVal(jarray[i], this.ExpoHigh[i]);
				}
			}
			jarray = (JArray)obj["ExpoLow"];
			if (jarray != null)
			{
				int count = Math.Min(jarray.Count, this.ExpoLow.Length);
				for (int i = 0; i < count; i++)
				{
					this.ExpoLow[i] = JUtils.GetIntVal(jarray[i], this.ExpoLow[i]);
				}
			}
			jarray = (JArray)obj["AssignedCurve"];
			if (jarray != null)
			{
				int count = Math.Min(jarray.Count, this.AssignedCurve.Length);
				for (int i = 0; i < count; i++)
				{
					this.AssignedCurve[i] = JUtils.GetUIntVal(jarray[i], this.AssignedCurve[i]);
				}
			}
		}

		private DEVID analogID;

		private DEVID conditionID;

		private DEVID conditionID1;

		private DEVID conditionID2;

		private ushort activePositions = 0;

		private int[] dualRateHigh = new int[10];

		private int[] dualRateLow = new int[10];

		private int[] dualRateHigh1 = new int[10];

		private int[] dualRateLow1 = new int[10];

		private int[] dualRateHigh2 = new int[10];

		private int[] dualRateLow2 = new int[10];

		private int[] expoHigh = new int[10];

		private int[] expoLow = new int[10];

		private uint[] assignedCurve = new uint[10];

		/// <summary>
		/// These OTF objects are not written by ToBytes or Deserialize, and only change through
		/// their setters.
		/// </summary>
		private IX12_OTF otfIdRatesHigh = new IX12_OTF();

		private IX12_OTF otfIdRatesLow = new IX12_OTF();

		private IX12_OTF otfIdExpoHigh = new IX12_OTF();

		private IX12_OTF otfIdExpoLow = new IX12_OTF();

		private IX12_AUGMENT[] augment = new IX12_AUGMENT[10];
	}
}
