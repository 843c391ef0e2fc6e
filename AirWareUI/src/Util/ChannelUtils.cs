/*
 * Builds display labels for servo channels and reads and writes servo settings through the shared
 * Globals.CPCache. GetServo and SaveServo pass an index straight through to that cache, so a servo
 * read with GetServo and then edited is written back with SaveServo. GetServoLabels maps a servo's
 * Name to a short channel label plus two direction prefixes loaded from Android string resources,
 * and swaps the prefixes when the servo is reversed.
 */
using Android.Content.Res;
using IXInterface;
using Constants = IXInterface.Constants;
using IXInterface.Model;
using System;
using System.Text;

namespace AirWare.UI.Util

{
    /// <summary>
    /// Holds the result of GetServoLabels; the initial values ("INH" and two empty prefixes) are
    /// what callers get when the servo name matches none of the cases.
    /// </summary>
    public class StickLabels
    {
        public string Name = "INH";
        public string FirstPrefix = String.Empty;
        public string SecondPrefix = String.Empty;
    }

    /// <summary>
    /// Has no state of its own: every servo read and write goes through Globals.CPCache, so changes
    /// are visible to any other code using that cache.
    /// </summary>
    class ChannelUtils {
        /// <summary>
        /// Returns whatever the cache holds at this index; how an out-of-range index is handled is
        /// up to CPCache.
        /// </summary>
        public static IServo GetServo(byte servoIdx) {
            return Globals.CPCache.GetServo(servoIdx);
        }

        /// <summary>
        /// The int index is cast to uint for the cache; a non-negative index such as 3 arrives as
        /// 3u, and a byte index from GetServo always fits.
        /// </summary>
        public static void SaveServo(IServo servo, int servoIdx)
        {
            Globals.CPCache.SetServo(servo, (uint)servoIdx);
        }

        /// <summary>
        /// Needs Resources because the prefixes are localized strings looked up on each call.
        /// </summary>
        public static StickLabels GetServoLabels(Android.Content.Res.Resources resources, IServo servo)
        {
            var returnValue = new StickLabels();

            // Several channel names share one label, so cases fall through in groups; a name not
            // listed skips the switch and keeps the StickLabels defaults.
            switch (servo.Name) {
                case Constants.ChName.IN_TBRK_NRM:
                case Constants.ChName.IN_TMT_THRO:
                case Constants.ChName.IN_RTH_THRO:
                case Constants.ChName.IN_RJX_THRO:
                case Constants.ChName.IN_TMT_2P4G:
                case Constants.ChName.IN_RTH_THRO2:
                case Constants.ChName.IN_RJX_THRO2:
                case Constants.ChName.IN_RTH_THRO3:
                case Constants.ChName.IN_RJX_THRO3:
                    returnValue.Name = "THR";
                    // Only a Reverse value of exactly 1 swaps the order; 0 or any other value
                    // takes the normal branch. For example, a normal THR servo gets
                    // Untranslated_13 first and AirWare_27399_61082 second, and a reversed one
                    // gets them the other way round.
                    if (servo.Reverse == 1) {
                        returnValue.FirstPrefix = resources.GetString(Resource.String.AirWare_27399_61082);
                        returnValue.SecondPrefix = resources.GetString(Resource.String.Untranslated_13);
                    }
                    else {
                        returnValue.FirstPrefix = resources.GetString(Resource.String.Untranslated_13);
                        returnValue.SecondPrefix = resources.GetString(Resource.String.AirWare_27399_61082);
                    }
                    break;
                case Constants.ChName.IN_RUD_RIGHT:
                case Constants.ChName.IN_TMT_RIGHT:
                case Constants.ChName.IN_RJX_RIGHT:
                case Constants.ChName.IN_RUD_RIGHT2:
                case Constants.ChName.IN_RTH_RIGHT2:
                case Constants.ChName.IN_RJX_RIGHT2:
                case Constants.ChName.IN_RUD_RIGHT3:
                case Constants.ChName.IN_RTH_RIGH3:
                case Constants.ChName.IN_RJX_RIGHT3:
                    // AIL and RUD use the same resource pair in the same order, so they differ
                    // only in Name.
                    returnValue.Name = "AIL";
                    if (servo.Reverse == 1) {
                        returnValue.FirstPrefix = resources.GetString(Resource.String.AirWare_20464_25393);
                        returnValue.SecondPrefix = resources.GetString(Resource.String.AirWare_20465_25398);
                    }
                    else {
                        returnValue.FirstPrefix = resources.GetString(Resource.String.AirWare_20465_25398);
                        returnValue.SecondPrefix = resources.GetString(Resource.String.AirWare_20464_25393);
                    }
                    break;
                case Constants.ChName.IN_RUD_LEFT:
                case Constants.ChName.IN_TMT_LEFT:
                case Constants.ChName.IN_RJX_LEFT:
                    returnValue.Name = "RUD";
                    if (servo.Reverse == 1) {
                        returnValue.FirstPrefix = resources.GetString(Resource.String.AirWare_20464_25393);
                        returnValue.SecondPrefix = resources.GetString(Resource.String.AirWare_20465_25398);
                    }
                    else {
                        returnValue.FirstPrefix = resources.GetString(Resource.String.AirWare_20465_25398);
                        returnValue.SecondPrefix = resources.GetString(Resource.String.AirWare_20464_25393);
                    }
                    break;
                case Constants.ChName.IN_RTH_BACK:
                case Constants.ChName.IN_RTH_BACK2:
                case Constants.ChName.IN_RTH_BACK3:
                    // ELE and FLP likewise share one resource pair and reversal rule; only Name
                    // tells them apart.
                    returnValue.Name = "ELE";
                    if (servo.Reverse == 1) {
                        returnValue.FirstPrefix = resources.GetString(Resource.String.AirWare_17187_14567);
                        returnValue.SecondPrefix = resources.GetString(Resource.String.AirWare_17186_14562);
                    }
                    else {
                        returnValue.FirstPrefix = resources.GetString(Resource.String.AirWare_17186_14562);
                        returnValue.SecondPrefix = resources.GetString(Resource.String.AirWare_17187_14567);
                    }
                    break;
                case Constants.ChName.IN_RTH_FRONT:
                case Constants.ChName.IN_RTH_FRONT2:
                case Constants.ChName.IN_RTH_FRONT3:
                    returnValue.Name = "FLP";
                    if (servo.Reverse == 1) {
                        returnValue.FirstPrefix = resources.GetString(Resource.String.AirWare_17187_14567);
                        returnValue.SecondPrefix = resources.GetString(Resource.String.AirWare_17186_14562);
                    }
                    else {
                        returnValue.FirstPrefix = resources.GetString(Resource.String.AirWare_17186_14562);
                        returnValue.SecondPrefix = resources.GetString(Resource.String.AirWare_17187_14567);
                    }
                    break;
            }

            // A new StickLabels is built per call, so a caller can change the returned fields
            // without affecting other callers.
            return returnValue;
        }




    }
}
