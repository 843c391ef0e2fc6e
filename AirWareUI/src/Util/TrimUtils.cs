/*
 * Converts a trim between three forms: a physical trim number byte, a device ID from
 * Constants.DEVID, and a Trim enum value. Physical numbers 4 to 7 map straight onto four fixed
 * device IDs. Numbers 0 to 3 are looked up in a static table, in the rows chosen by the shared
 * StickMode and CrossedTrims settings. The Trim-based methods chain a switch converter with the
 * byte and DEVID methods, so every conversion passes through a DEVID. A table lookup that finds no
 * row is caught and gives 0 instead of throwing.
 */
using System;
using System.Linq;
using IXInterface;
using Constants = IXInterface.Constants;
using Shared;
using Shared.DataStructures;

namespace AirWare.UI.Util
{
    /// <summary>
    /// One row of the table that maps a physical trim to a logical trim for a given stick mode and
    /// crossed-trim setting.
    /// </summary>
    public class STRU_TRIM_LOOKUP
    {
        /// <summary>
        /// txMode and crossTrim pick a group of four rows, matched against TrimUtils.StickMode and
        /// TrimUtils.CrossedTrims. trimNumber is the physical index 0 to 3 within that group, and
        /// logicalTrim is the device ID it maps to.
        /// </summary>
        public byte txMode;
        public byte crossTrim;
        public byte trimNumber;
        public Constants.DEVID logicalTrim;
    }

    /// <summary>
    /// All members are static. Results therefore depend on whatever StickMode and CrossedTrims hold
    /// when a call runs, and a change to either affects every later mapping in all callers.
    /// </summary>
    public class TrimUtils
    {
        /// <summary>
        /// These two statics select the table row group for every mapping call; they default to
        /// mode 1 with uncrossed trims.
        /// </summary>
        public static byte StickMode { get; set; } = 1;
        /// <summary>
        /// Only 0 and 1 appear in the table. Any other value finds no row, so physical trims 0 to 3
        /// then map to DEVID 0.
        /// </summary>
        public static byte CrossedTrims { get; set; } = 0;


        /// <summary>
        /// Values 0-3 are resolved through trimLookup, while 4-7 map to fixed IDs whatever the
        /// stick mode.
        /// </summary>
        public const byte TRIM_NORMALIZE_LV = 0;
        public const byte TRIM_NORMALIZE_LH = 1;
        public const byte TRIM_NORMALIZE_RV = 2;
        public const byte TRIM_NORMALIZE_RH = 3;
        public const byte TRIM_NORMALIZE_L = 4;
        public const byte TRIM_NORMALIZE_R = 5;
        public const byte TRIM_NORMALIZE_L_HOR = 6;
        public const byte TRIM_NORMALIZE_R_HOR = 7;

        /// <summary>
        /// Each (txMode, crossTrim) pair must list trim numbers 0-3 exactly once, because First
        /// returns the first match. Only txMode 0-3 and crossTrim 0/1 exist.
        /// </summary>
        private static STRU_TRIM_LOOKUP[] trimLookup = new STRU_TRIM_LOOKUP[] {
            new STRU_TRIM_LOOKUP() { txMode = 0, crossTrim = 0, trimNumber = 0, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RV },
            new STRU_TRIM_LOOKUP() { txMode = 0, crossTrim = 0, trimNumber = 1, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RH },
            new STRU_TRIM_LOOKUP() { txMode = 0, crossTrim = 0, trimNumber = 2, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LV },
            new STRU_TRIM_LOOKUP() { txMode = 0, crossTrim = 0, trimNumber = 3, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LH },

            new STRU_TRIM_LOOKUP() { txMode = 0, crossTrim = 1, trimNumber = 0, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LV },
            new STRU_TRIM_LOOKUP() { txMode = 0, crossTrim = 1, trimNumber = 1, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LH },
            new STRU_TRIM_LOOKUP() { txMode = 0, crossTrim = 1, trimNumber = 2, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RV },
            new STRU_TRIM_LOOKUP() { txMode = 0, crossTrim = 1, trimNumber = 3, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RH },

            new STRU_TRIM_LOOKUP() { txMode = 1, crossTrim = 0, trimNumber = 0, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LV },
            new STRU_TRIM_LOOKUP() { txMode = 1, crossTrim = 0, trimNumber = 1, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RH },
            new STRU_TRIM_LOOKUP() { txMode = 1, crossTrim = 0, trimNumber = 2, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RV },
            new STRU_TRIM_LOOKUP() { txMode = 1, crossTrim = 0, trimNumber = 3, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LH },

            new STRU_TRIM_LOOKUP() { txMode = 1, crossTrim = 1, trimNumber = 0, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RV },
            new STRU_TRIM_LOOKUP() { txMode = 1, crossTrim = 1, trimNumber = 1, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LH },
            new STRU_TRIM_LOOKUP() { txMode = 1, crossTrim = 1, trimNumber = 2, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LV },
            new STRU_TRIM_LOOKUP() { txMode = 1, crossTrim = 1, trimNumber = 3, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RH },

            new STRU_TRIM_LOOKUP() { txMode = 2, crossTrim = 0, trimNumber = 0, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RV },
            new STRU_TRIM_LOOKUP() { txMode = 2, crossTrim = 0, trimNumber = 1, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LH },
            new STRU_TRIM_LOOKUP() { txMode = 2, crossTrim = 0, trimNumber = 2, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LV },
            new STRU_TRIM_LOOKUP() { txMode = 2, crossTrim = 0, trimNumber = 3, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RH },

            new STRU_TRIM_LOOKUP() { txMode = 2, crossTrim = 1, trimNumber = 0, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LV },
            new STRU_TRIM_LOOKUP() { txMode = 2, crossTrim = 1, trimNumber = 1, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RH },
            new STRU_TRIM_LOOKUP() { txMode = 2, crossTrim = 1, trimNumber = 2, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RV },
            new STRU_TRIM_LOOKUP() { txMode = 2, crossTrim = 1, trimNumber = 3, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LH },

            new STRU_TRIM_LOOKUP() { txMode = 3, crossTrim = 0, trimNumber = 0, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LV },
            new STRU_TRIM_LOOKUP() { txMode = 3, crossTrim = 0, trimNumber = 1, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LH },
            new STRU_TRIM_LOOKUP() { txMode = 3, crossTrim = 0, trimNumber = 2, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RV },
            new STRU_TRIM_LOOKUP() { txMode = 3, crossTrim = 0, trimNumber = 3, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RH },

            new STRU_TRIM_LOOKUP() { txMode = 3, crossTrim = 1, trimNumber = 0, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RV },
            new STRU_TRIM_LOOKUP() { txMode = 3, crossTrim = 1, trimNumber = 1, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_RH },
            new STRU_TRIM_LOOKUP() { txMode = 3, crossTrim = 1, trimNumber = 2, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LV },
            new STRU_TRIM_LOOKUP() { txMode = 3, crossTrim = 1, trimNumber = 3, logicalTrim = Constants.DEVID.TELE_DEVICE_TRIM_LH }
        };

