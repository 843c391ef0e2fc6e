/*
 * Holds a programmable mix and converts it to and from a byte record. The record holds four
 * single-byte device ids, two 16-bit values, an embedded 8-byte combo switch, one curve and a
 * 16-byte name. ToBytes and FromBytes follow that order and hand the combo and curve sections to
 * those objects, each of which returns where it stopped. Copy and Clone rebuild an instance from
 * the bytes. The assigned-curve and speed arrays and the two OTF objects have no place in the
 * layout, so they come back at their defaults. Deserialize sets the same fields from JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;

namespace IX12Implementation.CpStructs
{
    public class IX12_PMIX : ICPStruct, IPMix
    {
        private DEVID analogID;
        private DEVID conditionID;
        private DEVID trimID;
        private IX12_COMBOSW combo = new IX12_COMBOSW();
        private DEVID outChan;
        private UInt32[] assignedCurve = new UInt32[10];
        private UInt32[] speed = new UInt32[10];
        private string mixName = String.Empty;
        private UInt16 activePositions;
        private UInt16 spare;
        private IX12_OTF otfIdY0 = new IX12_OTF();
        private IX12_OTF otfIdY2 = new IX12_OTF();

        /// <summary>
        /// The interface exposes curves as an array, but this record's byte layout holds a single
        /// curve, and only element 0 is written and read.
        /// </summary>
        private IX12_CURVE[] _curveArray;

        /// <summary>
        /// Element 0 must be filled here because ToBytes, FromBytes and Deserialize use it without
        /// a null check.
        /// </summary>
        public IX12_PMIX()
        {
            _curveArray = new IX12_CURVE[1];
            _curveArray[0] = new IX12_CURVE();
        }

        #region ICPStruct
        public Int32 NumBytes()
        {
            return 62;
        }

        public ICPStruct Copy()
        {
            IX12_PMIX rval = new IX12_PMIX();
            rval.FromBytes(this.ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<Byte> rval = new List<byte>
            {
                ((byte)DevIdMap.DevId2Int(this.analogID)), 
                ((byte)DevIdMap.DevId2Int(this.conditionID)),
                ((byte)DevIdMap.DevId2Int(this.trimID)),
                ((byte)DevIdMap.DevId2Int(this.outChan)),
            };
            // Each value takes two bytes in host byte order through BitConverter. Spare is carried
            // so that bytes read in can be written back unchanged.
            rval.AddRange(BitConverter.GetBytes(this.activePositions));
            rval.AddRange(BitConverter.GetBytes(this.spare));
            rval.AddRange(this.combo.ToBytes());
            rval.AddRange(this._curveArray[0].ToBytes());
            // The name always occupies a fixed 16-byte slot through CpSupportUtils.StringToBytes.
            rval.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            return rval.ToArray();
        }

        public Int32 FromBytes(Byte[] bytes, Int32 start)
        {
            Int32 idx = start;
            this.analogID = DevIdMap.Int2DevId(bytes[idx]);
            idx++;
            this.conditionID = DevIdMap.Int2DevId(bytes[idx]);
            idx++;
            this.trimID = DevIdMap.Int2DevId(bytes[idx]);
            idx++;
            this.outChan = DevIdMap.Int2DevId(bytes[idx]);
            idx++;
            this.activePositions = BitConverter.ToUInt16(bytes, idx);
            idx += 2;
            this.spare = BitConverter.ToUInt16(bytes, idx);
            idx += 2;
            // Combo and curve each return the index after their own bytes, so the name offset
            // follows from their sizes rather than from a constant here.
            idx = combo.FromBytes(bytes, idx);
            idx = this._curveArray[0].FromBytes(bytes, idx);
            var cName = new char[16];
            for (Int32 x = 0; x < 16; x++)
            {
                // Each byte becomes one char directly, so the name is read as single-byte
                // characters.
                cName[x] = (char)bytes[idx + x];
            }
            // All null characters are removed, not just trailing padding; "AB" followed by 14 zero
            // bytes reads back as "AB". The returned index points past the whole 16-byte slot.
            this.MixName = new String(cName.Where(c => c != '\0').ToArray());
            return idx + 16;
        }

        public IPMix Clone()
        {
            return (IPMix)Copy();
        }
        #endregion

        #region PMix
        public DEVID AnalogId
        {
            get { return this.analogID; }
            set { this.analogID = value; }
        }

        public DEVID ConditionId
        {
            get { return this.conditionID; }
            set { this.conditionID = value; }
        }

        public DEVID TrimId
        {
            get { return this.trimID; }
            set { this.trimID = value; }
        }

        public DEVID OutChan
        {
            get { return this.outChan; }
            set { this.outChan = value; }
        }

        public UInt32 ActivePositions
        {
            get { return this.activePositions; }
            set { this.activePositions = (UInt16)value; }
        }

        [JsonIgnore]
        public IOtf OtfY0
        {
            get { return this.otfIdY0; }
            set { this.otfIdY0 = (IX12_OTF)value; }
        }

        [JsonIgnore]
        public IOtf OtfY2
        {
            get { return this.otfIdY2; }
            set { this.otfIdY2 = (IX12_OTF)value; }
        }

        public String MixName
        {
            get { return this.mixName; }
            set { this.mixName=value; }
        }

        [JsonIgnore]
        public UInt32[] AssignedCurve
        {
            get { return this.assignedCurve; }
            set { this.assignedCurve = value; }
        }

        public IComboSwitch Combo
        {
            get { return this.combo; }
            set
            {
                this.combo = (IX12_COMBOSW)value;
            }
        }

        public ICurve[] Curve
        {
            get
            {
                return this._curveArray;
            }
            // The cast throws InvalidCastException for an array of another ICurve type. The new
            // array replaces the one built by the constructor, and ToBytes still reads only its
            // first element.
            set { this._curveArray = (IX12_CURVE[])value; }
        }

        public UInt32[] Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        /// <summary>
        /// A null token is ignored, and missing keys keep their current values. AssignedCurve,
        /// Speed and the OTF objects are not read here.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
                return;

            this.AnalogId = JUtils.GetDevId(obj["AnalogId"], this.AnalogId);
            this.ConditionId = JUtils.GetDevId(obj["ConditionId"], this.ConditionId);
            this.TrimId = JUtils.GetDevId(obj["TrimId"], this.TrimId);
            this.OutChan = JUtils.GetDevId(obj["OutChan"], this.OutChan);
            this.ActivePositions = JUtils.GetUIntVal(obj["ActivePositions"], this.ActivePositions); 
            this.MixName = JUtils.GetString(obj["MixName"], this.MixName);

            this.combo.Deserialize(obj["Combo"], convert4096);
            JArray arr = (JArray)obj["Curve"];
            if (arr != null)
            {
                // Only as many JSON curves as there are array slots are applied. With the default
                // single slot, extra entries are ignored, and a shorter JSON array leaves later
                // curves as they were.
                var cnt = Math.Min(arr.Count, this._curveArray.Length);
                for (int x = 0; x < cnt; x++)
                {
                    this._curveArray[x].Deserialize(arr[x], convert4096);
                }
            }

        }
        #endregion
    }
}
