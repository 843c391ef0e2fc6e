/*
 * Tracks which Otf function, with an item index, each of four virtual knobs carries, and which of
 * two sub-functions of it are active. Assign tags a free knob and turns a sub-function on. Clear
 * turns one off, and once both are off the knob's record returns to NotAssigned with index 0.
 * GetTrimmerAssigned answers the reverse question, finding the knob that holds a given function,
 * sub-function and index.
 */
using System;
using System.Collections.Generic;
using IXInterface.Constants;

namespace Shared.DataStructures
{
    public class OtfMappingTable
    {
        /// <summary>
        /// Only the four knob ids added here are keys; Assign, IsAvailable, GetAssignment and
        /// GetIndex index it directly and throw KeyNotFoundException for any other id, while Clear
        /// and IsAssigned return false.
        /// </summary>
        public Dictionary<DEVID, Record> Mapping;

        public OtfMappingTable()
        {
            Mapping = new Dictionary<DEVID, Record>
            {
                { DEVID.ID_VIRTUAL_LEFT_KNOB_ANA, new Record() },
                { DEVID.ID_VIRTUAL_LEFT_KNOB, new Record() },
                { DEVID.ID_VIRTUAL_RIGHT_KNOB_ANA, new Record() },
                { DEVID.ID_VIRTUAL_RIGHT_KNOB, new Record() }
            };
        }

        /// <summary>
        /// Does nothing if the knob holds another function or index. Example: Assign(f, 1, 3, id)
        /// on a free knob tags f with index 3 and sets flag 1; a later Assign(f, 0, 3, id) also
        /// sets flag 0. subFunction must be 0 or 1, since it indexes a two-element array.
        /// </summary>
        public void Assign(OtfFunction function, uint subFunction, uint index, DEVID id)
        {
            if (IsAvailable(id, function, index))
            {
                Mapping[id].Tag(function, index);
                Mapping[id].SetSubFunction(subFunction, true);
            }
        }

        /// <summary>
        /// The second Clear always leaves both flags off, so the record ends reset whatever was
        /// active.
        /// </summary>
        public void Reset(DEVID id)
        {
            Clear(id, 0);
            Clear(id, 1);
        }

        /// <summary>
        /// True only when this call leaves both flags off and the record reset; false for an
        /// unknown id.
        /// </summary>
        public bool Clear(DEVID id, uint subFunction)
        {
            bool retVal = false;
            if (Mapping.ContainsKey(id))
            {
                retVal = Mapping[id].SetSubFunction(subFunction, false);
            }
            return retVal;
        }

        public bool IsAvailable(DEVID id, OtfFunction function, uint index)
        {
            if (Mapping[id].Function == OtfFunction.NotAssigned) return true;

            if (Mapping[id].Function == function && Mapping[id].Index == index) return true;

            return false;
        }

        public bool IsAssigned(DEVID id)
        {
            bool retVal = false;
            if (Mapping.ContainsKey(id))
            {
                retVal = Mapping[id].Function != OtfFunction.NotAssigned;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the first matching knob in enumeration order, or ID_NULL. A record holding
        /// either stick mix pitch function is compared with index 0 instead of the given index.
        /// </summary>
        public DEVID GetTrimmerAssigned(OtfFunction funcType, uint subFunc, byte index)
        {
            DEVID result = DEVID.ID_NULL;
            foreach (KeyValuePair<DEVID, Record> k in Mapping)
            {
                byte pIndex = index;
                if (k.Value.Function == OtfFunction.StickMixOtPitchToPitch || k.Value.Function == OtfFunction.StickMixOtPitchToCollective)
                {
                    pIndex = 0;
                }
                if (k.Value.Match(funcType, subFunc, pIndex))
                {
                    result = k.Key;
                    break;
                }
            }
            return result;
        }

        public OtfFunction GetAssignment(DEVID id)
        {
            return Mapping[id].Function;
        }

        public uint GetIndex(DEVID id)
        {
            return Mapping[id].Index;
        }

        public void DumpTable()
        {
            SollazaLogger.WriteLine("OtfMappingTable:");
            SollazaLogger.WriteLine("    ID : Function, index, SubFunction[0], SubFunction[1]  ");
            foreach (DEVID key in Mapping.Keys)
            {
                SollazaLogger.WriteLine(
                    string.Format("    {0} : {1},  {2}, {3}, {4}",
                        key, 
                        Mapping[key].Function, 
                        Mapping[key].Index,
                        Mapping[key].SubFunctionActive[0],
                        Mapping[key].SubFunctionActive[1]));
            }
        }

        /// <summary>
        /// Flags are copied element by element, so the copy shares no arrays with this table.
        /// </summary>
        public OtfMappingTable Copy()
        {
            var retVal = new OtfMappingTable();
            foreach (var key in Mapping.Keys)
            {
                retVal.Mapping[key].Function = Mapping[key].Function;
                retVal.Mapping[key].Index = Mapping[key].Index;
                retVal.Mapping[key].SubFunctionActive[0] = Mapping[key].SubFunctionActive[0];
                retVal.Mapping[key].SubFunctionActive[1] = Mapping[key].SubFunctionActive[1];
            }

            return retVal;
        }

        public class Record
        {
            public OtfFunction Function;
            public bool[] SubFunctionActive = new bool[2];
            public uint Index;

            public Record()
            {
                _Reset();
            }

            public void _Reset()
            {
                Function = OtfFunction.NotAssigned;
                SubFunctionActive[0] = false;
                SubFunctionActive[1] = false;
                Index = 0;
            }
            public void Tag(OtfFunction function, uint index)
            {
                Function = function;
                Index = index;
            }

            /// <summary>
            /// Returns true, clearing Function and Index, whenever both flags end up off, even if
            /// they already were.
            /// </summary>
            public bool SetSubFunction(uint subFunction, bool tagged)
            {
                bool retVal = false;
                SubFunctionActive[subFunction] = tagged;
                if (!SubFunctionActive[0] && !SubFunctionActive[1])
                {
                    Function = OtfFunction.NotAssigned;
                    Index = 0;
                    retVal = true;
                }
                return retVal;
            }

            /// <summary>
            /// subFunc 1 selects flag 1; every other value selects flag 0.
            /// </summary>
            public bool Match(OtfFunction funcType, uint subFunc, uint itemIndex)
            {
                bool retVal = false;
                int index = (subFunc == 1) ? 1 : 0;
                if (Function == funcType && 
                    SubFunctionActive[index] && 
                    Index == itemIndex)
                {
                    retVal = true;
                }
                return retVal;
            }
        }
    }
}