        #region Trim Mapping Methods
        /// <summary>
        /// The fixed trims 4 to 7 are tested first, and only other numbers reach the table. For
        /// example, with StickMode 1 and CrossedTrims 0, trimNumber 1 matches the row {1, 0, 1} and
        /// gives TELE_DEVICE_TRIM_RH. trimNumber 5 gives TELE_DEVICE_TRIM_RIGHT whatever the mode.
        /// </summary>
        public static Constants.DEVID MapPhysicalToLogicalDevId(byte trimNumber)
		{
            Constants.DEVID devId = 0;

            try
            {
                // These four branches compare against the constants directly, so their results
                // ignore StickMode and CrossedTrims.
                if (trimNumber == TRIM_NORMALIZE_L)
                {
                    // TRB Horizontal if on Left Stick Only
                    devId = Constants.DEVID.TELE_DEVICE_TRIM_LEFT;
                }
                else if (trimNumber == TRIM_NORMALIZE_R)
                {
                    // TRB Horizontal if on Right Stick Only
                    devId = Constants.DEVID.TELE_DEVICE_TRIM_RIGHT;
                }
                else if (trimNumber == TRIM_NORMALIZE_L_HOR)
                {
                    // TRA Horizontal 
                    devId = Constants.DEVID.TELE_DEVICE_TRIM_LA;
                }
                else if (trimNumber == TRIM_NORMALIZE_R_HOR)
                {
                    // TRB Horizontal
                    devId = Constants.DEVID.TELE_DEVICE_TRIM_RA;
                }
                else
                {
                    // If no row matches, for example StickMode 4 or trimNumber 8, First throws,
                    // and the method returns DEVID 0.
                    STRU_TRIM_LOOKUP trimLookupObj = trimLookup.First(item => item.txMode == StickMode && item.crossTrim == CrossedTrims && item.trimNumber == trimNumber);
                    devId = trimLookupObj.logicalTrim;
                }
            }   catch ( System.Exception)
            {
               // Just fall through and set the tr DevID value to 0.
            }

            return devId;
		}

