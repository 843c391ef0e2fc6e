/*
 * Gathers static helpers for an Android transmitter UI. They translate fixed English labels for
 * switches, alerts and flight modes into the device language, read and write transmitter-processor
 * fields for RF, external power and trainer state, persist volume settings, convert screen units,
 * and load or import model images. The two translation dictionaries and CurrentLang are shared
 * static state: the static constructor builds them, and a lookup rebuilds them when asked for a
 * language other than the recorded one. Hardware calls go through Globals.ixCp, and model changes
 * are forwarded to Globals.GlobalModelCache or Globals.CPCache. Image import writes to the path
 * GetInternalImagePath builds, and LoadImage prefers that file over bundled resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.App.Admin;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Net.Wifi;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Analytics;
using Obderex;
using Obderex.Toolbox.StorageInterfaces;
using AirWare.UI.Views;
using AndroidX.Core.Content;
using Square.Picasso;
using ModelLib.GenericModel;
using Android.Graphics.Drawables;
using static ModelLib.GenericModel.ModelUtils;
using System.IO;
using Shared.StorageModels;
using IXInterface.Constants;
using IXInterface;
using IXInterface.CPComms;
using ModelLib;
using ModelLib.Audio_Events;
using ModelLib.Common;
using Shared.DataStructures;

namespace AirWare.UI.Util
{
    public static class Utils
    {
        /// <summary>
        /// Target box in pixels for imported model images; InternalizeImage only downsizes pictures
        /// that are larger than this in both dimensions.
        /// </summary>
        private const int MODEL_IMAGE_WIDTH = 532;
        private const int MODEL_IMAGE_HEIGHT = 328;

        /// <summary>
        /// Maps fixed English labels, used as keys, to strings from the app resources in whatever
        /// language those resources resolve to when the table is filled.
        /// </summary>
        private static Dictionary<string, string> SwitchLangTitleList = null;
        /// <summary>
        /// Same shape for flight mode, door, wheel and sound labels; only FillFlightModeDictionary
        /// fills it and only GetFlightModeLangValue reads it.
        /// </summary>
        private static Dictionary<string, string> ModelLangParametersList = null;

        /// <summary>
        /// Language code last seen by a lookup. Every lookup method shares it, so a change recorded
        /// by one method counts as known to all of them, though each refills only its own
        /// dictionary.
        /// </summary>
        private static string CurrentLang;

        /// <summary>
        /// Field address (group 1, subgroup 16) that IsExtPwrOn and SetExtPwrOn read and write as a
        /// single byte.
        /// </summary>
        private static IFieldData _extPwrFieldData = new FieldDataX { GroupId = 1, SubGroupId = 16 };

        /// <summary>
        /// Runs once before the first use of any member, so Application.Context and its Resources
        /// must already exist. An exception here, such as a repeated key in either fill method,
        /// leaves the type unusable for the rest of the process.
        /// </summary>
        static Utils()
        {
            // Java's default locale gives a short code such as "en"; lookups compare their lang
            // argument with it, ignoring case and surrounding spaces.
            CurrentLang = Java.Util.Locale.Default.Language;
            if (SwitchLangTitleList == null)
            {
                FillSwitchLangValue();
            }
            if (ModelLangParametersList == null)
            {
                FillFlightModeDictionary();
            }
        }

        /// <summary>
        /// Rebuilds the switch table from the current resources; unlike the lookup methods, it
        /// leaves CurrentLang unchanged.
        /// </summary>
        public static void InitializeSwicthDictionary()
        {
            FillSwitchLangValue();
        }

        /// <summary>
        /// Rebuilds the flight mode table from the current resources without touching CurrentLang.
        /// </summary>
        public static void InitializeFlightModeDictionary()
        {
            FillFlightModeDictionary();
        }

        /// <summary>
        /// The new dictionary is assigned before any Add. Dictionary.Add throws ArgumentException
        /// on a repeated key, so a duplicate would leave the field holding a partly filled table.
        /// Every key here must therefore be distinct.
        /// </summary>
        private static void FillSwitchLangValue()
        {
            SwitchLangTitleList = new Dictionary<string, string>();
            // Text comes from the application context's resources, so its language is whatever the
            // app configuration resolves, not the lang argument passed to the lookup methods.
            SwitchLangTitleList.Add("Inhibit", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_16853_13370));
            SwitchLangTitleList.Add("Switch A", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21221_27113));
            SwitchLangTitleList.Add("Switch B", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21222_27118));
            SwitchLangTitleList.Add("Switch C", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21223_27123));
            SwitchLangTitleList.Add("Switch D", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21224_27128));
            SwitchLangTitleList.Add("Switch D2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21229_27154));
            SwitchLangTitleList.Add("Switch E", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21225_27133));
            SwitchLangTitleList.Add("Switch E2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21225_27134));
            SwitchLangTitleList.Add("Switch F", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21226_27138));
            SwitchLangTitleList.Add("Switch G", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21227_27143));
            SwitchLangTitleList.Add("Switch H", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21228_27148));
            SwitchLangTitleList.Add("Switch I", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21229_27153));
            SwitchLangTitleList.Add("Switch J", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21230_27158));
            SwitchLangTitleList.Add("Switch K", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21231_27163));
            SwitchLangTitleList.Add("Switch L", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21232_27168));
            SwitchLangTitleList.Add("Switch M", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21250_27258));
            SwitchLangTitleList.Add("Switch N", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21234_27178));
            SwitchLangTitleList.Add("Switch O", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21235_27183));
            SwitchLangTitleList.Add("Switch P", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21236_27188));
            SwitchLangTitleList.Add("Switch Q", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21237_27193));
            SwitchLangTitleList.Add("Switch R", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21238_27198));
            SwitchLangTitleList.Add("Switch S", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21239_27203));
            // Besides switches, the same table holds stick, trim, alert, channel and timer labels.
            // GetEnumName, StoredAlertText and GetLangValueForSystemSettings all search here.
            SwitchLangTitleList.Add("Always On", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_9912_12291));
            SwitchLangTitleList.Add("Flight Mode", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_32585_101809));
            SwitchLangTitleList.Add("Throttle Stick", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_27446_61787));
            SwitchLangTitleList.Add("Aileron Stick", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_27447_61802));
            SwitchLangTitleList.Add("Elevator Stick", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_27448_61817));
            SwitchLangTitleList.Add("Rudder Stick", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_27449_61832));
            SwitchLangTitleList.Add("Right Knob", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_15471_11124));
            SwitchLangTitleList.Add("Slider A", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30389_76575));
            SwitchLangTitleList.Add("Slider B", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30390_76590));
            SwitchLangTitleList.Add("Trim Left Digital", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_22074_53721));
            SwitchLangTitleList.Add("Trim Left Analog", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_22076_53731));
            SwitchLangTitleList.Add("Trim Right Digital", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_22075_53726));
            SwitchLangTitleList.Add("Trim Right Analog", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_22077_53736));
            SwitchLangTitleList.Add("Trim Left Top Digital", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_22074_53722));
            SwitchLangTitleList.Add("Trim Left Top Analog", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_22076_53732));
            SwitchLangTitleList.Add("Trim Right Top Digital", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_22074_53723));
            SwitchLangTitleList.Add("Trim Right Top Analog", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_22076_53733));
            SwitchLangTitleList.Add("Throttle Out", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_18246_18637));
            SwitchLangTitleList.Add("Spoiler Stick", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_27450_61847));
            SwitchLangTitleList.Add("Combo Switch", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21047_26677));
            SwitchLangTitleList.Add("Tone", Android.App.Application.Context.Resources.GetString(Resource.String.Tone));
            SwitchLangTitleList.Add("Vibe", Android.App.Application.Context.Resources.GetString(Resource.String.Vibe));
            SwitchLangTitleList.Add("ToneVibe", Android.App.Application.Context.Resources.GetString(Resource.String.Tone_Vibe));
            SwitchLangTitleList.Add("Voice", Android.App.Application.Context.Resources.GetString(Resource.String.Voice));
            SwitchLangTitleList.Add("VoiceVibe", Android.App.Application.Context.Resources.GetString(Resource.String.Voice_Vibe));
            SwitchLangTitleList.Add("None", Android.App.Application.Context.Resources.GetString(Resource.String.None));
            SwitchLangTitleList.Add("Inactivity", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30406_76830));
            SwitchLangTitleList.Add("Transmitter Battery Low", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103794));
            SwitchLangTitleList.Add("Aileron", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_20827_26308));
            SwitchLangTitleList.Add("Elevator", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_20824_26293));
            SwitchLangTitleList.Add("Rudder", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_20830_26323));
            SwitchLangTitleList.Add("Throttle", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_7203_10303));
            // "THR" and "Throttle" are separate keys; lookups match whole keys only, so each
            // abbreviation needs its own entry.
            SwitchLangTitleList.Add("THR", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInputThrottle));
            SwitchLangTitleList.Add("Gear", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_7207_10307));
            SwitchLangTitleList.Add("Aux1", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInputWarning_Aux1));
            SwitchLangTitleList.Add("Aux2", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInputWarning_Aux2));
            SwitchLangTitleList.Add("Aux3", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInputWarning_Aux3));
            SwitchLangTitleList.Add("Aux4", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInputWarning_Aux4));
            SwitchLangTitleList.Add("Aux5", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInputWarning_Aux5));
            SwitchLangTitleList.Add("Aux6", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInputWarning_Aux6));
            SwitchLangTitleList.Add("Aux7", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInputWarning_Aux7));
            SwitchLangTitleList.Add("Aux8", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInputWarning_Aux8));
            SwitchLangTitleList.Add("Aux9", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInputWarning_Aux9));
            SwitchLangTitleList.Add("Flap", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_16629_13021));
            SwitchLangTitleList.Add("Center In", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_32038_96589));
            SwitchLangTitleList.Add("Center Out", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_32021_96409));
            SwitchLangTitleList.Add("Under", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInput_Under));
            SwitchLangTitleList.Add("Over", Android.App.Application.Context.Resources.GetString(Resource.String.AnalogInput_Over));
            SwitchLangTitleList.Add("Inh", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_14412_9553));
            SwitchLangTitleList.Add("Throttle High", Android.App.Application.Context.Resources.GetString(Resource.String.Untranslated_22));
            // Timer keys are upper case, but lookups lower-case both sides, so "Timer Start" finds
            // this entry too.
            SwitchLangTitleList.Add("TIMER START", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30417_76995));
            SwitchLangTitleList.Add("TIMER STOP", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30418_77010));
            SwitchLangTitleList.Add("TIMER RESET", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_25075_51315));
            SwitchLangTitleList.Add("TIMER EXPIRED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_25075_51316));
            // StoredAlertText also substitutes this entry inside longer alert texts, not only as a
            // whole title.
            SwitchLangTitleList.Add("TIME REMAINING", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30411_76905));
            SwitchLangTitleList.Add("LAPTIMER EXPIRED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103498));
            SwitchLangTitleList.Add("TIMER 1", Android.App.Application.Context.Resources.GetString(Resource.String.Timer_One));
            SwitchLangTitleList.Add("TIMER 2", Android.App.Application.Context.Resources.GetString(Resource.String.Timer_Two));
        }

        /// <summary>
        /// Follows the same pattern as FillSwitchLangValue: a fresh dictionary is assigned first,
        /// and all keys must be distinct.
        /// </summary>
        private static void FillFlightModeDictionary()
        {
            ModelLangParametersList = new Dictionary<string, string>();
            // Numbered generic names sit beside named modes, so a stored name in either style
            // translates.
            ModelLangParametersList.Add("Flight Mode 1", Android.App.Application.Context.Resources.GetString(Resource.String.Flight_Mode_1_Name));
            ModelLangParametersList.Add("Flight Mode 2", Android.App.Application.Context.Resources.GetString(Resource.String.Flight_Mode_2_Name));
            ModelLangParametersList.Add("Flight Mode 3", Android.App.Application.Context.Resources.GetString(Resource.String.Flight_Mode_3_Name));
            ModelLangParametersList.Add("Flight Mode 4", Android.App.Application.Context.Resources.GetString(Resource.String.Flight_Mode_4_Name));
            ModelLangParametersList.Add("Flight Mode 5", Android.App.Application.Context.Resources.GetString(Resource.String.Flight_Mode_5_Name));
            ModelLangParametersList.Add("Hold", Android.App.Application.Context.Resources.GetString(Resource.String.DisplayFM_H));
            ModelLangParametersList.Add("Normal", Android.App.Application.Context.Resources.GetString(Resource.String.DisplayFM_N));
            ModelLangParametersList.Add("Stunt 1", Android.App.Application.Context.Resources.GetString(Resource.String.DisplayFM_1));
            ModelLangParametersList.Add("Stunt 2", Android.App.Application.Context.Resources.GetString(Resource.String.DisplayFM_2));
            ModelLangParametersList.Add("Stunt 3", Android.App.Application.Context.Resources.GetString(Resource.String.DisplayFM_3));
            ModelLangParametersList.Add("Launch", Android.App.Application.Context.Resources.GetString(Resource.String.SailSpokenFM_1));
            // The bare "Launch" and the lettered "Launch A" and "Launch B" are distinct keys, each
            // with its own resource.
            ModelLangParametersList.Add("Launch A", Android.App.Application.Context.Resources.GetString(Resource.String.FlightMode_1));
            ModelLangParametersList.Add("Launch B", Android.App.Application.Context.Resources.GetString(Resource.String.FlightMode_6));
            ModelLangParametersList.Add("Cruise", Android.App.Application.Context.Resources.GetString(Resource.String.SailSpokenFM_2));
            ModelLangParametersList.Add("Cruise A", Android.App.Application.Context.Resources.GetString(Resource.String.FlightMode_2));
            ModelLangParametersList.Add("Cruise B", Android.App.Application.Context.Resources.GetString(Resource.String.FlightMode_7));
            ModelLangParametersList.Add("Land", Android.App.Application.Context.Resources.GetString(Resource.String.SailSpokenFM_3));
            ModelLangParametersList.Add("Land A", Android.App.Application.Context.Resources.GetString(Resource.String.FlightMode_3));
            ModelLangParametersList.Add("Land B", Android.App.Application.Context.Resources.GetString(Resource.String.FlightMode_8));
            ModelLangParametersList.Add("Thermal", Android.App.Application.Context.Resources.GetString(Resource.String.SailSpokenFM_4));
            ModelLangParametersList.Add("Thermal A", Android.App.Application.Context.Resources.GetString(Resource.String.FlightMode_4));
            ModelLangParametersList.Add("Thermal B", Android.App.Application.Context.Resources.GetString(Resource.String.FlightMode_9));
            ModelLangParametersList.Add("Speed", Android.App.Application.Context.Resources.GetString(Resource.String.SailSpokenFM_5));
            ModelLangParametersList.Add("Speed A", Android.App.Application.Context.Resources.GetString(Resource.String.FlightMode_5));
            ModelLangParametersList.Add("Speed B", Android.App.Application.Context.Resources.GetString(Resource.String.FlightMode_10));
            ModelLangParametersList.Add("Door Basic", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30365_76215));
            ModelLangParametersList.Add("Door closed", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_27431_61562));
            ModelLangParametersList.Add("Door Cycle", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30364_76200));
            ModelLangParametersList.Add("Door open", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_27430_61547));
            ModelLangParametersList.Add("DOR", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30366_76230));
            ModelLangParametersList.Add("Wheels", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30362_76170));
            ModelLangParametersList.Add("WHL", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30363_76185));
            ModelLangParametersList.Add("Sound 1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103797));
            ModelLangParametersList.Add("Sound 2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103798));
            ModelLangParametersList.Add("Sound 3", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103799));
            ModelLangParametersList.Add("Auto", Android.App.Application.Context.Resources.GetString(Resource.String.Auto));
            ModelLangParametersList.Add("US", Android.App.Application.Context.Resources.GetString(Resource.String.US));
        }

        /// <summary>
        /// Determines whether RF is enabled.
        /// </summary>
        /// <returns><c>true</c> if RF is enabled; otherwise, <c>false</c>.</returns>
        public static bool IsRFEnabled()
        {
            bool rfEnabled = false;

            // Any exception, including a null Globals.ixCp before the processor link exists,
            // reports RF as off instead of propagating.
            try
            {
                rfEnabled = Globals.ixCp.IsRFEnabled();
            }
            catch (Exception)
            {
                rfEnabled = false;
            }

            return rfEnabled;
        }

        /// <summary>
        /// Determines whether this instance is EXT PWR is On.
        /// </summary>
        /// <returns><c>true</c> if EXT PWR is On; otherwise, <c>false</c>.</returns>
        public static bool IsExtPwrOn()
        {
            bool extPwrOn = false;

            try
            {
                // Reads one byte. Only exactly 0x01 counts as on, so 0x00, 0x02 or 0xFF all give
                // false.
                byte b_extPwrOn = Globals.ixCp.GetCPField<byte>(_extPwrFieldData);
                extPwrOn = (0x01 == b_extPwrOn);
            }
            catch (Exception)
            {
                // A failed read reports off, and callers cannot tell it apart from a real off
                // value.
                extPwrOn = false;
            }

            return extPwrOn;
        }

        /// <summary>
        /// Sets the EXT PWR on setting.
        /// </summary>
        /// <param name="enabled">If set to <c>true</c> enabled.</param>
        public static void SetExtPwrOn(bool enabled)
        {
            // Failures are swallowed, so callers get no signal that the write did not happen;
            // IsExtPwrOn can read the value back.
            try
            {
                // Writes 1 or 0, the two values IsExtPwrOn distinguishes.
                byte b_enabled = enabled ? (byte)0x01 : (byte)0x00;
                Globals.ixCp.SetField<byte>(_extPwrFieldData, b_enabled);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Sets whether the RF Deck is in use or not
        /// </summary>
        public static void TurnOffRfDeck()
        {
            // The null-conditional makes this a no-op before the processor link exists. Unlike
            // TurnOnRfDeck, it checks neither the current RF state nor trainer mode.
            Globals.ixCp?.EnableRFCommunications(false);
        }

        /// <summary>
        /// Sets whether the RF Deck is in use or not
        /// </summary>
        /// <param name="overrideTrainerMode">Whether to turn on RF even when the trainer is the student.</param>
        public static void TurnOnRfDeck(bool overrideTrainerMode = false)
        {
            // Skips everything when RF already reports enabled. IsRFEnabled also returns false on
            // errors; in that case the block below still runs, and its catch absorbs a second
            // failure.
            if (!IsRFEnabled())
            {
                // Any exception while reading fields or enabling RF is swallowed, leaving RF in
                // whatever state it reached.
                try
                {
                    // determine if we want to turn on RF
                    bool turnOn = true;

                    // determine if CP is in trainer mode
                    int opsState = Globals.ixCp.GetCPField<byte>(ModelLib.Common.OpsState.FieldData());
                    // Only the trainer operating state can veto turning RF on; every other ops
                    // state leaves turnOn true.
                    if ((int)IXInterface.Constants.OpsState.Trainer == opsState)
                    {
                        // determine if trainer is the slave
                        byte trainerMode = Globals.ixCp.GetCPField<byte>(TrainerDir.FieldData());
                        // Example: ops state Trainer with direction 1 and the default override of
                        // false leaves RF off, while TurnOnRfDeck(true) turns it on anyway. Any
                        // other direction value turns RF on.
                        if (trainerMode == 1) //1 - student (slave)
                        {
                            // turn on RF only if overriding trainer mode
                            turnOn = overrideTrainerMode;
                        }
                    }

                    if (turnOn)
                    {
                        Globals.ixCp.EnableRFCommunications(true);
                        // Blocks the calling thread for 250 ms, but only when RF was actually
                        // switched on, so a caller on the UI thread waits that long before
                        // returning.
                        Thread.Sleep(250);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Both processing toggles are no-ops while Globals.ixCp is null.
        /// </summary>
        public static void TurnOffCpProcessing()
        {
            Globals.ixCp?.SetProcessingState(IXInterface.Constants.ProcessingState.ProcessingIdle);
        }
        public static void TurnOnCpProcessing()
        {
            Globals.ixCp?.SetProcessingState(IXInterface.Constants.ProcessingState.ProcessingActive);
        }

        #region LANGUAGE

        /// <summary>
        /// Ids in the two inclusive switch ranges get their names from SwitchNameUtils using the
        /// app resources. Every other id is spelled out from its Shared.InputDeviceId name by
        /// GetEnumName and then translated.
        /// </summary>
        public static string GetInputDeviceName(IXInterface.Constants.DEVID id)
        {
            if (((int)IXInterface.Constants.DEVID.DEVID_SWITCH_A <= (int)id && (int)id <= (int)IXInterface.Constants.DEVID.DEVID_SWITCH_S) ||
                ((int)IXInterface.Constants.DEVID.DEVID_AS_SWITCH1 <= (int)id && (int)id <= (int)IXInterface.Constants.DEVID.DEVID_AS_SWITCH16))
            {
                return SwitchNameUtils.GetFullName(Android.App.Application.Context.Resources, id);
            }

            return GetEnumName(typeof(Shared.InputDeviceId), id);
        }

        /// <summary>
        /// Further trace: "ThrottleStick" gets one space at index 8, giving "Throttle Stick", a key
        /// in the switch table, so the translated string is returned. A spaced name with no
        /// matching key comes back unchanged.
        /// </summary>
        public static string GetEnumName(Type enumType, object value)
        {
            // This turns an enum identifier into words by inserting a space before every uppercase
            // letter or digit after the first character, except a digit after an uppercase letter.
            // Example: "SliderA" becomes "Slider A", "SwitchD2" "Switch D2" (the key of its name),
            // and "Aux12" becomes "Aux 1 2". idx counts the spaces already inserted, which keeps
            // positions aligned with the growing string. If the value is not a defined member,
            // GetName returns null and ToCharArray throws.
            string srtVal = System.Enum.GetName(enumType, value);
            char[] chars = srtVal.ToCharArray();
            int idx = 0;
            for (int i = 1; i < chars.Length; i++)
            {
                // The checks read the original chars array rather than the growing srtVal, so each
                // test sees the unspaced identifier.
                if (chars[i] >= 'A' && chars[i] <= 'Z')
                {
                    srtVal = srtVal.Insert(i + idx, " ");
                    ++idx;
                }
                else if (chars[i] >= '0' && chars[i] <= '9' && !(chars[i - 1] >= 'A' && chars[i - 1] <= 'Z'))
                {
                    srtVal = srtVal.Insert(i + idx, " ");
                    ++idx;
                }
            }
            // Passes the device language, so a language change since the last fill refills the
            // switch table before the lookup.
            return GetSwitchLangValue(srtVal, Java.Util.Locale.Default.Language);
        }

        /// <summary>
        /// The text to store for a timer alert stage whose stored text is shown in the device
        /// language: the stored text while the control still shows it as loaded, otherwise the
        /// text it holds.
        /// </summary>
        public static string StoredAlertText(string stored, string shown)
        {
            // Rebuilds what the control would show for the stored text. It translates the "TIME
            // REMAINING" phrase wherever it appears, then tries the whole result as a key; with no
            // matching key, the text itself comes back. A null stored gives null here, because the
            // lookup's exception is caught and the null title returned.
            string loaded = GetSwitchLangValue(stored?.Replace("TIME REMAINING", GetSwitchLangValue("TIME REMAINING", Java.Util.Locale.Default.Language)), Java.Util.Locale.Default.Language);
            // Example: with non-English resources, stored "TIME REMAINING" makes loaded the
            // translated phrase. If shown still equals it, the English key is kept for storage; an
            // edited shown text is stored as typed.
            return shown == loaded ? stored : shown;
        }

        /// <summary>
        /// Matches whole keys by a linear scan, ignoring case and surrounding spaces. First throws
        /// when nothing matches, and the catch turns that into returning title unchanged, so
        /// unknown text passes through. A null lang throws before the try.
        /// </summary>
        public static string GetSwitchLangValue(string title, string lang)
        {
            // A different lang only triggers a rebuild and is recorded; the rebuilt strings still
            // come from the app resources, not from lang itself.
            if (CurrentLang.ToLower().Trim() != lang.ToLower().Trim())
            {
                CurrentLang = lang;
                FillSwitchLangValue();
            }
            try
            {
                var urlCollection = SwitchLangTitleList.Where(p => p.Key.ToLower().Trim() == title.ToLower().Trim()).First();
                return urlCollection.Value;
            }
            catch
            {
                return title;
            }
        }

        /// <summary>
        /// Moves the two alarm message texts in request from current-language strings to lang
        /// strings. A reverse search by value recovers each English key, the table is rebuilt if
        /// lang differs, and a forward search by key gives the new text.
        /// </summary>
        public static void GetLangValueForSystemSettings(ref SystemConfigurationRequest request, string lang)
        {
            // These reads sit outside both try blocks, so a null message object throws to the
            // caller.
            string InactivityAlarmMessagekey = request.InactivityAlarmMessage.data;
            string BatteryAlarmMessagekey = request.BatteryAlarmMessages.data;
            try
            {
                // Both reverse searches share one try. If either text is not a table value, both
                // keys fall back to their original texts, even the one already found.
                var urlCollection = SwitchLangTitleList.Where(p => p.Value.ToLower().Trim() == InactivityAlarmMessagekey.ToLower().Trim()).First();
                InactivityAlarmMessagekey = urlCollection.Key;
                urlCollection = SwitchLangTitleList.Where(p => p.Value.ToLower().Trim() == BatteryAlarmMessagekey.ToLower().Trim()).First();
                BatteryAlarmMessagekey = urlCollection.Key;
            }
            catch
            {
                // After this fallback, the forward pass below tries the raw message texts as keys.
                InactivityAlarmMessagekey = request.InactivityAlarmMessage.data;
                BatteryAlarmMessagekey = request.BatteryAlarmMessages.data;
            }
            // The rebuild happens between the two searches: reverse matching uses the old
            // language's strings, and forward matching uses the rebuilt ones.
            if (CurrentLang.ToLower().Trim() != lang.ToLower().Trim())
            {
                CurrentLang = lang;
                FillSwitchLangValue();
            }
            try
            {
                // Same all-or-nothing rule: a missing key for either message sets both messages to
                // the keys found above, so a message can end up holding its English key rather
                // than translated text.
                var urlCollection = SwitchLangTitleList.Where(p => p.Key.ToLower().Trim() == InactivityAlarmMessagekey.ToLower().Trim()).First();
                request.InactivityAlarmMessage.data = urlCollection.Value;
                urlCollection = SwitchLangTitleList.Where(p => p.Key.ToLower().Trim() == BatteryAlarmMessagekey.ToLower().Trim()).First();
                request.BatteryAlarmMessages.data = urlCollection.Value;
            }
            catch
            {
                request.InactivityAlarmMessage.data = InactivityAlarmMessagekey;
                request.BatteryAlarmMessages.data = BatteryAlarmMessagekey;
            }
        }
        /// <summary>
        /// Mirrors GetSwitchLangValue on the flight mode table and returns mode unchanged when no
        /// key matches.
        /// </summary>
        public static string GetFlightModeLangValue(string mode, string lang)
        {
            // CurrentLang is shared with the switch lookups. When one of them has already recorded
            // lang, this check is false and the flight mode table is not rebuilt.
            if (CurrentLang.ToLower().Trim() != lang.ToLower().Trim())
            {
                CurrentLang = lang;
                FillFlightModeDictionary();
            }
            try
            {
                var urlCollection = ModelLangParametersList.Where(p => p.Key.ToLower().Trim() == mode.ToLower().Trim()).First();
                return urlCollection.Value;
            }
            catch
            {
                return mode;
            }
        }
        #endregion LANGUAGE

        #region Utilities

        /// <summary>
        /// Returns the value to use for double click wait duration.
        /// </summary>
        /// <returns>The duration.</returns>
        public static int GetDoubleClickWaitingTime()
        {
            // A constant; no setting or device value changes it.
            return 600;
        }

        /// <summary>
        /// Determines if the value is no data
        /// </summary>
        /// <param name="val">value to evaluate.</param>
        /// <returns><c>true</c> if val is the type's maximum or minimum; otherwise, <c>false</c>.</returns>
        public static bool IsNoData(float val)
        {
            // The extreme values of each type act as no-data markers. Any other value, including
            // NaN for float, counts as data.
            if (val == float.MaxValue || val == float.MinValue)
            {
                return true;
            }

            return false;
        }
        public static bool IsNoData(Int16 val)
        {
            // For Int16, the markers are -32768 and 32767.
            if (val == Int16.MaxValue || val == Int16.MinValue)
            {
                return true;
            }

            return false;
        }
        public static bool IsNoData(int val)
        {
            if (val == int.MaxValue || val == int.MinValue)
            {
                return true;
            }

            return false;
        }
        public static bool IsNoData(byte val)
        {
            // For byte the minimum is 0, so a genuine zero reading also counts as no data; only 1
            // to 254 count as data.
            if (val == byte.MaxValue || val == byte.MinValue)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether this instance is wifi enabled.
        /// </summary>
        /// <returns><c>true</c> if this instance is wifi enabled; otherwise, <c>false</c>.</returns>
        public static bool IsWifiEnabled()
        {
            // Uses the application context, so no activity is needed; the cast assumes the Wi-Fi
            // service is present.
            var wifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);
            return wifiManager.IsWifiEnabled;
        }
        /// <summary>
        /// Sets the wifi enabled.
        /// </summary>
        /// <param name="enabled">If set to <c>true</c> enabled.</param>
        public static void SetWiFiEnable(bool enabled)
        {
            var wifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);
            // The boolean that SetWifiEnabled returns is discarded, so a refused request goes
            // unnoticed here.
            wifiManager.SetWifiEnabled(enabled);
        }


        /// <summary>
        /// Determines whether this instance is bluetooth enabled.
        /// </summary>
        /// <returns><c>true</c> if this instance is bluetooth enabled; otherwise, <c>false</c>.</returns>
        public static bool IsBluetoothEnabled()
        {
            // BluetoothAdapter.DefaultAdapter is null on a device without Bluetooth, and reading
            // IsEnabled then throws.
            var bluetoothManager = BluetoothAdapter.DefaultAdapter;
            return bluetoothManager.IsEnabled;
        }
        /// <summary>
        /// Sets the bluetooth enabled.
        /// </summary>
        /// <param name="enabled">If set to <c>true</c> enabled.</param>
        public static void SetBluetoothEnable(bool enabled)
        {
            var bluetoothManager = BluetoothAdapter.DefaultAdapter;
            // Enable and Disable return at once with a bool that is ignored here, while the
            // adapter changes state asynchronously.
            if (enabled)
            {
                bluetoothManager.Enable();
            }
            else
            {
                bluetoothManager.Disable();
            }

        }

        public static bool IsSDCardPresent()
        {
            // GetExternalFilesDirs returns one entry per shared storage volume, primary first, so
            // a second entry means another volume such as a removable card. An entry can be null
            // for a volume that is not mounted, yet it still counts here.
            var externalStorageDirs = Android.App.Application.Context.GetExternalFilesDirs(null);
            if (externalStorageDirs.Any() && externalStorageDirs.Length > 1)
                return true;
            return false;
        }

        /// <summary>
        ///     Clears any user activity that happened to go into the user's auto-shutdown timer.
        /// </summary>
        public static void ClearUserActivity()
        {
            // Clears only the flag; lastElapsedTimer keeps the last activity time.
            Globals.userActionOccurred = false;
        }

        /// <summary>
        ///     Register user activity so that autoshutdown keeps the transmitter on.
        /// </summary>
        /// <param name="userActivity">Whether the activity was by the user to keep the transmitter on.</param>
        public static void RegisterActivity(bool userActivity)
        {
            // Capture last time of action
            Globals.lastElapsedTimer = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            // Set flag if user action happens
            if (userActivity)
            {
                Globals.userActionOccurred = true;
            }
        }

        /// <summary>
        /// Returns the first stored volume record, or an unsaved default instance when storage has
        /// none, so the result is never null despite the nullable type.
        /// </summary>
        public static VolumeStorageModel? GetVolumeModel()
        {
            VolumeStorageModel? outputVolume = Globals.Storage.GetAllEntities<VolumeStorageModel>().FirstOrDefault();

            if (outputVolume == null)
            {
                outputVolume = new VolumeStorageModel();
            }

            return outputVolume;
        }

        /// <summary>
        /// Returns -1 when no record exists, so callers must check before treating the result as a
        /// level. When a record exists, it also copies its level into Globals.SystemVolume.
        /// </summary>
        public static float GetVolume()
        {
            VolumeStorageModel? outputVolume = Globals.Storage.GetAllEntities<VolumeStorageModel>().FirstOrDefault();

            if (outputVolume == null)
            {
                return -1;
            }

            // tracking since it seems to be lost somewhere
            Globals.SystemVolume = outputVolume.Master;

            return outputVolume.Master;
        }

        /// <summary>
        /// -1 again means no stored record; otherwise this is the level saved before the most
        /// recent SetVolume.
        /// </summary>
        public static float GetPreviousVolume()
        {
            VolumeStorageModel? outputVolume = Globals.Storage.GetAllEntities<VolumeStorageModel>().FirstOrDefault();

            if (outputVolume == null)
            {
                return -1;
            }
            return outputVolume.PrevVolume;
        }
        public static void SetVolume(float newVolume)
        {
            // Globals.SystemVolume is updated first and stays updated even if the storage update
            // below throws.
            Globals.SystemVolume = newVolume;
            IStorage storage = Globals.Storage;
            VolumeStorageModel? outputVolume = storage.GetAllEntities<VolumeStorageModel>().FirstOrDefault();

            if (outputVolume == null)
            {
                outputVolume = new VolumeStorageModel();
            }

            // The old Master is copied into PrevVolume before being overwritten. Example: with
            // Master 80, SetVolume(0) gives PrevVolume 80, Master 0 and Mute true, so
            // GetPreviousVolume can restore 80. A second SetVolume(0) would then overwrite
            // PrevVolume with 0.
            outputVolume.PrevVolume = outputVolume.Master;
            outputVolume.Master = newVolume;
            // Mute follows the level exactly: only 0 mutes, and any nonzero level unmutes,
            // overriding an earlier SetVolumeMuted.
            outputVolume.Mute = outputVolume.Master == 0;

            Shared.SollazaLogger.WriteLine($"Setting Volume: Prev={outputVolume.PrevVolume}, New={outputVolume.Master}, Mute={outputVolume.Mute}");

            storage.Update(outputVolume);
        }

        public static bool IsVolumeMuted()
        {
            VolumeStorageModel? outputVolume = Globals.Storage.GetAllEntities<VolumeStorageModel>().FirstOrDefault();

            if (outputVolume == null)
            {
                // No stored record counts as not muted.
                return false;
            }

            return outputVolume.Mute;
        }

        public static void SetVolumeMuted(bool isMuted)
        {
            IStorage storage = Globals.Storage;
            VolumeStorageModel? outputVolume = storage.GetAllEntities<VolumeStorageModel>().FirstOrDefault();

            if (outputVolume == null)
            {
                outputVolume = new VolumeStorageModel();
            }

            // Only Mute changes, leaving Master and PrevVolume as they are, so a muted record can
            // hold a nonzero level until the next SetVolume recomputes Mute.
            outputVolume.Mute = isMuted;

            storage.Update(outputVolume);
        }

        /// <summary>
        /// Handles the update of a model file when a change occurs
        /// </summary>
        /// <param name="context">The device's current context.</param>
        /// <param name="model">The indicated model to update.</param>
        public static void HandleUpdateModelFile(this Context context, Model model)
        {
            // Returns silently before the splash stage has started or for a null model, so nothing
            // is written that early.
            if (!Globals.IsSplashStarted || model == null)
            {
                return;
            }

            try
            {
                // While the processor reports hibernation, the file write is skipped and only
                // logged.
                if (!Globals.ixCp.hibernateActive())
                {
                    Globals.GlobalModelCache.updateModelFile(model);
                }
                else
                {
                    Shared.SollazaLogger.WriteLine("#### Exiting hybernate, no need to save model file");
                }
            }
            catch (Exception)
            {
                // The catch rethrows unchanged, so cache errors reach the caller with their
                // original stack.
                throw;
            }
        }

        public static byte GetNewModelMatch()
        {
            // The 0 default is never returned on failure, because the catch rethrows.
            byte newMatch = 0;
            try
            {
                newMatch = Globals.GlobalModelCache.GetNewModelMatch();
            }
            catch (Exception)
            {
                throw;
            }
            return newMatch;
        }

        /// <summary>
        /// Handles the update resetting of a model
        /// </summary>
        /// <param name="context">The device's current context.</param>
        /// <param name="slotNumber">The indicated model slot to update.</param>
        public static void HandleResetModel(Context context, int slotNumber, ModelType modelType, string ModelName)
        {
            try
            {
                // The model cache does the work. Exceptions pass through unchanged, as in the
                // rename and image handlers below.
                Globals.GlobalModelCache.resetModel(slotNumber, modelType, ModelName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Handles the update renaming of a model
        /// </summary>
        /// <param name="context">The device's current context.</param>
        /// <param name="slotNumber">The indicated model slot to update.</param>
        /// <param name="newName">The indicated name to update.</param>
        public static void HandleRenameModel(Context context, int slotNumber, string newName)
        {
            try
            {
                Globals.GlobalModelCache.renameModel(slotNumber, newName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Passes the slot and image name on to the model cache; no image file is copied here,
        /// which InternalizeImage handles.
        /// </summary>
        public static void HandleChangeModelImage(Context context, int modelSlot, string image)
        {
            try
            {
                Globals.GlobalModelCache.changeModelImage(modelSlot, image);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the indicated aircraft types.
        /// </summary>
        /// <param name="wingType">The indicated wing type.</param>
        /// <param name="tailType">The indicated tail type.</param>
        public static void SetAircraftType(Shared.WingType wingType, Shared.TailType tailType)
        {
            // Lists the allowed tail types for each wing type, built with the canard feature flag.
            // Indexing with a wing type missing from it throws KeyNotFoundException.
            Dictionary<Shared.WingType, Shared.TailType[]> validTailTypes = Shared.Mappings.ValidTailTypes.GetValidTailTypes(Globals.Features.CanardTailTypeSupported);
            // For a non-helicopter, an invalid pairing is replaced by the wing's first valid tail
            // type rather than rejected, so the stored tail type can differ from the argument.
            if (Globals.CPCache.AircraftType != IXInterface.Constants.ModelType.Helicopter && !validTailTypes[wingType].Contains(tailType))
            {
                tailType = validTailTypes[wingType].First();
            }
            else if (Globals.CPCache.AircraftType == IXInterface.Constants.ModelType.Helicopter)
            {
                int channelIdx;
                // For a helicopter, tail validity is not checked. Instead, the channel holding the
                // pitch servo, if there is one, has its servo name reset to default.
                IXInterface.Model.IServo pitchServo = Globals.CPCache.FindServo(IXInterface.Constants.ChName.ZzzSystemNotused_Pitch, out channelIdx);
                if (pitchServo != null)
                {
                    Globals.CmContainer.ResetChannelToDefault(FieldName.ServoName, (byte)channelIdx);
                }
            }

            // set aircraft types
            Globals.CPCache.SubTypeA = (byte)wingType;
            // Both types are stored as the raw byte values of their enums.
            Globals.CPCache.SubTypeB = (byte)tailType;

            // reset channel names and v-sources to default
            ChName[] chNames = ChannelNameUtils.GetChannelNamesAvailable();
            IXInterface.Constants.VSourceId[] vSources = ChannelNameUtils.GetDefaultVSourceValues();
            // The loop count comes from chNames, so vSources must have at least as many entries,
            // and GetServo must return a servo for every index from 0 to chNames.Length - 1.
            for (int i = 0; i < chNames.Length; i++)
            {
                IXInterface.Model.IServo servo = Globals.CPCache.GetServo((uint)i);
                servo.Name = chNames[i];
                servo.VSource = vSources[i];
                servo.NameShort = String.Empty;
                servo.NameLong = String.Empty;

                Globals.CPCache.SetServo(servo, (uint)i);
            }

            // reset any XPLUS 1-8 channel display information if already configured
            byte xplusAccess = Globals.GlobalModelCache.getSelectedModel().EnableXPlusAccess;
            // Runs only when the feature is supported and the selected model's X-Plus access byte
            // is exactly 1.
            if (Globals.Features.XPlusSupported && xplusAccess == 1)
            {
                for (DEVID id = DEVID.AS_SWITCH1; id <= DEVID.AS_SWITCH8; id++)
                {
                    // Maps AS_SWITCH1 to AS_SWITCH8 onto channel indexes 0 to 7, e.g. AS_SWITCH3
                    // to 2. Only the display names are cleared, and servos that are not found are
                    // skipped.
                    byte chIdx = (byte)(id - DEVID.AS_SWITCH1);
                    IXInterface.Model.IServo servo = ChannelUtils.GetServo(chIdx);

                    if (servo != null)
                    {
                        servo.NameShort = String.Empty;
                        servo.NameLong = String.Empty;
                        Globals.CPCache.SetServo(servo, chIdx);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the screen brightness.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="brightnessPercent">The brightness in percent.</param>
        public static void SetScreenBrightness(Context context, int brightnessPercent)
        {
            // Maps 0–100 percent onto the 0–255 setting. Math.Round rounds halves to even, so 50%
            // gives 127.5, which rounds to 128, and 100% gives 255. Values outside 0–100 are not
            // clamped.
            int brightness = (int)Math.Round((brightnessPercent / 100.0f) * 255);

            // From API 23, writing system settings needs the user-granted write-settings
            // permission. Without it, the notice activity starts and the brightness is not
            // applied, so the caller has to set it again after permission is granted.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                bool canModify = Android.Provider.Settings.System.CanWrite(context);
                if (!canModify)
                {
                    context.StartActivity(typeof(ScreenBrightnessNoticeActivity));
                    return;
                }
                else
                {
                    Android.Provider.Settings.System.PutInt(context.ContentResolver, Android.Provider.Settings.System.ScreenBrightness, brightness);
                }
            }
            else
            {
                Android.Provider.Settings.System.PutInt(context.ContentResolver, Android.Provider.Settings.System.ScreenBrightness, brightness);
            }
        }
        /// <summary>
        /// Gets the screen brightness.
        /// </summary>
        /// <returns>The screen brightness.</returns>
        /// <param name="context">Context.</param>
        public static int GetScreenBrightness(Context context)
        {
            // GetInt without a default throws SettingNotFoundException when the setting is
            // missing.
            int brightness = Android.Provider.Settings.System.GetInt(context.ContentResolver, Android.Provider.Settings.System.ScreenBrightness);

            // Inverse of SetScreenBrightness: 128 gives 50.2, which rounds to 50, so setting 50%
            // and reading it back returns 50.
            int brightnessPercen = (int)Math.Round((brightness / 255.0f) * 100);

            return brightnessPercen;
        }
        /// <summary>
        /// Gets the storage directories.
        /// </summary>
        /// <returns>The storage directories.</returns>
        /// <param name="pContext">P context.</param>
        public static List<string> GetStorageDirectories(Context pContext)
        {
            var rv = new List<string>();

            // One entry per storage volume; null entries are skipped.
            Java.IO.File[] fileList = ContextCompat.GetExternalFilesDirs(pContext, null);
            for (int i = 0; i < fileList.Length; i++)
            {
                if (fileList[i] != null)
                {
                    string path = fileList[i].AbsolutePath;
                    // Cuts each app-specific path at its "/Android/data/" segment to get the
                    // volume root. For example, "/storage/emulated/0/Android/data/app/files"
                    // becomes "/storage/emulated/0". Paths without the segment are left out.
                    int index = path.IndexOf("/Android/data/");
                    if (index >= 0 && index <= path.Length)
                    {
                        rv.Add(path.Substring(0, index));
                    }
                }
            }

            // Returns a new list whose order follows GetExternalFilesDirs.
            return rv.ToList();
        }

        public static int dpToPx(int dp)
        {
            // Uses the system display density rather than an activity's; at density 2.75, 100 dp
            // becomes 275 px.
            float density = Resources.System.DisplayMetrics.Density;
            return (int)Math.Round((float)dp * density);
        }
        public static int pxToDp(int px)
        {
            float density = Resources.System.DisplayMetrics.Density;
            // A zero density returns px unchanged instead of dividing by zero.
            if (density != 0)
            {
                return (int)Math.Round((float)px / density);
            }
            return px;
        }
        /// <summary>
        /// width and height are dp values converted to pixels, so layout constants such as
        /// MatchParent (-1) must not be passed: at density 2.75, -1 becomes -3. A null window is
        /// ignored.
        /// </summary>
        public static void SetWindowLayout(Window w, int width, int height)
        {
            if (w != null)
            {
                w.SetLayout(dpToPx(width), dpToPx(height));
            }
        }

        public static Android.Graphics.Color GetColor(Context context, int colorID)
        {
            // ContextCompat resolves the color resource for the context's theme and API level.
            int rgb = ContextCompat.GetColor(context, colorID);
            return GetColor(rgb);
        }

        /// <summary>
        /// Rebuilds the color from its red, green and blue parts and drops alpha, so 0x80FF0000
        /// becomes opaque red, 0xFFFF0000.
        /// </summary>
        public static Android.Graphics.Color GetColor(int rgb)
        {
            int red = Android.Graphics.Color.GetRedComponent(rgb);
            int green = Android.Graphics.Color.GetGreenComponent(rgb);
            int blue = Android.Graphics.Color.GetBlueComponent(rgb);
            return Android.Graphics.Color.Rgb(red, green, blue);
        }

        /// <summary>
        /// Gets the internalized image path for the indicted id.
        /// </summary>
        /// <returns>The internal image path.</returns>
        /// <param name="modelId">The model id.</param>
        public static string GetInternalImagePath(string modelId)
        {
            // Always a .jpg name under Globals.ImageStoragePath, whatever the source format; both
            // InternalizeImage overloads write to this path.
            return Globals.ImageStoragePath + "/" + modelId + ".jpg";
        }

        /// <summary>
        /// Loads the model image associated with the indicated id
        /// into the indicated view.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="view">The view to load the image into.</param>
        /// <param name="image">The model image.</param>
        /// <param name="type">The model's aircraft type to use is the external image is not available.</param>
        public static void LoadImage(Context context, ImageView view, string image, ModelType type, bool invalidateCache = true)
        {
            // Resolution order: an internalized file for image, then a bundled resource whose name
            // matches image, then the default resource for the model type. FindImage returns -1
            // for no match.
            int resId = ModelImageResourceNames.FindImage(image);

            // check for internal image
            string internalImgPath = GetInternalImagePath(image);
            Java.IO.File imgFile = new Java.IO.File(internalImgPath);

            if (imgFile.Exists())
            {
                // clear cached image, if need be
                if (invalidateCache)
                {
                    // Without invalidation, a file rewritten at the same path could be shown from
                    // Picasso's cache in its old form.
                    Square.Picasso.Picasso.With(context).Invalidate(imgFile);
                }

                // load internalized image
                Square.Picasso.Picasso.With(context)
                    .Load(imgFile)
                    .Config(Bitmap.Config.Rgb565)
                    .Fit()
                    .CenterCrop()
                    .Into(view);
            }
            else if (resId != -1)
            {
                // load valid image
                view.SetImageResource(ModelImageResourceNames.FindImage(image));
            }
            else
            {
                // load default image based on indicated model type
                string defaultImageName = Model.GetDefaultImageResource(type);
                // If the type's default name has no resource either, the view keeps its previous
                // image and the miss is only logged.
                resId = ModelImageResourceNames.FindImage(defaultImageName);
                if (resId != -1)
                {
                    view.SetImageResource(resId);
                }
                else
                {
                    Shared.SollazaLogger.WriteLine("Could not set default image resource to " + defaultImageName + ".");
                }
            }
        }

        /// <summary>
        /// Writes the given bytes as-is, with no decoding or scaling. Any exception, such as a null
        /// contents object or a write error, gives false.
        /// </summary>
        public static bool InternalizeImage(Context context, ImgFileContents imgContents, string toId)
        {
            bool success = true;
            try
            {
                // save file internally
                string toPath = GetInternalImagePath(toId);
                // The old file is deleted first, so a failed write leaves no image at the path
                // rather than the previous one.
                if (File.Exists(toPath))
                {
                    File.Delete(toPath);
                }
                File.WriteAllBytes(toPath, imgContents.Data);
            }
            catch (Exception)
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Internalizes the image by moving it from its indicated path into SPMI's app
        /// storage space.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="fromPath">The path of the image to move in from.</param>
        /// <param name="toId">The name/ID to save the file as.</param>
        public static async Task<bool> InternalizeImage(Context context, string fromPath, string toId)
        {
            int scaledWidth;
            int scaledHeight;

            Java.IO.File imgFile = new Java.IO.File(fromPath);
            string toPath = GetInternalImagePath(toId);

            // delete the existing file
            if (File.Exists(toPath))
            {
                // The old internal image is removed before the source is checked, so a missing
                // source returns false and leaves the model with no internal image.
                File.Delete(toPath);
            }

            // import new file
            if (imgFile.Exists())
            {
                Shared.SollazaLogger.WriteLine("Internalizing " + fromPath);
                // DecodeFile returns null for an unreadable or non-image file. The size check
                // below then throws out of this method and faults the returned task.
                Bitmap image = BitmapFactory.DecodeFile(imgFile.AbsolutePath);

                // scale image if necessary
                if ((image.Width > Utils.MODEL_IMAGE_WIDTH) && (image.Height > Utils.MODEL_IMAGE_HEIGHT))
                {
                    // calculate scale factor
                    scaledHeight = 0;
                    scaledWidth = 0;
                    if (scaledWidth < scaledHeight)
                    {
                        double scaleFactor = ((double)Utils.MODEL_IMAGE_WIDTH / (double)image.Width);
                        scaledHeight = (int)Math.Round(scaleFactor * image.Height);
                        scaledWidth = Utils.MODEL_IMAGE_WIDTH;
                    }
                    else
                    {
                        // Height-based case: 800×400 gives a factor of 328/400 = 0.82 and a
                        // 656×328 result. The width-based case would give 532×266.
                        double scaleFactor = ((double)Utils.MODEL_IMAGE_HEIGHT / (double)image.Height);
                        scaledWidth = (int)Math.Round(scaleFactor * image.Width);
                        scaledHeight = Utils.MODEL_IMAGE_HEIGHT;
                    }

                
                    try
                    {
                        // The target file is created before scaling starts.
                        var stream = new FileStream(toPath, FileMode.Create);

                        // Picasso's synchronous Get must not run on the main thread, so the load
                        // goes through Task.Run. The async lambda's task is unwrapped, giving a
                        // Bitmap or null.
                        Bitmap? scaledImage = await Task.Run(() =>
                        {
                            return LoadImageInBackground(context, imgFile, scaledWidth, scaledHeight);
                        });

                        if (scaledImage != null)
                        {
                            // JPEG at quality 100; whether the file exists afterwards is the only
                            // success check.
                            scaledImage.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                            stream.Close();
                        }
                        else
                        {
                            // Fallback when Picasso returns null: scales the already-decoded
                            // bitmap to the exact target size without filtering.
                            scaledImage = Bitmap.CreateScaledBitmap(image, scaledWidth, scaledHeight, false);
                            scaledImage.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                            stream.Close();
                        }

                        // If the file does not exist here, control falls through to the final
                        // return false.
                        if (System.IO.File.Exists(toPath))
                        {
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Shared.SollazaLogger.WriteLine("Couldn't move the indicated image - " + ex.Message);
                        Shared.SollazaLogger.WriteLine(ex.StackTrace);
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        var stream = new FileStream(toPath, FileMode.Create);
                        // Images that are not larger in both dimensions are re-encoded as JPEG at
                        // quality 100 without resizing, so a PNG source still ends up as the .jpg
                        // file.
                        image.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                        stream.Close();

                        if (System.IO.File.Exists(toPath))
                        {
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Shared.SollazaLogger.WriteLine("Couldn't move the indicated raw image - " + ex.Message);
                        Shared.SollazaLogger.WriteLine(ex.StackTrace);
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Declared async but contains no await, so it runs synchronously on whatever thread calls
        /// it; InternalizeImage calls it through Task.Run.
        /// </summary>
        public static async Task<Bitmap?> LoadImageInBackground(Context context, Java.IO.File imgFile, int scaledWidth, int scaledHeight)
        {
            try
            {
                // Invalidation makes Picasso decode the file's current contents rather than a
                // cached bitmap for the same file.
                Square.Picasso.Picasso.With(context).Invalidate(imgFile);

                // OnlyScaleDown leaves images already smaller than the target at their own size.
                // Any failure gives null, and the caller then does its own scaling.
                return Square.Picasso.Picasso.With(context)
                            .Load(imgFile)
                            .Config(Bitmap.Config.Rgb565)
                            .Resize(scaledWidth, scaledHeight)
                            .OnlyScaleDown()
                            .Get();
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Puts the screen to sleep.
        /// </summary>
        /// <param name="context">Context.</param>
        public static void PutScreenToSleep(Context context)
        {
            var policy = (DevicePolicyManager)context.GetSystemService(Context.DevicePolicyService);
            // LockNow requires the app to be an active device administrator; otherwise it throws
            // SecurityException, which propagates to the caller.
            policy.LockNow();
        }

        /// <summary>
        /// Gets the mapping table from the current model.  When on/off training is disabled
        /// an empty one is returned.
        /// </summary>
        /// <remarks>
        /// Note: This shouldn't be needed anyomre.  Just moved out of the 
        /// screen into a global method as it existed in two places.
        /// </remarks>
        /// <returns></returns>
        public static OtfMappingTable GetOtfMappingTable()
        {
            // Starts as an empty table, which is returned when OTF is unsupported or when reading
            // the selected model throws.
            OtfMappingTable training = new OtfMappingTable();
            try
            {
                if (Globals.Features.OtfSupported)
                {
                    training = Globals.GlobalModelCache.getSelectedModel().OtfMapping.Copy();
                }
            }
            catch (Exception) { }
            return training;
        }

        public static void CheckTrainerMode()
        {
            if (Globals.ixCp == null)
            {
                return;
            }
            // A TrainerDir of 1 marks the student side, as in TurnOnRfDeck, and is switched to 0;
            // any other value is left alone. Exceptions propagate, unlike in the RF helpers.
            byte trainMode = Globals.ixCp.GetCPField<byte>(IXInterface.Constants.TrainerDir.FieldData());
            if (trainMode == 1)
            {
                Globals.ixCp.SetField(IXInterface.Constants.TrainerDir.FieldData(), (byte)0);
            }
        }

        /// <summary>
        /// Properly make a view, and its children, enable or disable for Click
        /// </summary>
        /// <param name="v">The View to set the Clickable property on</param>
        /// <param name="enable">Whether to enable or disable clickability on the view</param>
        public static void MakeViewClickable(this View v, bool enable)
        {
            // Recurses depth first through every descendant, so all of them get the same Clickable
            // value; the recursion is as deep as the view tree.
            v.Clickable = enable;
            if (v is ViewGroup)
            {
                for (int i = 0; i < ((ViewGroup)v).ChildCount; i++)
                {
                    View child = ((ViewGroup)v).GetChildAt(i);
                    MakeViewClickable(child, enable);
                }
            }
        }

        public static int MaxChannelsDisplayed
        {
            get
            {
                // When the feature is supported, bit 0x20 of the frame rate byte selects the
                // high-channel mode. For example, 0x22 gives 14 channels and 0x02 gives the
                // feature default. A failed cache read also falls back to the default.
                int maxChannelsDisplayed = Globals.Features.MaxChannelsDisplayed;
                if (Globals.Features.ServoMode14at22Supported)
                {
                    try
                    {
                        byte frameRate = (byte)Globals.CPCache.FrameRate;
                        bool highChMode = (frameRate & 0x20) == 0x20;

                        if (highChMode)
                        {
                            maxChannelsDisplayed = 14;
                        }
                    }
                    catch (Exception)
                    {
                        maxChannelsDisplayed = Globals.Features.MaxChannelsDisplayed;
                    }
                }
                return maxChannelsDisplayed;
            }
        }

        public static void ResetChannelsNames()
        {
            // Clears two lookup caches, so channel names and forward-programming message texts are
            // resolved again on next use.
            ChannelNameUtils.ResetNameLookups();
            AirWare.UI.Views.FwdPgm.FwdMsgPD.ResetMessageLookups();
        }
        #endregion Utilities

        /// <summary>
        /// Will scroll vertical scrollView programatically to show the indicated view
        /// </summary>
        /// <param name="scrollViewParent"> Parent container with a vertical scroll bar</param>
        /// <param name="view"> The Android View Element to focus on</param>
        /// <param name="yMargin"> the amount of pixels from the top the view should be shown (example: if yMargin is 50 then the view will show 50 pixels from the top) </param>
        public static void ScrollToView(ScrollView scrollViewParent, View view, int yMargin)
        {
            // Get deep child offset.
            // Take into account the nested parents.
            Point coordinates = new Point();
            // The view must be laid out inside scrollViewParent. Before layout, Left and Top are
            // 0, and a view outside it sends the walk to a parent that is not a ViewGroup, which
            // throws.
            getDeepChildOffset(scrollViewParent, view.Parent, view, coordinates);
            // Example: a view at Top 40 inside a layout at Top 300 within the scroll content gives
            // 340, and with yMargin 50 the scroll target is 290. Results near the top are clamped
            // to 0.
            int offsetY = coordinates.Y - yMargin;

            // Set the values
            if (offsetY < 0)
            {
                offsetY = 0;
            }

            // We are done, set the y of the scroll.
            scrollViewParent.SmoothScrollTo(0, offsetY);
        }
        /// <summary>
        /// Adds the child's position relative to its parent, then climbs one level, stopping after
        /// the child whose parent is mainParent, so the scroll view's own position is never added.
        /// X is accumulated too, though ScrollToView uses only Y.
        /// </summary>
        private static void getDeepChildOffset(ViewGroup mainParent, IViewParent parent, View child, Point accumulatedOffset)
        {
            var parentGroup = (ViewGroup)parent;
            accumulatedOffset.X += child.Left;
            accumulatedOffset.Y += child.Top;
            if (parentGroup.Equals(mainParent))
            {
                return;
            }
            getDeepChildOffset(mainParent, parentGroup.Parent, parentGroup, accumulatedOffset);
        }

        /// <summary>
        /// /////////// Handler wrappers for SynchronizationContext. This is supposed to ensures that ui stuffs stays on UI thread and throws exceptions otherwise
        /// </summary>
        public static void PostToUI(string tag, SendOrPostCallback d, object state)
        {
            // Post queues the work on the application's main-thread context and returns at once.
            // The lambda ignores the posted argument and passes the captured state to d.
            // Exceptions from d are not caught here and surface on the UI thread.
            Android.App.Application.SynchronizationContext.Post((_) => {
                Shared.SollazaLogger.WriteLine($"*-+ POST({tag})");
                var start = DateTime.Now;
                d.Invoke(state);
                var ts = DateTime.Now - start;
                // Logs the elapsed milliseconds with no decimals, e.g. "Done(12)".
                Shared.SollazaLogger.WriteLine($"*-+ POST({tag}): Done({ts.TotalMilliseconds:F0})");
            }, null);
        }
        public static void RunOnUI(Activity activity, string tag, Action action)
        {
            // RunOnUiThread runs the action immediately when already on the UI thread and queues
            // it otherwise. A null action still logs both lines.
            activity.RunOnUiThread(() =>
            {
                Shared.SollazaLogger.WriteLine($"*-+ RUN ({tag})");
                var start = DateTime.Now;
                action?.Invoke();
                var ts = DateTime.Now - start;
                Shared.SollazaLogger.WriteLine($"*-+ RUN ({tag}): Done({ts.TotalMilliseconds:F0})");
            });
        }
    }
}
