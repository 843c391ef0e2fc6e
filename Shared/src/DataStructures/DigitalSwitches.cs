/*
 * Records which switch-assignable features, each with an index, are assigned to one digital switch
 * identified by a DEVID.
 */
using System;
using System.Collections.Generic;
using IXInterface.Constants;

namespace Shared.DataStructures
{
    public class DigitalSwitchMappingRecord
    {
        public SwitchAssignableFeatures Feature;
        public int Index;

        public DigitalSwitchMappingRecord(SwitchAssignableFeatures feature, int index)
        {
            this.Feature = feature;
            this.Index = index;
        }
    }

    public class DigitalSwitchMapping
    {
        public DEVID Id;
        public List<DigitalSwitchMappingRecord> Assignments;


        public DigitalSwitchMapping(DEVID id)
        {
            Id = id;
            Assignments = new List<DigitalSwitchMappingRecord>();
        }

        /// <summary>
        /// Compares the feature only and ignores Index, scanning the list in order; an empty
        /// Assignments list gives false, and one matching record is enough for true.
        /// </summary>
        public bool Contains(SwitchAssignableFeatures feature)
        {
            for (int i = 0; i < Assignments.Count; i++)
            {
                if (Assignments[i].Feature.Equals(feature))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