		/// <summary>
		/// Reverses MapPhysicalToLogicalDevId. In every (txMode, crossTrim) group, the four rows
		/// name LV, LH, RV and RH once each. So for 0 to 3 the round trip returns the starting
		/// number. For example, StickMode 2 with CrossedTrims 1 maps TELE_DEVICE_TRIM_RV back to
		/// trim number 2, the row {2, 1, 2}.
		/// </summary>
		public static byte MapLogicalDevIdToPhysical(Constants.DEVID devId)
		{
            // A DEVID with no fixed branch and no row in the current group makes First throw. The
            // catch then leaves this at 0, which is also the value of TRIM_NORMALIZE_LV.
            byte trimNumber = 0;

            try
            {
                if (devId == Constants.DEVID.TELE_DEVICE_TRIM_LEFT)
                {
                    // TRB Horizontal if on Left Stick Only
                    trimNumber = TRIM_NORMALIZE_L;
                }
                else if (devId == Constants.DEVID.TELE_DEVICE_TRIM_RIGHT)
                {
                    // TRB Horizontal if on Right Stick Only
                    trimNumber = TRIM_NORMALIZE_R;
                }
                else if (devId == Constants.DEVID.TELE_DEVICE_TRIM_LA)
                {
                    // TRA Horizontal
                    trimNumber = TRIM_NORMALIZE_L_HOR;
                }
                else if (devId == Constants.DEVID.TELE_DEVICE_TRIM_RA)
                {
                    // TRB Horizontal
                    trimNumber = TRIM_NORMALIZE_R_HOR;
                }
                else
                {
                    // In the reverse lookup, a pair that lists one logical trim twice (mode 1
                    // crossed has RH at 1 and 3) returns the lower trim number, and a trim that
                    // pair never lists returns 0.
                    STRU_TRIM_LOOKUP trimLookupObj = trimLookup.First(item => item.txMode == StickMode && item.crossTrim == CrossedTrims && item.logicalTrim == devId);
                    trimNumber = trimLookupObj.trimNumber;
                }

            }   catch ( Exception )
            {
                // Don't do anything
			}

            return trimNumber;
		}

		public static Trim MapPhysicalToLogicalTrim(byte trimNumber)
		{
			// An unmapped trim number gives DEVID 0, which MapDevIdToTrim turns into Trim 0.
			return MapDevIdToTrim(MapPhysicalToLogicalDevId(trimNumber));

		}
		/// <summary>
		/// Converts Trim to DEVID, then DEVID to a physical number, using the current StickMode and
		/// CrossedTrims. A Trim outside the MapTrimToDevId switch goes into the reverse lookup as
		/// DEVID 0.
		/// </summary>
		public static byte MapLogicalTrimToPhysical(Trim trimId)
		{
			return MapLogicalDevIdToPhysical(MapTrimToDevId(trimId));
		}

		/// <summary>
		/// This switch and the one in MapDevIdToTrim pair the same eight values in opposite
		/// directions. Converting one way and then back returns the input for those eight.
		/// </summary>
		public static Constants.DEVID MapTrimToDevId(Trim trimId)
		{
			// Trim values not listed in the switch return 0.
			Constants.DEVID id = 0;
			switch (trimId)
			{
				case Trim.RevE_TRA_TRIM_L_V:
					id= Constants.DEVID.TELE_DEVICE_TRIM_LV; break;
				case Trim.RevE_TRA_TRIM_L_H:
					id= Constants.DEVID.TELE_DEVICE_TRIM_LH; break;
				case Trim.RevE_TRA_TRIM_R_V:
					id= Constants.DEVID.TELE_DEVICE_TRIM_RV; break;
				case Trim.RevE_TRA_TRIM_R_H:
					id= Constants.DEVID.TELE_DEVICE_TRIM_RH; break;
				case Trim.RevE_TRA_TRIM_L:
					id= Constants.DEVID.TELE_DEVICE_TRIM_LEFT; break;
				case Trim.RevE_TRA_TRIM_R:
					id= Constants.DEVID.TELE_DEVICE_TRIM_RIGHT; break;
				case Trim.RevE_TRA_TRIM_L_A:
					id= Constants.DEVID.TELE_DEVICE_TRIM_LA; break;
				case Trim.RevE_TRA_TRIM_R_A:
					id= Constants.DEVID.TELE_DEVICE_TRIM_RA; break;
			}
			return id;
		}

		/// <summary>
		/// Any DEVID outside the eight cases gives Trim 0. That includes the 0 that
		/// MapPhysicalToLogicalDevId returns when its lookup fails.
		/// </summary>
		public static Trim MapDevIdToTrim(Constants.DEVID devId)
		{
			Trim id = 0;
			switch (devId)
			{
				case Constants.DEVID.TELE_DEVICE_TRIM_LV:
					id= Trim.RevE_TRA_TRIM_L_V; break;
				case Constants.DEVID.TELE_DEVICE_TRIM_LH:
					id= Trim.RevE_TRA_TRIM_L_H; break;
				case Constants.DEVID.TELE_DEVICE_TRIM_RV:
					id= Trim.RevE_TRA_TRIM_R_V; break;
				case Constants.DEVID.TELE_DEVICE_TRIM_RH:
					id= Trim.RevE_TRA_TRIM_R_H; break;
				case Constants.DEVID.TELE_DEVICE_TRIM_LEFT:
					id= Trim.RevE_TRA_TRIM_L; break;
				case Constants.DEVID.TELE_DEVICE_TRIM_RIGHT:
					id= Trim.RevE_TRA_TRIM_R; break;
				case Constants.DEVID.TELE_DEVICE_TRIM_LA:
					id= Trim.RevE_TRA_TRIM_L_A; break;
				case Constants.DEVID.TELE_DEVICE_TRIM_RA:
					id = Trim.RevE_TRA_TRIM_R_A; break;
			}
			return id;
		}
        #endregion Mapping methods
    }
}
