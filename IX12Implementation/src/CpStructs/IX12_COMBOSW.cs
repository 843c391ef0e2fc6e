/*
 * Represents a combination switch as a fixed 8-byte record made of two condition device ids, a
 * relation byte, a spare byte and two 16-bit active-position values. ToBytes and FromBytes write
 * and read these fields in the same order. Copy and Clone build a new instance by a round trip
 * through that byte form. Deserialize fills the same fields from JSON through the typed
 * properties.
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
using System.Text;

namespace IX12Implementation.CpStructs
{
    public class IX12_COMBOSW : ICPStruct, IComboSwitch
    {
        private DEVID conditionID1;
        private DEVID conditionID2;
        private byte relation;
        private byte spare;
        private UInt16 activePositions1;
        private UInt16 activePositions2;

        #region ICPStruct

        public Int32 NumBytes()
        {
            return 8;
        }

        public ICPStruct Copy()
        {
            IX12_COMBOSW rval = new IX12_COMBOSW();
            rval.FromBytes(this.ToBytes(), 0);
            return rval;
        }

        public Byte[] ToBytes()
        {
            // Each device id is narrowed to a single byte, so DevIdMap values above 255 keep only
            // their low 8 bits. The spare byte is carried through as is, so bytes that are read in
            // are written back unchanged.
            List<byte> rval = new List<byte>
            {
                ((byte)DevIdMap.DevId2Int(this.conditionID1)), 
                ((byte)DevIdMap.DevId2Int(this.conditionID2)),
                this.relation,
                this.spare,                
            };
            // BitConverter writes two bytes per UInt16 in host byte order, which places the two
            // values at offsets 4–5 and 6–7.
            rval.AddRange(BitConverter.GetBytes(this.activePositions1));
            rval.AddRange(BitConverter.GetBytes(this.activePositions2));
            return rval.ToArray();
        }

        /// <summary>
        /// Reads exactly 8 bytes from start and returns the index just past them, so a containing
        /// record can continue from there. At least 8 bytes must be available from start, or
        /// BitConverter or the indexer throws.
        /// </summary>
        public Int32 FromBytes(Byte[] bytes, Int32 start)
        {
            Int32 idx = start;
            this.conditionID1 = DevIdMap.Int2DevId(bytes[idx]);
            idx++;
            this.conditionID2 = DevIdMap.Int2DevId(bytes[idx]);
            idx++;
            this.relation = bytes[idx];
            idx++;
            this.spare = bytes[idx];
            idx++;
            this.activePositions1 = BitConverter.ToUInt16(bytes, idx);
            idx += 2;
            this.activePositions2 = BitConverter.ToUInt16(bytes, idx);
            idx += 2;
            return idx;
        }

        public IComboSwitch Clone()
        {
            return (IComboSwitch)Copy();
        }

        public DEVID ConditionId1
        {
            get { return this.conditionID1; }
            set { this.conditionID1 = value; }
        }

        public DEVID ConditionId2
        {
            get { return this.conditionID2; }
            set { this.conditionID2 = value; }
        }

        public UInt32 Relation
        {
            get { return relation; }
            // Only the low byte is kept, so setting 300 stores 44.
            set { relation = (byte)value; }
        }

        public UInt32 ActivePositions1
        {
            get { return this.activePositions1; }
            // The value is truncated to 16 bits, so setting 70000 stores 4464.
            set { this.activePositions1 = (UInt16)value; }
        }

        public UInt32 ActivePositions2
        {
            get { return activePositions2; }
            set { activePositions2 = (UInt16)value; }
        }

        public void Deserialize(JToken obj, Boolean convert4096)
        {
            // A null token leaves every field unchanged. Each key passes the current value as its
            // fallback, so keys left out of the JSON keep their present values. Spare is not read
            // from JSON.
            if (obj == null) return;

            this.ConditionId1 = JUtils.GetDevId(obj["ConditionId1"], this.ConditionId1);
            this.ConditionId2 = JUtils.GetDevId(obj["ConditionId2"], this.ConditionId2);
            this.Relation = JUtils.GetUIntVal(obj["Relation"], this.Relation);
            this.ActivePositions1 = JUtils.GetUIntVal(obj["ActivePositions1"], this.ActivePositions1);
            this.ActivePositions2 = JUtils.GetUIntVal(obj["ActivePositions2"], this.ActivePositions2);
        } 
        #endregion
        
    }
 }
