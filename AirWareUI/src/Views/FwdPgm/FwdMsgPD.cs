/*
 * Turns numeric field and option ids into display text for a forward-programming screen. The ids
 * are integer constants, and a static dictionary maps each one to an Android string resource.
 * Message resolves an id in a fixed order. Ids in the servo channel range take the name of the
 * matching cached servo, and ids in the flight-mode text range take the selected model's custom
 * flight-mode name. Any other id, or any lookup that fails, uses a caller-supplied override, then
 * the resource string, then a "Field ID <n>" placeholder. Three pieces of static state are shared
 * by every caller: the lazily applied XP1/XP2 remapping, its initialized flag, and the override
 * table. ResetMessageLookups undoes the remapping and clears the flag, so the next Message call
 * decides it again from the current channel count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Content.Res;

using Newtonsoft.Json;

using AirWare.UI.Util;


namespace AirWare.UI.Views.FwdPgm
{
	/// <summary>
	/// Stateless apart from its static fields, so every screen that resolves ids sees the same
	/// remapped XP1/XP2 entries and the same overrides. Ids are plain Int32 values, and the code
	/// does not check them against the constant list. An id that matches no range and no key falls
	/// through to the placeholder text instead of throwing.
	/// </summary>
	public static class FwdMsgPD
	{
		/// <summary>
		/// Ids run upward from 0 with no gaps. Two ranges in the list carry meaning in Message and
		/// must stay contiguous: CHAN_01 through CHAN_32, and FM_1_TXT through FM_10_TXT. Inserting
		/// a constant inside either range, or renumbering one of its ends, changes which ids
		/// resolve from the servo cache or the flight-mode names.
		/// </summary>
		public const Int32 MSG_FWD_PD_BLANK = 0;
		public const Int32 MSG_FWD_PD_Off = 1;
		public const Int32 MSG_FWD_PD_On = 2;
		public const Int32 MSG_FWD_PD_Inh = 3;
		public const Int32 MSG_FWD_PD_Act = 4;
		public const Int32 MSG_FWD_PD_Inhibit = 5;
		public const Int32 MSG_FWD_PD_Active = 6;
		public const Int32 MSG_FWD_PD_ChkboxOff = 7;
		public const Int32 MSG_FWD_PD_ChkboxOn = 8;
		public const Int32 MSG_FWD_PD_Roll = 9;
		public const Int32 MSG_FWD_PD_Pitch = 10;
		public const Int32 MSG_FWD_PD_Yaw = 11;
		/// <summary>
		/// Besides serving as an id, the value 12 is the channel-count threshold in Message. When
		/// Utils.MaxChannelsDisplayed is greater than 12, the XP1 and XP2 ids below are relabeled
		/// with the AUX8 and AUX9 names. Changing this constant's value also moves that threshold.
		/// </summary>
		public const Int32 MSG_FWD_PD_Inhibit_FM = 12;
		public const Int32 MSG_FWD_PD_Gear = 13;
		public const Int32 MSG_FWD_PD_Aux1 = 14;
		public const Int32 MSG_FWD_PD_Aux2 = 15;
		public const Int32 MSG_FWD_PD_Aux3 = 16;
		public const Int32 MSG_FWD_PD_Aux4 = 17;
		public const Int32 MSG_FWD_PD_Aux5 = 18;
		public const Int32 MSG_FWD_PD_Aux6 = 19;
		public const Int32 MSG_FWD_PD_Aux7 = 20;
		/// <summary>
		/// XP1 and XP2 are the only ids whose map entries change at runtime. Message may point them
		/// at the Full_Name_AUX8 and Full_Name_AUX9 resources, and ResetMessageLookups points them
		/// back at their own resources.
		/// </summary>
		public const Int32 MSG_FWD_PD_XP1 = 21;
		public const Int32 MSG_FWD_PD_XP2 = 22;
		public const Int32 MSG_FWD_PD_XP3 = 23;
		public const Int32 MSG_FWD_PD_XP4 = 24;
		public const Int32 MSG_FWD_PD_XP5 = 25;
		public const Int32 MSG_FWD_PD_XP6 = 26;
		public const Int32 MSG_FWD_PD_XP7 = 27;
		public const Int32 MSG_FWD_PD_XP8 = 28;
		public const Int32 MSG_FWD_PD_ORIENT_1 = 29;
		public const Int32 MSG_FWD_PD_ORIENT_2 = 30;
		public const Int32 MSG_FWD_PD_ORIENT_3 = 31;
		public const Int32 MSG_FWD_PD_ORIENT_4 = 32;
		public const Int32 MSG_FWD_PD_ORIENT_5 = 33;
		public const Int32 MSG_FWD_PD_ORIENT_6 = 34;
		public const Int32 MSG_FWD_PD_ORIENT_7 = 35;
		public const Int32 MSG_FWD_PD_ORIENT_8 = 36;
		public const Int32 MSG_FWD_PD_NONE = 37;
		public const Int32 MSG_FWD_PD_A = 38;
		public const Int32 MSG_FWD_PD_B = 39;
		public const Int32 MSG_FWD_PD_BOTH = 40;
		public const Int32 MSG_FWD_PD_5MS = 41;
		public const Int32 MSG_FWD_PD_10MS = 42;
		public const Int32 MSG_FWD_PD_15MS = 43;
		public const Int32 MSG_FWD_PD_20MS = 44;
		public const Int32 MSG_FWD_PD_5_5MS = 45;
		public const Int32 MSG_FWD_PD_11MS = 46;
		public const Int32 MSG_FWD_PD_22MS = 47;
		public const Int32 MSG_FWD_PD_0_25X = 48;
		public const Int32 MSG_FWD_PD_0_5X = 49;
		public const Int32 MSG_FWD_PD_1X = 50;
		public const Int32 MSG_FWD_PD_2X = 51;
		public const Int32 MSG_FWD_PD_4X = 52;
		/// <summary>
		/// CHAN_INH (53) sits just below the channel range tested in Message, so it never goes to
		/// the servo cache and always resolves through the override table or its own resource
		/// string.
		/// </summary>
		public const Int32 MSG_FWD_PD_CHAN_INH = 53;
		/// <summary>
		/// CHAN_01 (54) is the base of the servo lookup: a message id minus 54 is the zero-based
		/// servo index. For example, CHAN_01 gives servo 0 and CHAN_32 (85) gives servo 31.
		/// </summary>
		public const Int32 MSG_FWD_PD_CHAN_01 = 54;
		public const Int32 MSG_FWD_PD_CHAN_02 = 55;
		public const Int32 MSG_FWD_PD_CHAN_03 = 56;
		public const Int32 MSG_FWD_PD_CHAN_04 = 57;
		public const Int32 MSG_FWD_PD_CHAN_05 = 58;
		public const Int32 MSG_FWD_PD_CHAN_06 = 59;
		public const Int32 MSG_FWD_PD_CHAN_07 = 60;
		public const Int32 MSG_FWD_PD_CHAN_08 = 61;
		public const Int32 MSG_FWD_PD_CHAN_09 = 62;
		public const Int32 MSG_FWD_PD_CHAN_10 = 63;
		public const Int32 MSG_FWD_PD_CHAN_11 = 64;
		public const Int32 MSG_FWD_PD_CHAN_12 = 65;
		public const Int32 MSG_FWD_PD_CHAN_13 = 66;
		public const Int32 MSG_FWD_PD_CHAN_14 = 67;
		public const Int32 MSG_FWD_PD_CHAN_15 = 68;
		public const Int32 MSG_FWD_PD_CHAN_16 = 69;
		public const Int32 MSG_FWD_PD_CHAN_17 = 70;
		public const Int32 MSG_FWD_PD_CHAN_18 = 71;
		public const Int32 MSG_FWD_PD_CHAN_19 = 72;
		public const Int32 MSG_FWD_PD_CHAN_20 = 73;
		public const Int32 MSG_FWD_PD_CHAN_21 = 74;
		public const Int32 MSG_FWD_PD_CHAN_22 = 75;
		public const Int32 MSG_FWD_PD_CHAN_23 = 76;
		public const Int32 MSG_FWD_PD_CHAN_24 = 77;
		public const Int32 MSG_FWD_PD_CHAN_25 = 78;
		public const Int32 MSG_FWD_PD_CHAN_26 = 79;
		public const Int32 MSG_FWD_PD_CHAN_27 = 80;
		public const Int32 MSG_FWD_PD_CHAN_28 = 81;
		public const Int32 MSG_FWD_PD_CHAN_29 = 82;
		public const Int32 MSG_FWD_PD_CHAN_30 = 83;
		public const Int32 MSG_FWD_PD_CHAN_31 = 84;
		/// <summary>
		/// CHAN_32 (85) is the inclusive upper end of the servo range. CHAN_01 to CHAN_32 must stay
		/// consecutive for the subtraction in Message to land on the right servo.
		/// </summary>
		public const Int32 MSG_FWD_PD_CHAN_32 = 85;
		public const Int32 MSG_FWD_PD_ORIENT_AS3K_1 = 86;
		public const Int32 MSG_FWD_PD_ORIENT_AS3K_2 = 87;
		public const Int32 MSG_FWD_PD_ORIENT_AS3K_3 = 88;
		public const Int32 MSG_FWD_PD_ORIENT_AS3K_4 = 89;
		public const Int32 MSG_FWD_PD_ORIENT_AS3K_5 = 90;
		public const Int32 MSG_FWD_PD_ORIENT_AS3K_6 = 91;
		public const Int32 MSG_FWD_PD_ORIENT_AS3K_7 = 92;
		public const Int32 MSG_FWD_PD_ORIENT_AS3K_8 = 93;
		public const Int32 MSG_FWD_PD_FS_Inhibit = 94;
		public const Int32 MSG_FWD_PD_FS_HoldLast = 95;
		public const Int32 MSG_FWD_PD_FS_Preset = 96;
		public const Int32 MSG_FWD_PD_FS_Custom = 97;
		public const Int32 MSG_FWD_PD_FS_BindPlug = 98;
		public const Int32 MSG_FWD_PD_FS_BPCustom = 99;
		public const Int32 MSG_FWD_PD_AF_Type_Standard = 100;
		public const Int32 MSG_FWD_PD_AF_Type_SportScale = 101;
		public const Int32 MSG_FWD_PD_AF_Type_3D = 102;
		public const Int32 MSG_FWD_PD_AF_Type_Custom = 103;
		public const Int32 MSG_FWD_PD_PROT_RFU_0 = 104;
		public const Int32 MSG_FWD_PD_PWM_SERVO = 105;
		public const Int32 MSG_FWD_PD_PPM = 106;
		public const Int32 MSG_FWD_PD_FLIGHT_LOG = 107;
		public const Int32 MSG_FWD_PD_REMOTE_RX = 108;
		public const Int32 MSG_FWD_PD_SRXL = 109;
		public const Int32 MSG_FWD_PD_SRXL_BIDIR = 110;
		public const Int32 MSG_FWD_PD_XFIRE_CRSF = 111;
		public const Int32 MSG_FWD_PD_SRXL2 = 112;
		public const Int32 MSG_FWD_PD_PROT_RFU_2 = 113;
		public const Int32 MSG_FWD_PD_PROT_RFU_3 = 114;
		public const Int32 MSG_FWD_PD_PROT_RFU_4 = 115;
		public const Int32 MSG_FWD_PD_SOLLAZA_VTX = 116;
		public const Int32 MSG_FWD_PD_TBS_SMARTAUDIO = 117;
		public const Int32 MSG_FWD_PD_IRC_TRAMP = 118;
		public const Int32 MSG_FWD_PD_PROT_RFU_5 = 119;
		public const Int32 MSG_FWD_PD_PROT_RFU_6 = 120;
		public const Int32 MSG_FWD_PD_PROT_RFU_7 = 121;
		public const Int32 MSG_FWD_PD_PROT_RFU_8 = 122;
		public const Int32 MSG_FWD_PD_STAT_REMOTE_CONNECT = 123;
		public const Int32 MSG_FWD_PD_STAT_SENSOR_STABLE = 124;
		public const Int32 MSG_FWD_PD_STAT_CENTER_STICKS = 125;
		public const Int32 MSG_FWD_PD_STAT_READY = 126;
		public const Int32 MSG_FWD_PD_STAT_READY_NO_SENSOR = 127;
		public const Int32 MSG_FWD_PD_STAT_INIT_SETUP_REQ = 128;
		public const Int32 MSG_FWD_PD_STAT_RFU_2 = 129;
		public const Int32 MSG_FWD_PD_STAT_RFU_3 = 130;
		public const Int32 MSG_FWD_PD_STAT_RFU_4 = 131;
		public const Int32 MSG_FWD_PD_STAT_RFU_5 = 132;
		public const Int32 MSG_FWD_PD_STAT_RFU_6 = 133;
		public const Int32 MSG_FWD_PD_STAT_RFU_7 = 134;
		public const Int32 MSG_FWD_PD_STAT_RFU_8 = 135;
		public const Int32 MSG_FWD_PD_70HZ = 136;
		public const Int32 MSG_FWD_PD_90HZ = 137;
		public const Int32 MSG_FWD_PD_200HZ = 138;
		public const Int32 MSG_FWD_PD_333HZ = 139;
		public const Int32 MSG_FWD_PD_490HZ = 140;
		public const Int32 MSG_FWD_PD_560HZ = 141;
		public const Int32 MSG_FWD_PD_NORMAL = 142;
		public const Int32 MSG_FWD_PD_REVERSE = 143;
		public const Int32 MSG_FWD_PD_NORMAL_SWASH = 144;
		public const Int32 MSG_FWD_PD_CCPM_120 = 145;
		public const Int32 MSG_FWD_PD_CCPM_120_REV = 146;
		public const Int32 MSG_FWD_PD_CCPM_135 = 147;
		public const Int32 MSG_FWD_PD_CCPM_135_REV = 148;
		public const Int32 MSG_FWD_PD_CCPM_140 = 149;
		public const Int32 MSG_FWD_PD_CCPM_140_REV = 150;
		public const Int32 MSG_FWD_PD_CCPM_3_90 = 151;
		public const Int32 MSG_FWD_PD_CCPM_3_90_REV = 152;
		public const Int32 MSG_FWD_PD_CCPM_4_90 = 153;
		public const Int32 MSG_FWD_PD_CCPM_4_90_REV = 154;
		public const Int32 MSG_FWD_PD_CCPM_2_180 = 155;
		public const Int32 MSG_FWD_PD_CCPM_2_180_REV = 156;
		public const Int32 MSG_FWD_PD_CLOCKWISE = 157;
		public const Int32 MSG_FWD_PD_COUNTER_CLOCKWISE = 158;
		public const Int32 MSG_FWD_PD_BEGIN = 159;
		public const Int32 MSG_FWD_PD_SAVE = 160;
		public const Int32 MSG_FWD_PD_CANCEL = 161;
		public const Int32 MSG_FWD_PD_UP = 162;
		public const Int32 MSG_FWD_PD_DOWN = 163;
		public const Int32 MSG_FWD_PD_RETRACTED = 164;
		public const Int32 MSG_FWD_PD_EXTENDED = 165;
		public const Int32 MSG_FWD_PD_115200 = 166;
		public const Int32 MSG_FWD_PD_400000 = 167;
		public const Int32 MSG_FWD_SIGNAL_INH = 168;
		public const Int32 MSG_FWD_SIGNAL_RSSI = 169;
		public const Int32 MSG_FWD_SIGNAL_FLIGHT_LOG = 170;
		public const Int32 MSG_FWD_SIGNAL_BOTH = 171;
		public const Int32 MSG_FWD_RSSI_DBM = 172;
		public const Int32 MSG_FWD_RSSI_PERCENT = 173;
		public const Int32 MSG_FWD_PD_MIX_NORMAL = 174;
		public const Int32 MSG_FWD_PD_MIX_CURVE = 175;
		public const Int32 MSG_FWD_PD_ANGLE_DEMAND = 176;
		public const Int32 MSG_FWD_PD_ENVELOPE = 177;
		public const Int32 MSG_FWD_PD_TX_MODEL = 178;
		public const Int32 MSG_FWD_PD_RX_MODEL = 179;
		public const Int32 MSG_FWD_PD_FLIGHT_MODE_CH = 180;
		public const Int32 MSG_FWD_PD_FM_INH = 181;
		public const Int32 MSG_FWD_PD_FM_1 = 182;
		public const Int32 MSG_FWD_PD_FM_2 = 183;
		public const Int32 MSG_FWD_PD_FM_3 = 184;
		public const Int32 MSG_FWD_PD_FM_4 = 185;
		public const Int32 MSG_FWD_PD_FM_5 = 186;
		public const Int32 MSG_FWD_PD_FM_6 = 187;
		public const Int32 MSG_FWD_PD_FM_7 = 188;
		public const Int32 MSG_FWD_PD_FM_8 = 189;
		public const Int32 MSG_FWD_PD_FM_9 = 190;
		public const Int32 MSG_FWD_PD_FM_10 = 191;
		/// <summary>
		/// FM_INH_TXT (192) lies just below the range Message tests for custom flight-mode names,
		/// so it always resolves through the override table or its resource string, never from the
		/// model.
		/// </summary>
		public const Int32 MSG_FWD_PD_FM_INH_TXT = 192;
		/// <summary>
		/// FM_1_TXT (193) is the base of the flight-mode name lookup: a message id minus 193 is the
		/// zero-based key into the model's FlightModeDisplayName. For example, FM_1_TXT gives key 0
		/// and FM_10_TXT (202) gives key 9.
		/// </summary>
		public const Int32 MSG_FWD_PD_FM_1_TXT = 193;
		public const Int32 MSG_FWD_PD_FM_2_TXT = 194;
		public const Int32 MSG_FWD_PD_FM_3_TXT = 195;
		public const Int32 MSG_FWD_PD_FM_4_TXT = 196;
		public const Int32 MSG_FWD_PD_FM_5_TXT = 197;
		public const Int32 MSG_FWD_PD_FM_6_TXT = 198;
		public const Int32 MSG_FWD_PD_FM_7_TXT = 199;
		public const Int32 MSG_FWD_PD_FM_8_TXT = 200;
		public const Int32 MSG_FWD_PD_FM_9_TXT = 201;
		/// <summary>
		/// FM_10_TXT (202) is the inclusive upper end of the custom flight-mode name range.
		/// </summary>
		public const Int32 MSG_FWD_PD_FM_10_TXT = 202;
		public const Int32 MSG_FWD_PD_ORIENT_FOREAFT_1 = 203;
		public const Int32 MSG_FWD_PD_ORIENT_FOREAFT_2 = 204;
		public const Int32 MSG_FWD_PD_ORIENT_FOREAFT_3 = 205;
		public const Int32 MSG_FWD_PD_ORIENT_FOREAFT_4 = 206;
		public const Int32 MSG_FWD_PD_ORIENT_FOREAFT_5 = 207;
		public const Int32 MSG_FWD_PD_ORIENT_FOREAFT_6 = 208;
		public const Int32 MSG_FWD_PD_ORIENT_FOREAFT_7 = 209;
		public const Int32 MSG_FWD_PD_ORIENT_FOREAFT_8 = 210;
		public const Int32 MSG_FWD_PD_ORIENT_TRANSVERSE_1 = 211;
		public const Int32 MSG_FWD_PD_ORIENT_TRANSVERSE_2 = 212;
		public const Int32 MSG_FWD_PD_ORIENT_TRANSVERSE_3 = 213;
		public const Int32 MSG_FWD_PD_ORIENT_TRANSVERSE_4 = 214;
		public const Int32 MSG_FWD_PD_ORIENT_TRANSVERSE_5 = 215;
		public const Int32 MSG_FWD_PD_ORIENT_TRANSVERSE_6 = 216;
		public const Int32 MSG_FWD_PD_ORIENT_TRANSVERSE_7 = 217;
		public const Int32 MSG_FWD_PD_ORIENT_TRANSVERSE_8 = 218;
		public const Int32 MSG_FWD_PD_ORIENT_VERTICAL_1 = 219;
		public const Int32 MSG_FWD_PD_ORIENT_VERTICAL_2 = 220;
		public const Int32 MSG_FWD_PD_ORIENT_VERTICAL_3 = 221;
		public const Int32 MSG_FWD_PD_ORIENT_VERTICAL_4 = 222;
		public const Int32 MSG_FWD_PD_ORIENT_VERTICAL_5 = 223;
		public const Int32 MSG_FWD_PD_ORIENT_VERTICAL_6 = 224;
		public const Int32 MSG_FWD_PD_ORIENT_VERTICAL_7 = 225;
		public const Int32 MSG_FWD_PD_ORIENT_VERTICAL_8 = 226;
		public const Int32 MSG_FWD_PD_ORIENT_INVALID = 227;
		public const Int32 MSG_FWD_PD_ABSOLUTE = 228;
		public const Int32 MSG_FWD_PD_RELATIVE = 229;
		public const Int32 MSG_FWD_PD_LOW = 230;
		public const Int32 MSG_FWD_PD_MEDIUM = 231;
		public const Int32 MSG_FWD_PD_HIGH = 232;
		public const Int32 MSG_FWD_PD_DOCILE = 233;
		public const Int32 MSG_FWD_PD_SENSITIVE = 234;
		public const Int32 MSG_FWD_PD_AS3X = 235;
		public const Int32 MSG_FWD_PD_SAFE = 236;
		public const Int32 MSG_FWD_PD_RATE = 237;
		public const Int32 MSG_FWD_PD_ATTITUDE = 238;
		public const Int32 MSG_FWD_PD_PROPORTIONAL = 239;
		public const Int32 MSG_FWD_PD_INTEGRAL = 240;
		public const Int32 MSG_FWD_PD_DERIVATIVE = 241;
		public const Int32 MSG_FWD_PD_FIXED = 242;
		public const Int32 MSG_FWD_PD_ADJUSTABLE = 243;
		public const Int32 MSG_FWD_PD_DISABLED = 244;
		public const Int32 MSG_FWD_PD_NITRO = 245;
		public const Int32 MSG_FWD_PD_GAS = 246;
		public const Int32 MSG_FWD_PD_ELECTRIC = 247;
		public const Int32 MSG_FWD_PD_MIX_BRAKE = 248;
		/// <summary>
		/// MAXENTRY has the same value, 248, as MIX_BRAKE, the last id in the list. It is not a key
		/// in the map below: the collection initializer calls Add for each entry, so a second key
		/// of 248 would throw when the class is first used.
		/// </summary>
		public const Int32 MSG_FWD_PD_MAXENTRY = 248;

        /// <summary>
        /// Records whether Message has already decided between the default XP1/XP2 resources and
        /// the AUX8/AUX9 names. It starts false, Message sets it on the first lookup, and only
        /// ResetMessageLookups clears it again. That means the channel-count check runs once per
        /// reset, not on every call.
        /// </summary>
        private static bool _pdMapInitialized = false;

		/// <summary>
		/// Text registered through AddOverride, keyed by message id. In Message it takes priority
		/// over the resource map, but only for ids the channel or flight-mode lookups did not
		/// already resolve. ResetMessageLookups leaves it untouched, so overrides last for the life
		/// of the process.
		/// </summary>
		private static readonly Dictionary<Int32, String> _MsgOverrides = new Dictionary<Int32, String>();
		/// <summary>
		/// Maps each message id to an Android string resource id, pairing each constant with the
		/// resource of matching name. Message reads it, and Message and ResetMessageLookups rewrite
		/// the XP1 and XP2 entries through the indexer. Keys must be unique, because the
		/// initializer adds them one at a time and a repeated key throws during type
		/// initialization.
		/// </summary>
		private static Dictionary<Int32, Int32> _PDMap = new Dictionary<Int32, Int32>
		{
			{ MSG_FWD_PD_BLANK, Resource.String.FWDPGM_MSG_FWD_PD_BLANK },
			{ MSG_FWD_PD_Off, Resource.String.FWDPGM_MSG_FWD_PD_Off },
			{ MSG_FWD_PD_On, Resource.String.FWDPGM_MSG_FWD_PD_On },
			{ MSG_FWD_PD_Inh, Resource.String.FWDPGM_MSG_FWD_PD_Inh },
			{ MSG_FWD_PD_Act, Resource.String.FWDPGM_MSG_FWD_PD_Act },
			{ MSG_FWD_PD_Inhibit, Resource.String.FWDPGM_MSG_FWD_PD_Inhibit },
			{ MSG_FWD_PD_Active, Resource.String.FWDPGM_MSG_FWD_PD_Active },
			{ MSG_FWD_PD_ChkboxOff, Resource.String.FWDPGM_MSG_FWD_PD_ChkboxOff },
			{ MSG_FWD_PD_ChkboxOn, Resource.String.FWDPGM_MSG_FWD_PD_ChkboxOn },
			{ MSG_FWD_PD_Roll, Resource.String.FWDPGM_MSG_FWD_PD_Roll },
			{ MSG_FWD_PD_Pitch, Resource.String.FWDPGM_MSG_FWD_PD_Pitch },
			{ MSG_FWD_PD_Yaw, Resource.String.FWDPGM_MSG_FWD_PD_Yaw },
			{ MSG_FWD_PD_Inhibit_FM, Resource.String.FWDPGM_MSG_FWD_PD_Inhibit_FM },
			{ MSG_FWD_PD_Gear, Resource.String.FWDPGM_MSG_FWD_PD_Gear },
			{ MSG_FWD_PD_Aux1, Resource.String.FWDPGM_MSG_FWD_PD_Aux1 },
			{ MSG_FWD_PD_Aux2, Resource.String.FWDPGM_MSG_FWD_PD_Aux2 },
			{ MSG_FWD_PD_Aux3, Resource.String.FWDPGM_MSG_FWD_PD_Aux3 },
			{ MSG_FWD_PD_Aux4, Resource.String.FWDPGM_MSG_FWD_PD_Aux4 },
			{ MSG_FWD_PD_Aux5, Resource.String.FWDPGM_MSG_FWD_PD_Aux5 },
			{ MSG_FWD_PD_Aux6, Resource.String.FWDPGM_MSG_FWD_PD_Aux6 },
			{ MSG_FWD_PD_Aux7, Resource.String.FWDPGM_MSG_FWD_PD_Aux7 },
			{ MSG_FWD_PD_XP1, Resource.String.FWDPGM_MSG_FWD_PD_XP1 },
			{ MSG_FWD_PD_XP2, Resource.String.FWDPGM_MSG_FWD_PD_XP2 },
			{ MSG_FWD_PD_XP3, Resource.String.FWDPGM_MSG_FWD_PD_XP3 },
			{ MSG_FWD_PD_XP4, Resource.String.FWDPGM_MSG_FWD_PD_XP4 },
			{ MSG_FWD_PD_XP5, Resource.String.FWDPGM_MSG_FWD_PD_XP5 },
			{ MSG_FWD_PD_XP6, Resource.String.FWDPGM_MSG_FWD_PD_XP6 },
			{ MSG_FWD_PD_XP7, Resource.String.FWDPGM_MSG_FWD_PD_XP7 },
			{ MSG_FWD_PD_XP8, Resource.String.FWDPGM_MSG_FWD_PD_XP8 },
			{ MSG_FWD_PD_ORIENT_1, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_1 },
			{ MSG_FWD_PD_ORIENT_2, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_2 },
			{ MSG_FWD_PD_ORIENT_3, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_3 },
			{ MSG_FWD_PD_ORIENT_4, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_4 },
			{ MSG_FWD_PD_ORIENT_5, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_5 },
			{ MSG_FWD_PD_ORIENT_6, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_6 },
			{ MSG_FWD_PD_ORIENT_7, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_7 },
			{ MSG_FWD_PD_ORIENT_8, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_8 },
			{ MSG_FWD_PD_NONE, Resource.String.FWDPGM_MSG_FWD_PD_NONE },
			{ MSG_FWD_PD_A, Resource.String.FWDPGM_MSG_FWD_PD_A },
			{ MSG_FWD_PD_B, Resource.String.FWDPGM_MSG_FWD_PD_B },
			{ MSG_FWD_PD_BOTH, Resource.String.FWDPGM_MSG_FWD_PD_BOTH },
			{ MSG_FWD_PD_5MS, Resource.String.FWDPGM_MSG_FWD_PD_5MS },
			{ MSG_FWD_PD_10MS, Resource.String.FWDPGM_MSG_FWD_PD_10MS },
			{ MSG_FWD_PD_15MS, Resource.String.FWDPGM_MSG_FWD_PD_15MS },
			{ MSG_FWD_PD_20MS, Resource.String.FWDPGM_MSG_FWD_PD_20MS },
			{ MSG_FWD_PD_5_5MS, Resource.String.FWDPGM_MSG_FWD_PD_5_5MS },
			{ MSG_FWD_PD_11MS, Resource.String.FWDPGM_MSG_FWD_PD_11MS },
			{ MSG_FWD_PD_22MS, Resource.String.FWDPGM_MSG_FWD_PD_22MS },
			{ MSG_FWD_PD_0_25X, Resource.String.FWDPGM_MSG_FWD_PD_0_25X },
			{ MSG_FWD_PD_0_5X, Resource.String.FWDPGM_MSG_FWD_PD_0_5X },
			{ MSG_FWD_PD_1X, Resource.String.FWDPGM_MSG_FWD_PD_1X },
			{ MSG_FWD_PD_2X, Resource.String.FWDPGM_MSG_FWD_PD_2X },
			{ MSG_FWD_PD_4X, Resource.String.FWDPGM_MSG_FWD_PD_4X },
			{ MSG_FWD_PD_CHAN_INH, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_INH },
			{ MSG_FWD_PD_CHAN_01, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_01 },
			{ MSG_FWD_PD_CHAN_02, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_02 },
			{ MSG_FWD_PD_CHAN_03, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_03 },
			{ MSG_FWD_PD_CHAN_04, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_04 },
			{ MSG_FWD_PD_CHAN_05, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_05 },
			{ MSG_FWD_PD_CHAN_06, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_06 },
			{ MSG_FWD_PD_CHAN_07, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_07 },
			{ MSG_FWD_PD_CHAN_08, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_08 },
			{ MSG_FWD_PD_CHAN_09, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_09 },
			{ MSG_FWD_PD_CHAN_10, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_10 },
			{ MSG_FWD_PD_CHAN_11, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_11 },
			{ MSG_FWD_PD_CHAN_12, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_12 },
			{ MSG_FWD_PD_CHAN_13, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_13 },
			{ MSG_FWD_PD_CHAN_14, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_14 },
			{ MSG_FWD_PD_CHAN_15, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_15 },
			{ MSG_FWD_PD_CHAN_16, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_16 },
			{ MSG_FWD_PD_CHAN_17, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_17 },
			{ MSG_FWD_PD_CHAN_18, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_18 },
			{ MSG_FWD_PD_CHAN_19, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_19 },
			{ MSG_FWD_PD_CHAN_20, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_20 },
			{ MSG_FWD_PD_CHAN_21, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_21 },
			{ MSG_FWD_PD_CHAN_22, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_22 },
			{ MSG_FWD_PD_CHAN_23, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_23 },
			{ MSG_FWD_PD_CHAN_24, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_24 },
			{ MSG_FWD_PD_CHAN_25, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_25 },
			{ MSG_FWD_PD_CHAN_26, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_26 },
			{ MSG_FWD_PD_CHAN_27, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_27 },
			{ MSG_FWD_PD_CHAN_28, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_28 },
			{ MSG_FWD_PD_CHAN_29, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_29 },
			{ MSG_FWD_PD_CHAN_30, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_30 },
			{ MSG_FWD_PD_CHAN_31, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_31 },
			{ MSG_FWD_PD_CHAN_32, Resource.String.FWDPGM_MSG_FWD_PD_CHAN_32 },
			{ MSG_FWD_PD_ORIENT_AS3K_1, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_AS3K_1 },
			{ MSG_FWD_PD_ORIENT_AS3K_2, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_AS3K_2 },
			{ MSG_FWD_PD_ORIENT_AS3K_3, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_AS3K_3 },
			{ MSG_FWD_PD_ORIENT_AS3K_4, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_AS3K_4 },
			{ MSG_FWD_PD_ORIENT_AS3K_5, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_AS3K_5 },
			{ MSG_FWD_PD_ORIENT_AS3K_6, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_AS3K_6 },
			{ MSG_FWD_PD_ORIENT_AS3K_7, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_AS3K_7 },
			{ MSG_FWD_PD_ORIENT_AS3K_8, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_AS3K_8 },
			{ MSG_FWD_PD_FS_Inhibit, Resource.String.FWDPGM_MSG_FWD_PD_FS_Inhibit },
			{ MSG_FWD_PD_FS_HoldLast, Resource.String.FWDPGM_MSG_FWD_PD_FS_HoldLast },
			{ MSG_FWD_PD_FS_Preset, Resource.String.FWDPGM_MSG_FWD_PD_FS_Preset },
			{ MSG_FWD_PD_FS_Custom, Resource.String.FWDPGM_MSG_FWD_PD_FS_Custom },
			{ MSG_FWD_PD_FS_BindPlug, Resource.String.FWDPGM_MSG_FWD_PD_FS_BindPlug },
			{ MSG_FWD_PD_FS_BPCustom, Resource.String.FWDPGM_MSG_FWD_PD_FS_BPCustom },
			{ MSG_FWD_PD_AF_Type_Standard, Resource.String.FWDPGM_MSG_FWD_PD_AF_Type_Standard },
			{ MSG_FWD_PD_AF_Type_SportScale, Resource.String.FWDPGM_MSG_FWD_PD_AF_Type_SportScale },
			{ MSG_FWD_PD_AF_Type_3D, Resource.String.FWDPGM_MSG_FWD_PD_AF_Type_3D },
			{ MSG_FWD_PD_AF_Type_Custom, Resource.String.FWDPGM_MSG_FWD_PD_AF_Type_Custom },
			{ MSG_FWD_PD_PROT_RFU_0, Resource.String.FWDPGM_MSG_FWD_PD_PROT_RFU_0 },
			{ MSG_FWD_PD_PWM_SERVO, Resource.String.FWDPGM_MSG_FWD_PD_PWM_SERVO },
			{ MSG_FWD_PD_PPM, Resource.String.FWDPGM_MSG_FWD_PD_PPM },
			{ MSG_FWD_PD_FLIGHT_LOG, Resource.String.FWDPGM_MSG_FWD_PD_FLIGHT_LOG },
			{ MSG_FWD_PD_REMOTE_RX, Resource.String.FWDPGM_MSG_FWD_PD_REMOTE_RX },
			{ MSG_FWD_PD_SRXL, Resource.String.FWDPGM_MSG_FWD_PD_SRXL },
			{ MSG_FWD_PD_SRXL_BIDIR, Resource.String.FWDPGM_MSG_FWD_PD_SRXL_BIDIR },
			{ MSG_FWD_PD_XFIRE_CRSF, Resource.String.FWDPGM_MSG_FWD_PD_XFIRE_CRSF },
			{ MSG_FWD_PD_SRXL2, Resource.String.FWDPGM_MSG_FWD_PD_SRXL2 },
			{ MSG_FWD_PD_PROT_RFU_2, Resource.String.FWDPGM_MSG_FWD_PD_PROT_RFU_2 },
			{ MSG_FWD_PD_PROT_RFU_3, Resource.String.FWDPGM_MSG_FWD_PD_PROT_RFU_3 },
			{ MSG_FWD_PD_PROT_RFU_4, Resource.String.FWDPGM_MSG_FWD_PD_PROT_RFU_4 },
			{ MSG_FWD_PD_SOLLAZA_VTX, Resource.String.FWDPGM_MSG_FWD_PD_SOLLAZA_VTX },
			{ MSG_FWD_PD_TBS_SMARTAUDIO, Resource.String.FWDPGM_MSG_FWD_PD_TBS_SMARTAUDIO },
			{ MSG_FWD_PD_IRC_TRAMP, Resource.String.FWDPGM_MSG_FWD_PD_IRC_TRAMP },
			{ MSG_FWD_PD_PROT_RFU_5, Resource.String.FWDPGM_MSG_FWD_PD_PROT_RFU_5 },
			{ MSG_FWD_PD_PROT_RFU_6, Resource.String.FWDPGM_MSG_FWD_PD_PROT_RFU_6 },
			{ MSG_FWD_PD_PROT_RFU_7, Resource.String.FWDPGM_MSG_FWD_PD_PROT_RFU_7 },
			{ MSG_FWD_PD_PROT_RFU_8, Resource.String.FWDPGM_MSG_FWD_PD_PROT_RFU_8 },
			{ MSG_FWD_PD_STAT_REMOTE_CONNECT, Resource.String.FWDPGM_MSG_FWD_PD_STAT_REMOTE_CONNECT },
			{ MSG_FWD_PD_STAT_SENSOR_STABLE, Resource.String.FWDPGM_MSG_FWD_PD_STAT_SENSOR_STABLE },
			{ MSG_FWD_PD_STAT_CENTER_STICKS, Resource.String.FWDPGM_MSG_FWD_PD_STAT_CENTER_STICKS },
			{ MSG_FWD_PD_STAT_READY, Resource.String.FWDPGM_MSG_FWD_PD_STAT_READY },
			{ MSG_FWD_PD_STAT_READY_NO_SENSOR, Resource.String.FWDPGM_MSG_FWD_PD_STAT_READY_NO_SENSOR },
			{ MSG_FWD_PD_STAT_INIT_SETUP_REQ, Resource.String.FWDPGM_MSG_FWD_PD_STAT_INIT_SETUP_REQ },
			{ MSG_FWD_PD_STAT_RFU_2, Resource.String.FWDPGM_MSG_FWD_PD_STAT_RFU_2 },
			{ MSG_FWD_PD_STAT_RFU_3, Resource.String.FWDPGM_MSG_FWD_PD_STAT_RFU_3 },
			{ MSG_FWD_PD_STAT_RFU_4, Resource.String.FWDPGM_MSG_FWD_PD_STAT_RFU_4 },
			{ MSG_FWD_PD_STAT_RFU_5, Resource.String.FWDPGM_MSG_FWD_PD_STAT_RFU_5 },
			{ MSG_FWD_PD_STAT_RFU_6, Resource.String.FWDPGM_MSG_FWD_PD_STAT_RFU_6 },
			{ MSG_FWD_PD_STAT_RFU_7, Resource.String.FWDPGM_MSG_FWD_PD_STAT_RFU_7 },
			{ MSG_FWD_PD_STAT_RFU_8, Resource.String.FWDPGM_MSG_FWD_PD_STAT_RFU_8 },
			{ MSG_FWD_PD_70HZ, Resource.String.FWDPGM_MSG_FWD_PD_70HZ },
			{ MSG_FWD_PD_90HZ, Resource.String.FWDPGM_MSG_FWD_PD_90HZ },
			{ MSG_FWD_PD_200HZ, Resource.String.FWDPGM_MSG_FWD_PD_200HZ },
			{ MSG_FWD_PD_333HZ, Resource.String.FWDPGM_MSG_FWD_PD_333HZ },
			{ MSG_FWD_PD_490HZ, Resource.String.FWDPGM_MSG_FWD_PD_490HZ },
			{ MSG_FWD_PD_560HZ, Resource.String.FWDPGM_MSG_FWD_PD_560HZ },
			{ MSG_FWD_PD_NORMAL, Resource.String.FWDPGM_MSG_FWD_PD_NORMAL },
			{ MSG_FWD_PD_REVERSE, Resource.String.FWDPGM_MSG_FWD_PD_REVERSE },
			{ MSG_FWD_PD_NORMAL_SWASH, Resource.String.FWDPGM_MSG_FWD_PD_NORMAL_SWASH },
			{ MSG_FWD_PD_CCPM_120, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_120 },
			{ MSG_FWD_PD_CCPM_120_REV, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_120_REV },
			{ MSG_FWD_PD_CCPM_135, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_135 },
			{ MSG_FWD_PD_CCPM_135_REV, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_135_REV },
			{ MSG_FWD_PD_CCPM_140, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_140 },
			{ MSG_FWD_PD_CCPM_140_REV, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_140_REV },
			{ MSG_FWD_PD_CCPM_3_90, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_3_90 },
			{ MSG_FWD_PD_CCPM_3_90_REV, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_3_90_REV },
			{ MSG_FWD_PD_CCPM_4_90, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_4_90 },
			{ MSG_FWD_PD_CCPM_4_90_REV, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_4_90_REV },
			{ MSG_FWD_PD_CCPM_2_180, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_2_180 },
			{ MSG_FWD_PD_CCPM_2_180_REV, Resource.String.FWDPGM_MSG_FWD_PD_CCPM_2_180_REV },
			{ MSG_FWD_PD_CLOCKWISE, Resource.String.FWDPGM_MSG_FWD_PD_CLOCKWISE },
			{ MSG_FWD_PD_COUNTER_CLOCKWISE, Resource.String.FWDPGM_MSG_FWD_PD_COUNTER_CLOCKWISE },
			{ MSG_FWD_PD_BEGIN, Resource.String.FWDPGM_MSG_FWD_PD_BEGIN },
			{ MSG_FWD_PD_SAVE, Resource.String.FWDPGM_MSG_FWD_PD_SAVE },
			{ MSG_FWD_PD_CANCEL, Resource.String.FWDPGM_MSG_FWD_PD_CANCEL },
			{ MSG_FWD_PD_UP, Resource.String.FWDPGM_MSG_FWD_PD_UP },
			{ MSG_FWD_PD_DOWN, Resource.String.FWDPGM_MSG_FWD_PD_DOWN },
			{ MSG_FWD_PD_RETRACTED, Resource.String.FWDPGM_MSG_FWD_PD_RETRACTED },
			{ MSG_FWD_PD_EXTENDED, Resource.String.FWDPGM_MSG_FWD_PD_EXTENDED },
			{ MSG_FWD_PD_115200, Resource.String.FWDPGM_MSG_FWD_PD_115200 },
			{ MSG_FWD_PD_400000, Resource.String.FWDPGM_MSG_FWD_PD_400000 },
			{ MSG_FWD_SIGNAL_INH, Resource.String.FWDPGM_MSG_FWD_SIGNAL_INH },
			{ MSG_FWD_SIGNAL_RSSI, Resource.String.FWDPGM_MSG_FWD_SIGNAL_RSSI },
			{ MSG_FWD_SIGNAL_FLIGHT_LOG, Resource.String.FWDPGM_MSG_FWD_SIGNAL_FLIGHT_LOG },
			{ MSG_FWD_SIGNAL_BOTH, Resource.String.FWDPGM_MSG_FWD_SIGNAL_BOTH },
			{ MSG_FWD_RSSI_DBM, Resource.String.FWDPGM_MSG_FWD_RSSI_DBM },
			{ MSG_FWD_RSSI_PERCENT, Resource.String.FWDPGM_MSG_FWD_RSSI_PERCENT },
			{ MSG_FWD_PD_MIX_NORMAL, Resource.String.FWDPGM_MSG_FWD_PD_MIX_NORMAL },
			{ MSG_FWD_PD_MIX_CURVE, Resource.String.FWDPGM_MSG_FWD_PD_MIX_CURVE },
			{ MSG_FWD_PD_ANGLE_DEMAND, Resource.String.FWDPGM_MSG_FWD_PD_ANGLE_DEMAND },
			{ MSG_FWD_PD_ENVELOPE, Resource.String.FWDPGM_MSG_FWD_PD_ENVELOPE },
			{ MSG_FWD_PD_TX_MODEL, Resource.String.FWDPGM_MSG_FWD_PD_TX_MODEL },
			{ MSG_FWD_PD_RX_MODEL, Resource.String.FWDPGM_MSG_FWD_PD_RX_MODEL },
			{ MSG_FWD_PD_FLIGHT_MODE_CH, Resource.String.FWDPGM_MSG_FWD_PD_FLIGHT_MODE_CH },
			{ MSG_FWD_PD_FM_INH, Resource.String.FWDPGM_MSG_FWD_PD_FM_INH },
			{ MSG_FWD_PD_FM_1, Resource.String.FWDPGM_MSG_FWD_PD_FM_1 },
			{ MSG_FWD_PD_FM_2, Resource.String.FWDPGM_MSG_FWD_PD_FM_2 },
			{ MSG_FWD_PD_FM_3, Resource.String.FWDPGM_MSG_FWD_PD_FM_3 },
			{ MSG_FWD_PD_FM_4, Resource.String.FWDPGM_MSG_FWD_PD_FM_4 },
			{ MSG_FWD_PD_FM_5, Resource.String.FWDPGM_MSG_FWD_PD_FM_5 },
			{ MSG_FWD_PD_FM_6, Resource.String.FWDPGM_MSG_FWD_PD_FM_6 },
			{ MSG_FWD_PD_FM_7, Resource.String.FWDPGM_MSG_FWD_PD_FM_7 },
			{ MSG_FWD_PD_FM_8, Resource.String.FWDPGM_MSG_FWD_PD_FM_8 },
			{ MSG_FWD_PD_FM_9, Resource.String.FWDPGM_MSG_FWD_PD_FM_9 },
			{ MSG_FWD_PD_FM_10, Resource.String.FWDPGM_MSG_FWD_PD_FM_10 },
			{ MSG_FWD_PD_FM_INH_TXT, Resource.String.FWDPGM_MSG_FWD_PD_FM_INH_TXT },
			{ MSG_FWD_PD_FM_1_TXT, Resource.String.FWDPGM_MSG_FWD_PD_FM_1_TXT },
			{ MSG_FWD_PD_FM_2_TXT, Resource.String.FWDPGM_MSG_FWD_PD_FM_2_TXT },
			{ MSG_FWD_PD_FM_3_TXT, Resource.String.FWDPGM_MSG_FWD_PD_FM_3_TXT },
			{ MSG_FWD_PD_FM_4_TXT, Resource.String.FWDPGM_MSG_FWD_PD_FM_4_TXT },
			{ MSG_FWD_PD_FM_5_TXT, Resource.String.FWDPGM_MSG_FWD_PD_FM_5_TXT },
			{ MSG_FWD_PD_FM_6_TXT, Resource.String.FWDPGM_MSG_FWD_PD_FM_6_TXT },
			{ MSG_FWD_PD_FM_7_TXT, Resource.String.FWDPGM_MSG_FWD_PD_FM_7_TXT },
			{ MSG_FWD_PD_FM_8_TXT, Resource.String.FWDPGM_MSG_FWD_PD_FM_8_TXT },
			{ MSG_FWD_PD_FM_9_TXT, Resource.String.FWDPGM_MSG_FWD_PD_FM_9_TXT },
			{ MSG_FWD_PD_FM_10_TXT, Resource.String.FWDPGM_MSG_FWD_PD_FM_10_TXT },
			{ MSG_FWD_PD_ORIENT_FOREAFT_1, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_FOREAFT_1 },
			{ MSG_FWD_PD_ORIENT_FOREAFT_2, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_FOREAFT_2 },
			{ MSG_FWD_PD_ORIENT_FOREAFT_3, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_FOREAFT_3 },
			{ MSG_FWD_PD_ORIENT_FOREAFT_4, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_FOREAFT_4 },
			{ MSG_FWD_PD_ORIENT_FOREAFT_5, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_FOREAFT_5 },
			{ MSG_FWD_PD_ORIENT_FOREAFT_6, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_FOREAFT_6 },
			{ MSG_FWD_PD_ORIENT_FOREAFT_7, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_FOREAFT_7 },
			{ MSG_FWD_PD_ORIENT_FOREAFT_8, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_FOREAFT_8 },
			{ MSG_FWD_PD_ORIENT_TRANSVERSE_1, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_TRANSVERSE_1 },
			{ MSG_FWD_PD_ORIENT_TRANSVERSE_2, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_TRANSVERSE_2 },
			{ MSG_FWD_PD_ORIENT_TRANSVERSE_3, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_TRANSVERSE_3 },
			{ MSG_FWD_PD_ORIENT_TRANSVERSE_4, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_TRANSVERSE_4 },
			{ MSG_FWD_PD_ORIENT_TRANSVERSE_5, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_TRANSVERSE_5 },
			{ MSG_FWD_PD_ORIENT_TRANSVERSE_6, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_TRANSVERSE_6 },
			{ MSG_FWD_PD_ORIENT_TRANSVERSE_7, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_TRANSVERSE_7 },
			{ MSG_FWD_PD_ORIENT_TRANSVERSE_8, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_TRANSVERSE_8 },
			{ MSG_FWD_PD_ORIENT_VERTICAL_1, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_VERTICAL_1 },
			{ MSG_FWD_PD_ORIENT_VERTICAL_2, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_VERTICAL_2 },
			{ MSG_FWD_PD_ORIENT_VERTICAL_3, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_VERTICAL_3 },
			{ MSG_FWD_PD_ORIENT_VERTICAL_4, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_VERTICAL_4 },
			{ MSG_FWD_PD_ORIENT_VERTICAL_5, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_VERTICAL_5 },
			{ MSG_FWD_PD_ORIENT_VERTICAL_6, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_VERTICAL_6 },
			{ MSG_FWD_PD_ORIENT_VERTICAL_7, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_VERTICAL_7 },
			{ MSG_FWD_PD_ORIENT_VERTICAL_8, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_VERTICAL_8 },
			{ MSG_FWD_PD_ORIENT_INVALID, Resource.String.FWDPGM_MSG_FWD_PD_ORIENT_INVALID },
			{ MSG_FWD_PD_ABSOLUTE, Resource.String.FWDPGM_MSG_FWD_PD_ABSOLUTE },
			{ MSG_FWD_PD_RELATIVE, Resource.String.FWDPGM_MSG_FWD_PD_RELATIVE },
			{ MSG_FWD_PD_LOW, Resource.String.FWDPGM_MSG_FWD_PD_LOW },
			{ MSG_FWD_PD_MEDIUM, Resource.String.FWDPGM_MSG_FWD_PD_MEDIUM },
			{ MSG_FWD_PD_HIGH, Resource.String.FWDPGM_MSG_FWD_PD_HIGH },
			{ MSG_FWD_PD_DOCILE, Resource.String.FWDPGM_MSG_FWD_PD_DOCILE },
			{ MSG_FWD_PD_SENSITIVE, Resource.String.FWDPGM_MSG_FWD_PD_SENSITIVE },
			{ MSG_FWD_PD_AS3X, Resource.String.FWDPGM_MSG_FWD_PD_AS3X },
			{ MSG_FWD_PD_SAFE, Resource.String.FWDPGM_MSG_FWD_PD_SAFE },
			{ MSG_FWD_PD_RATE, Resource.String.FWDPGM_MSG_FWD_PD_RATE },
			{ MSG_FWD_PD_ATTITUDE, Resource.String.FWDPGM_MSG_FWD_PD_ATTITUDE },
			{ MSG_FWD_PD_PROPORTIONAL, Resource.String.FWDPGM_MSG_FWD_PD_PROPORTIONAL },
			{ MSG_FWD_PD_INTEGRAL, Resource.String.FWDPGM_MSG_FWD_PD_INTEGRAL },
			{ MSG_FWD_PD_DERIVATIVE, Resource.String.FWDPGM_MSG_FWD_PD_DERIVATIVE },
			{ MSG_FWD_PD_FIXED, Resource.String.FWDPGM_MSG_FWD_PD_FIXED },
			{ MSG_FWD_PD_ADJUSTABLE, Resource.String.FWDPGM_MSG_FWD_PD_ADJUSTABLE },
			{ MSG_FWD_PD_DISABLED, Resource.String.FWDPGM_MSG_FWD_PD_DISABLED },
			{ MSG_FWD_PD_NITRO, Resource.String.FWDPGM_MSG_FWD_PD_NITRO },
			{ MSG_FWD_PD_GAS, Resource.String.FWDPGM_MSG_FWD_PD_GAS },
			{ MSG_FWD_PD_ELECTRIC, Resource.String.FWDPGM_MSG_FWD_PD_ELECTRIC },
			{ MSG_FWD_PD_MIX_BRAKE, Resource.String.FWDPGM_MSG_FWD_PD_MIX_BRAKE }
		};

        /// <summary>
        /// Restores the default lookups for the XP1 and XP2 entries and
        /// forces the map to be initialized again on the next lookup.
        /// </summary>
        public static void ResetMessageLookups()
        {
            // Clearing the flag makes the next Message call re-read Utils.MaxChannelsDisplayed, so
            // a changed channel count is picked up after a reset.
            _pdMapInitialized = false;
            // Restoring both defaults is needed because Message's initialization only ever writes
            // the AUX8/AUX9 resources and never writes the defaults back. Without these two lines,
            // a later count of 12 or fewer would keep showing the AUX names.
            _PDMap[MSG_FWD_PD_XP1] = Resource.String.FWDPGM_MSG_FWD_PD_XP1;
            _PDMap[MSG_FWD_PD_XP2] = Resource.String.FWDPGM_MSG_FWD_PD_XP2;
        }

        /// <summary>
        /// Returns the display text for msgId and never lets an exception escape. The first call
        /// after startup or a reset applies the XP1/XP2 remapping. The id is then checked against
        /// the servo channel range (54 to 85) and the flight-mode text range (193 to 202). Ids
        /// outside both ranges, and in-range ids whose lookup finds nothing or throws, go to the
        /// general lookup: override, then resource map, then placeholder. resources is needed for
        /// channel full names and for resource strings.
        /// </summary>
        public static String Message(Resources resources, Int32 msgId)
		{
            // Initialize map if needed
            if (!_pdMapInitialized)
            {
                // Compares the channel count with the constant 12. For example, a count of 13
                // remaps XP1 and XP2 to the AUX8 and AUX9 names, while a count of 12 or fewer
                // leaves the map as it is. The default entries only stay correct if
                // ResetMessageLookups restored them before this check.
                if (Utils.MaxChannelsDisplayed > MSG_FWD_PD_Inhibit_FM)
                {
                    _PDMap[MSG_FWD_PD_XP1] = Resource.String.Full_Name_AUX8;
                    _PDMap[MSG_FWD_PD_XP2] = Resource.String.Full_Name_AUX9;
                }
                // Set on both branches, so a count at or below the threshold is not checked again
                // until ResetMessageLookups clears the flag. A later rise in MaxChannelsDisplayed
                // is therefore ignored until that reset.
                _pdMapInitialized = true;
            }

            // The string is always reassigned before return on every path: by a successful range
            // lookup, or by the general lookup when found stays false.
            String msgStr = String.Empty;
			// True only once a range lookup has produced text. It decides whether the override and
			// resource lookup below runs.
			bool found = false;

			// if we are in a channel range, get the channel definition
			if ((msgId >= FwdMsgPD.MSG_FWD_PD_CHAN_01) && (msgId <= FwdMsgPD.MSG_FWD_PD_CHAN_32))
			{
				// Exceptions from the servo cache or name formatting are swallowed here. The id
				// then falls back to the override table or the CHAN resource string instead of
				// failing the whole screen.
				try
				{
					// Zero-based servo index. For example, msgId 56 (CHAN_03) gives 56 - 54 = 2,
					// the third servo. The range check above keeps it between 0 and 31, so the
					// UInt32 cast never sees a negative value.
					var index = (msgId - MSG_FWD_PD_CHAN_01);
					var appServo = Globals.CPCache.GetServo((UInt32)index);
					// A null servo leaves found false, so the id is shown with its generic channel
					// resource string, or its override if one exists, instead of a servo-specific
					// name.
					if (appServo != null)
					{
						// Only this path reads the resources argument outside the general lookup.
						// A channel name comes from the cached servo, so it wins over any override
						// registered for the same id.
						msgStr = ChannelNameUtils.GetFullName(resources, appServo);
						found = true;
					}
				}
				catch(Exception)
				{
					// Any failure in the servo path leaves found false, so the general lookup
					// below supplies the text.
					found = false;
				}
			}
            else if ((msgId >= FwdMsgPD.MSG_FWD_PD_FM_1_TXT) && (msgId <= FwdMsgPD.MSG_FWD_PD_FM_10_TXT))
            {
                // The model, its name table and the flight-mode list are all read inside this try.
                // A null model, or a failure in either call, ends in the catch and falls back to
                // the FM_n_TXT resource string.
                try
                {
                    // Zero-based flight-mode key. For example, msgId 195 (FM_3_TXT) gives 195 -
                    // 193 = 2. The range check limits it to 0 to 9, so the byte cast cannot
                    // overflow.
                    Byte fm = (byte)(msgId - MSG_FWD_PD_FM_1_TXT);
                    var model = Globals.GlobalModelCache.getSelectedModel();
                    // The number of available flight modes acts as a gate. With one or none,
                    // custom names are ignored and the plain resource text is used even if the
                    // model defines a name.
                    var fms = SwitchSelectorData.GetTotalAvailableFlightModes();
                    // Both conditions must hold. For example, with three available modes and the
                    // model holding names only for keys 0 and 1, FM_3_TXT (key 2) is not found
                    // here and shows its resource string.
                    if ((fms.Count > 1) && model.FlightModeDisplayName.ContainsKey(fm))
                    {
                        // The model's own name is returned as stored, and it takes priority over
                        // any override registered for this id.
                        msgStr = model.FlightModeDisplayName[fm];
                        found = true;
                    }
                }
                catch (Exception)
                {
                    // A failure in the flight-mode path falls back to the general lookup, as in
                    // the channel path.
                    found = false;
                }
            }


            // name not set above so check the general dictionary
            if(!found)
			{
				// Resolution order is override, then resource map, then placeholder. An override
				// therefore replaces the resource text for any id, including ids with no map
				// entry, such as values above 248.
				try
				{
					// first check if we have an override
					if(_MsgOverrides.ContainsKey(msgId))
						msgStr = _MsgOverrides[msgId];
					else if (_PDMap.ContainsKey(msgId))
						msgStr = resources.GetString(_PDMap.First(item => item.Key == msgId).Value);
					else
						msgStr = string.Format("Field ID <{0}>", msgId);
				}
                catch (Exception)
				{
					// Reached when the resource lookup throws, for example when resources is null
					// or the resource id cannot be found. The caller still gets the same
					// placeholder as an unknown id.
					msgStr = string.Format("Field ID <{0}>", msgId);
				}
			}

			// The result is never null on the paths above unless an override or a cached name
			// itself is null, since both are returned as stored.
			return msgStr;
		}

		/// <summary>
		/// Registers replacement text for msgId, overwriting any earlier override for the same id.
		/// The override is used only when Message reaches its general lookup, so it does not
		/// replace a channel name found in the servo cache or a model flight-mode name. It lasts
		/// until the process ends, because ResetMessageLookups does not clear the table.
		/// </summary>
		public static void AddOverride(Int32 msgId, String value)
		{
			// Any exception from the dictionary update is swallowed, so a failed registration
			// leaves the previous text, or no override, in place without telling the caller.
			try
			{
				// Updating in place or adding keeps exactly one override per id. Calling
				// AddOverride twice with the same id leaves only the second value.
				if (_MsgOverrides.ContainsKey(msgId))
					_MsgOverrides[msgId] = value;
				else
					_MsgOverrides.Add(msgId, value);
			}
			catch(Exception)
		    {
				// Ignore if the override fails
		    }
		}
	}
}
