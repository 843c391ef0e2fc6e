/*
 * Turns a DEVID into the name the UI shows for a switch or input. A static table maps ids to
 * Android string resource ids. GetFullName first tries the screen- and model-specific cases: motor
 * out on a multirotor timer screen, touch ids on the touch-switch screen, sequencer step text from
 * the channel processor cache, and custom combo or logical switch names from the selected model.
 * If none of these apply, it uses the table, then the InputDeviceId enum name, then a generic
 * fallback string. IsValidSwitch accepts an id when it is in the table or is an InputDeviceId
 * value. Shared state is read from Globals (CPCache and GlobalModelCache), and the private table
 * is only ever read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using IXInterface.Constants;
using IXInterface.Model;
using ModelLib.GenericModel;
using Shared;
using Debug = System.Diagnostics.Debug;

namespace AirWare.UI.Util
{
	/// <summary>
	/// Every member is static and the class keeps no per-instance state, so callers use it without
	/// creating an instance.
	/// </summary>
	internal class SwitchNameUtils
	{
		/// <summary>
		/// Holds resource ids, not strings: each name is resolved through Resources.GetString on
		/// every call, so it follows the current resources. The sequencer, combo and logical
		/// branches of GetFullName index this table with [] outside their try blocks, so every id
		/// in those ranges needs an entry or the call throws KeyNotFoundException. The collection
		/// initializer throws at type initialization if the same DEVID is added twice.
		/// </summary>
		private static Dictionary<DEVID, int> _fullNames = new Dictionary<DEVID, int>
		{
			{ DEVID.UNASSIGNED, Resource.String.AirWare_16853_13370 },
			{ DEVID.DEVID_CONTROL_NORMAL,   Resource.String.AirWare_9912_12291 },
			{ DEVID.DEVID_CONTROL_INVERTED, Resource.String.AirWare_31925_95584 },
			{ DEVID.DEVID_CHANNEL1,  Resource.String.AirWare_21221_27113 },
			{ DEVID.DEVID_CHANNEL2,  Resource.String.AirWare_21222_27118 },
			{ DEVID.DEVID_CHANNEL3,  Resource.String.AirWare_21223_27123 },
			{ DEVID.DEVID_CHANNEL4,  Resource.String.AirWare_21224_27128 },
			{ DEVID.DEVID_CHANNEL5,  Resource.String.AirWare_21229_27154 },
			{ DEVID.DEVID_CHANNEL6,  Resource.String.AirWare_21225_27134 },
			{ DEVID.DEVID_CHANNEL7,  Resource.String.AirWare_21225_27133 },
			{ DEVID.DEVID_CHANNEL8,  Resource.String.AirWare_21226_27138 },
			{ DEVID.DEVID_CHANNEL9,  Resource.String.AirWare_21227_27143 },
			{ DEVID.DEVID_CHANNEL10, Resource.String.AirWare_21228_27148 },
			{ DEVID.DEVID_CHANNEL11, Resource.String.AirWare_21229_27153 },
			{ DEVID.DEVID_CHANNEL50, Resource.String.AirWare_21232_27168 },
            { DEVID.DEVID_CHANNEL12, Resource.String.AirWare_15106_10482 },
            { DEVID.DEVID_CHANNEL13, Resource.String.AirWare_15107_10484 },
            { DEVID.DEVID_CHANNEL14, Resource.String.AirWare_15108_10486 },
            { DEVID.DEVID_CHANNEL15, Resource.String.AirWare_15109_10488 },
            { DEVID.DEVID_CHANNEL16, Resource.String.AirWare_21241_27213 },
            { DEVID.DEVID_CHANNEL17, Resource.String.AirWare_21242_27218 },
            { DEVID.DEVID_CHANNEL18, Resource.String.AirWare_21243_27223 },
            { DEVID.DEVID_CHANNEL19, Resource.String.AirWare_21244_27228 },
            // Touch switches
            { DEVID.DEVID_TOUCH_SWITCH_A, Resource.String.Touch_Switch_A },
            { DEVID.DEVID_TOUCH_SWITCH_B, Resource.String.Touch_Switch_B },
            { DEVID.DEVID_TOUCH_SWITCH_C, Resource.String.Touch_Switch_C },
            { DEVID.DEVID_TOUCH_SWITCH_D, Resource.String.Touch_Switch_D },
            { DEVID.DEVID_TOUCH_SWITCH_D2, Resource.String.Touch_Switch_D2 },
            { DEVID.DEVID_TOUCH_SWITCH_E, Resource.String.Touch_Switch_E },
            { DEVID.DEVID_TOUCH_SWITCH_E2, Resource.String.Touch_Switch_E2 },
            { DEVID.DEVID_TOUCH_SWITCH_F, Resource.String.Touch_Switch_F },
            { DEVID.DEVID_TOUCH_SWITCH_G, Resource.String.Touch_Switch_G },
            { DEVID.DEVID_TOUCH_SWITCH_H, Resource.String.Touch_Switch_H },
            { DEVID.DEVID_TOUCH_SWITCH_I, Resource.String.Touch_Switch_I },
            // Touch sticks
            { DEVID.DEVID_TOUCH_STICK_LEFT, Resource.String.Touch_Stick_Left },
            { DEVID.DEVID_TOUCH_STICK_RIGHT, Resource.String.Touch_Stick_Right },
            // End touch switches/sticks
            { DEVID.DEVID_BJC_A,  Resource.String.AirWare_27446_61787 },
            { DEVID.DEVID_BJC_B,  Resource.String.AirWare_27447_61802 },
            { DEVID.DEVID_BJC_C,  Resource.String.AirWare_27448_61817 },
            { DEVID.DEVID_BJC_D,  Resource.String.AirWare_27449_61832 },
            { DEVID.DEVID_CHANNEL_AUX3, Resource.String.AirWare_15471_11124 },
            { DEVID.DEVID_TELEMETRY_VALUE1, Resource.String.AirWare_30389_76575 },
            { DEVID.DEVID_TELEMETRY_VALUE2, Resource.String.AirWare_30390_76590 },

            { DEVID.DEVID_LEFT_TRIM_ANALOG, Resource.String.Left_Trim_Analog },
            { DEVID.DEVID_RIGHT_TRIM_ANALOG, Resource.String.Right_Trim_Analog },
            { DEVID.DEVID_LEFT_TOP_TRIM_ANALOG, Resource.String.Left_Top_Trim_Analog },
            { DEVID.DEVID_RIGHT_TOP_TRIM_ANALOG, Resource.String.Right_Top_Trim_Analog },

            { DEVID.DEVID_DC_CHANNEL1, Resource.String.AirWare_31985_96073 },
            { DEVID.DEVID_DC_CHANNEL2, Resource.String.AirWare_31994_96118 },
            { DEVID.DEVID_DC_CHANNEL3, Resource.String.AirWare_31985_96074 },
            { DEVID.DEVID_DC_CHANNEL4, Resource.String.AirWare_31985_96075 },
            { DEVID.DEVID_SEQUENCER1, Resource.String.AirWare_18516_19483 },
            { DEVID.DEVID_SEQUENCER2, Resource.String.AirWare_18517_19488 },
            { DEVID.DEVID_SERVO_MONITOR, Resource.String.AirWare_30375_76365 },
            { DEVID.DEVID_TIMER1, Resource.String.AirWare_21047_26677 },
            { DEVID.DEVID_REQUEST_POS, Resource.String.AirWare_27450_61847 },
            // 8-switch Sequencer
            { DEVID.DEVID_SEQ1_STEP1, Resource.String.AirWare_30364_76200 },
            { DEVID.DEVID_SEQ2_STEP1, Resource.String.AirWare_30362_76170 },
            { DEVID.DEVID_SEQ1_STEP2, Resource.String.AirWare_30365_76215 },
            { DEVID.DEVID_SEQ2_STEP2, Resource.String.AirWare_31167_88245 },
            { DEVID.DEVID_SEQ1_STEP3, Resource.String.AirWare_31168_88260 },
            { DEVID.DEVID_SEQ2_STEP3, Resource.String.AirWare_31169_88275 },
            { DEVID.DEVID_SEQ1_STEP4, Resource.String.AirWare_31170_88290 },
            { DEVID.DEVID_SEQ2_STEP4, Resource.String.AirWare_31171_88305 },
            { DEVID.DEVID_SEQ1_STEP5, Resource.String.AirWare_31172_88320 },
            { DEVID.DEVID_SEQ2_STEP5, Resource.String.AirWare_31173_88335 },
            // 16-switch Sequencer
            { DEVID.DEVID_SEQ1_STEP6, Resource.String.AirWare_31172_88321 },
            { DEVID.DEVID_SEQ2_STEP6, Resource.String.AirWare_31173_88336 },
            { DEVID.DEVID_SEQ1_STEP7, Resource.String.AirWare_31172_88322 },
            { DEVID.DEVID_SEQ2_STEP7, Resource.String.AirWare_31173_88337 },
            { DEVID.DEVID_SEQ1_STEP8, Resource.String.AirWare_31172_88323 },
            { DEVID.DEVID_SEQ2_STEP8, Resource.String.AirWare_31173_88338 },
            // Various forms of Motor Out (based on aircraft type)
            { DEVID.DEVID_MODEL_OUT, Resource.String.AirWare_18246_18637 },
            // Combo Switch Names
            { DEVID.DEVID_COMBO_SWITCH1, Resource.String.Name_ComboSwitch1 },
            { DEVID.DEVID_COMBO_SWITCH2, Resource.String.Name_ComboSwitch2 },
            { DEVID.DEVID_COMBO_SWITCH3, Resource.String.Name_ComboSwitch3 },
            { DEVID.DEVID_COMBO_SWITCH4, Resource.String.Name_ComboSwitch4 },
            { DEVID.DEVID_COMBO_SWITCH5, Resource.String.Name_ComboSwitch5 },
            { DEVID.DEVID_COMBO_SWITCH6, Resource.String.Name_ComboSwitch6 },
            { DEVID.DEVID_COMBO_SWITCH7, Resource.String.Name_ComboSwitch7 },
            { DEVID.DEVID_COMBO_SWITCH8, Resource.String.Name_ComboSwitch8 },
            { DEVID.DEVID_COMBO_SWITCH9, Resource.String.Name_ComboSwitch9 },
            { DEVID.DEVID_COMBO_SWITCH10, Resource.String.Name_ComboSwitch10 },
            { DEVID.DEVID_COMBO_SWITCH11, Resource.String.Name_ComboSwitch11 },
            { DEVID.DEVID_COMBO_SWITCH12, Resource.String.Name_ComboSwitch12 },
            { DEVID.DEVID_COMBO_SWITCH13, Resource.String.Name_ComboSwitch13 },
            { DEVID.DEVID_COMBO_SWITCH14, Resource.String.Name_ComboSwitch14 },
            { DEVID.DEVID_COMBO_SWITCH15, Resource.String.Name_ComboSwitch15 },
            { DEVID.DEVID_COMBO_SWITCH16, Resource.String.Name_ComboSwitch16 },

            // Logical Switch Names
            { DEVID.DEVID_LOGICAL_SWITCH1, Resource.String.Name_LogicalSwitch1 },
            { DEVID.DEVID_LOGICAL_SWITCH2, Resource.String.Name_LogicalSwitch2 },
            { DEVID.DEVID_LOGICAL_SWITCH3, Resource.String.Name_LogicalSwitch3 },
            { DEVID.DEVID_LOGICAL_SWITCH4, Resource.String.Name_LogicalSwitch4 },
            { DEVID.DEVID_LOGICAL_SWITCH5, Resource.String.Name_LogicalSwitch5 },
            { DEVID.DEVID_LOGICAL_SWITCH6, Resource.String.Name_LogicalSwitch6 },
            { DEVID.DEVID_LOGICAL_SWITCH7, Resource.String.Name_LogicalSwitch7 },
            { DEVID.DEVID_LOGICAL_SWITCH8, Resource.String.Name_LogicalSwitch8 },
            { DEVID.DEVID_LOGICAL_SWITCH9, Resource.String.Name_LogicalSwitch9 },
            { DEVID.DEVID_LOGICAL_SWITCH10, Resource.String.Name_LogicalSwitch10 },
            { DEVID.DEVID_LOGICAL_SWITCH11, Resource.String.Name_LogicalSwitch11 },
            { DEVID.DEVID_LOGICAL_SWITCH12, Resource.String.Name_LogicalSwitch12 },
            { DEVID.DEVID_LOGICAL_SWITCH13, Resource.String.Name_LogicalSwitch13 },
            { DEVID.DEVID_LOGICAL_SWITCH14, Resource.String.Name_LogicalSwitch14 },
            { DEVID.DEVID_LOGICAL_SWITCH15, Resource.String.Name_LogicalSwitch15 },
            { DEVID.DEVID_LOGICAL_SWITCH16, Resource.String.Name_LogicalSwitch16 },

		};

        /// <summary>
        /// An id counts as valid if it has an entry in the name table or is an input device
        /// (InputDeviceId), which is named after its device.
        /// </summary>
        public static bool IsValidSwitch(DEVID id)
        {
            // The id is cast to int before Enum.IsDefined; that cast must match InputDeviceId's
            // underlying type, otherwise IsDefined throws ArgumentException instead of returning
            // false.
            return _fullNames.ContainsKey(id) || Enum.IsDefined(typeof(InputDeviceId), (int)id);
        }

        /// <summary>
        /// Passes ScreenName.Default, so the timer motor-out and touch-switch mapping cases never
        /// apply. Custom combo and logical switch names are still used, because Default is neither
        /// ComboSetup nor LogicalSelection.
        /// </summary>
        public static string GetFullName(Resources resources, DEVID id)
        {
            return GetFullName(resources, id, ScreenName.Default);
        }

		/// <summary>
		/// The branches are tried in order and the first match returns. For example,
		/// DEVID_MODEL_OUT on a multirotor timer screen returns the motor-out string, but on any
		/// other screen it falls through to its table entry.
		/// </summary>
		public static string GetFullName(Resources resources, DEVID id, ScreenName screenName)
		{
		    var currentModelType = Globals.CPCache.AircraftType;
			// All three conditions are needed: the same id on another screen, or with another
			// aircraft type, gets the ordinary table name.
			if (currentModelType == ModelType.MULTI && screenName == ScreenName.Timer && id == DEVID.DEVID_MODEL_OUT)
			{
				return resources.GetString(Resource.String.MotorOut);
			}
			// On the touch-switch screen a touch id is shown under the name of the regular switch
			// it maps to.
			if (screenName == ScreenName.TouchSwitch && id >= DEVID.DEVID_TOUCH_SWITCH_A && id <= DEVID.DEVID_TOUCH_LAST)
			{
				// The recursive call uses the default screen, so the mapped id cannot re-enter
				// this branch even if the mapping returns another touch id.
				DEVID regularId = SwitchSelectorData.MapTouchIdToRegularId(id);
				return GetFullName(resources, regularId);
			}

			// Handle sequencer step names
			if (id >= DEVID.DEVID_SEQ1_STEP1 && id <= DEVID.DEVID_SEQ2_STEP8)
			{
			    // The resource name is fetched first and stays the result whenever the sequencer
			    // lookup below finds nothing or throws.
			    var retVal = resources.GetString(_fullNames[id]);

			    try
			    {
			        // NumSequencers bounds the offset computed below; an offset at or beyond it
			        // keeps the resource name.
			        int numSeq = Globals.CPCache.NumSequencers;

                    // Determine if we are A or B.  
			        bool isA = id >= DEVID.DEVID_SEQ1_STEP1 && (id <= DEVID.DEVID_SEQ1_STEP8);
                    // These ranges are tested by numeric enum value, so isA and isB depend on the
                    // order in which DEVID declares the step ids.
                    bool isB = id >= DEVID.DEVID_SEQ2_STEP1 && (id <= DEVID.DEVID_SEQ2_STEP8);

			        // The value -1 survives when the id lies in the outer range but in neither
			        // bank, and the bounds check below then skips the cache.
			        int seqIndex = -1;

			        if (isA)
			        {
                        // Lookup the name
			            seqIndex = (int) id - (int) DEVID.DEVID_SEQ1_STEP1;
			        }
			        else if (isB)
			        {
                        // Lookup the name
			            seqIndex = (int) id - (int) DEVID.DEVID_SEQ2_STEP1;
			        }

			        // The offset from the bank's first id selects the sequencer. For example, an
			        // id two above DEVID_SEQ2_STEP1 gives seqIndex 2, which is read only if
			        // NumSequencers is at least 3.
			        if (seqIndex >= 0 && seqIndex < numSeq)
			        {
			            ISequencer sequencerRead = Globals.CPCache.GetSequencer((uint) seqIndex);
			            // A null sequencer keeps the resource name. Otherwise TextA or TextB is
			            // returned as stored, with no empty-string check, unlike the combo and
			            // logical branches.
			            if (sequencerRead != null)
			            {
			                if (isA)
			                {
			                    retVal = sequencerRead.TextA;
			                }
			                else if (isB)
			                {
			                    retVal = sequencerRead.TextB;
			                }
			            }
			        }
			    }
			    catch (Exception)
			    {
			        // Any exception from the cache falls back to the resource name rather than
			        // reaching the caller.
			        retVal = resources.GetString(_fullNames[id]);
			    }


			    return retVal;
			}

            // Handle Combo Switch Names
            if (id >= DEVID.DEVID_COMBO_SWITCH1 && id <= DEVID.DEVID_COMBO_SWITCH16)
            {
                var retVal = resources.GetString(_fullNames[id]);
                // On the combo setup screen the built-in name is always shown, and the model's
                // custom name is not consulted.
                if (screenName != ScreenName.ComboSetup)
                {
                    try
                    {
                        Model model = Globals.GlobalModelCache.getSelectedModel();
                        // The custom name dictionaries are keyed by the DEVID's integer value.
                        int trimId = (int)id;
                        if (model.CustomNames.ComboSwitchNames.ContainsKey(trimId))
                        {
                            string name = model.CustomNames.ComboSwitchNames[trimId].LongName;
                            // A null or empty custom name leaves the built-in name in place.
                            if (!string.IsNullOrEmpty(name))
                            {
                                retVal = name;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while reading the selected model or its custom names falls
                        // back to the built-in name.
                        retVal = resources.GetString(_fullNames[id]);
                    }
                }

                return retVal;
            }

            // Handle Logical Switch Names
            if (id >= DEVID.DEVID_LOGICAL_SWITCH1 && id <= DEVID.DEVID_LOGICAL_SWITCH16)
            {
                var retVal = resources.GetString(_fullNames[id]);
                // Same rule as for combo switches: the logical selection screen shows the built-in
                // name, not the custom one.
                if (screenName != ScreenName.LogicalSelection)
                {
                    try
                    {
                        Model model = Globals.GlobalModelCache.getSelectedModel();
                        int trimId = (int)id;
                        if (model.CustomNames.LogicalSwitchNames.ContainsKey(trimId))
                        {
                            // LongName is used only if non-empty; otherwise the resource name
                            // stays.
                            string name = model.CustomNames.LogicalSwitchNames[trimId].LongName;
                            if (!string.IsNullOrEmpty(name))
                            {
                                retVal = name;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception while reading the model falls back to the built-in name.
                        retVal = resources.GetString(_fullNames[id]);
                    }
                }

                return retVal;
            }

            // Ids in the table that no earlier branch handled get their fixed resource name here.
            if (_fullNames.ContainsKey(id))
			{
				return resources.GetString(_fullNames[id]);
			}
			// An input device with no table entry is named after its device (switches, sticks,
			// knobs, sliders, trims, sequencers, flight mode, always on).
			if (Enum.IsDefined(typeof(InputDeviceId), (int)id))
			{
				return Utils.GetEnumName(typeof(InputDeviceId), (int)id);
			}
			// Other ids with no table entry get a generic fallback string instead of throwing.
			return resources.GetString(Resource.String.AirWare_31001_85755);
		}
	}
}
