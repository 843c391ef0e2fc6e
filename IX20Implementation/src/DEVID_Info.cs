/*
 * Holds fixed integer index and count constants for device ids, and turns a DEVID value into the
 * name of its enum member.
 */
using System;
using IXInterface.Constants;
using System.Diagnostics.Contracts;


namespace IX20Implementation
{
    public class DEVID_Info
    {
        #region STATICS
        public const int ID_ANALOG_INDEX = 16;
        public const int ID_SWITCH_INDEX = 29;
        public const int ID_TRIM_INDEX = 12;
        public const int ID_SOFTSW_INDEX = 13;

        public const int ID_SPECIAL_ANALOG_CHANNELS = 2;

        public const int ID_TOUCH_INDEX = 53;


        public static string IdName(DEVID devId)
        {
            // Enum.GetName returns null when devId matches no named member, such as a raw cast
            // value.
            return Enum.GetName(typeof(DEVID), devId);
        }
        #endregion
    }
}
