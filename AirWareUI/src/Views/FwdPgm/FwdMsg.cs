/*
 * Resolves numeric message ids to display text for the Android UI. Public integer constants name
 * each id, and _MsgMap pairs most of them with an Android string resource id. Message tries three
 * sources in order. First it checks _MsgOverrides, which AddOverride fills at run time. Next it
 * looks in _MsgMap and reads the text through the Resources object the caller passes. Otherwise it
 * formats a "Field ID <n>" placeholder, so any int yields some text. Because the override table is
 * static, an override added once changes the text every later caller gets for that id.
 */
using Android.Content.Res;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AirWare.UI.Views.FwdPgm
{
    /// <summary>
    /// Both dictionaries are static and are built by the type initializer in textual order,
    /// _MsgOverrides first and _MsgMap last, before Message or AddOverride reads them. Reading only
    /// the const fields never runs that initializer, because C# compiles constant values into the
    /// calling code; changing a value here means callers must be rebuilt to see it. Text ids run
    /// from 0x00 to 0x27F. A few larger word values (0x6000, 0x7CA0, 0x7FFF, 0x8000, 0x8001) sit
    /// beside them with no text entry.
    /// </summary>
    public static class FwdMsg
    {
        /// <summary>
        /// Zero is a real key in _MsgMap and resolves to the FWDPGM_MSG_FWD_NONE resource. That
        /// same resource is reused as the text for every RFU id (0x1E1, 0x214 to 0x219 and 0x25F),
        /// so those ids display exactly as this one does.
        /// </summary>
        public const int MSG_FWD_NONE = 0x00;
        /// <summary>
        /// 32768 is 0x8000, far above MSG_FWD_MAXENTRY (0x27F) and absent from _MsgMap. Unless
        /// AddOverride has registered text for it, Message returns "Field ID &lt;32768&gt;". It is
        /// a separate value from MSG_FWD_FLIGHTMODE (0x47), which does map to a resource, so the
        /// two give different results when passed to Message.
        /// </summary>
        public const int MSG_FWD_FLIGHT_MODE = 32768;

        /// <summary>
        /// 32769 is 0x8001, exactly MSG_FWD_FLIGHT_MODE + 1. Like that neighbour it has no _MsgMap
        /// entry, so without an override Message renders it as "Field ID &lt;32769&gt;".
        /// </summary>
        public const int MSG_FWD_NUMBER_FM = 32769;         // Special handling (Normal mode offset by 1 to accommodate 0x00 None option)

        /// <summary>
        /// 24576 is 0x6000, whose low 12 bits are all zero. With the operand held in those 12 bits,
        /// words of this kind span 0x6000 to 0x6FFF; placing operand 5 there gives 0x6005. No
        /// _MsgMap key falls in that span, so such words never resolve to resource text through
        /// Message.
        /// </summary>
        public const int FP_ID_AS6X_SW_ASSIGN = 24576;       // MSB 0x60 and page ID field 0x00; remaining 12-bits = operand

        /// <summary>
        /// ANDing a word with 0xFFF0 clears only its lowest four bits and keeps bits 4 to 15. For
        /// example 0x7CA3 &amp; 0xFFF0 = 0x7CA0, which equals FP_ID_PAGEID_AUXASSIGN, so words that
        /// differ only in the low nibble become equal after masking. Because the mask is 0x0000FFF0
        /// as an int, any bits above bit 15 are cleared as well.
        /// </summary>
        public const int FP_ID_PAGEID_AUXASSIGN_MASK = 0xfff0;    // Mask to pare out the condition (aux #) from the page ID field in the fp word
        /// <summary>
        /// 0x7CA0 is 31904 in decimal and has a zero low nibble, so masking any word from 0x7CA0
        /// through 0x7CAF with FP_ID_PAGEID_AUXASSIGN_MASK yields exactly this value. It is not an
        /// _MsgMap key; Message would show it as "Field ID &lt;31904&gt;".
        /// </summary>
        public const int FP_ID_PAGEID_AUXASSIGN = 0x7CA0; // MSB 0x7C, and AUX1 in the page ID nibble; remaining 12-bits = operand

        /// <summary>
        /// 0x7FFF is 32767, one below MSG_FWD_FLIGHT_MODE (0x8000). It has no relation in value to
        /// MSG_FWD_AUTOCONFIG (0x8F), which is the id that carries the autoconfig text in _MsgMap.
        /// Message has no entry for 0x7FFF and formats it as "Field ID &lt;32767&gt;".
        /// </summary>
        public const int FP_ID_AUTOCONFIG_START = 0x7FFF;    // Use this for SetOptionsOnPage when we want to send an update 
        // to the field within AutoConfigDetailPage but not actually increment 
        // through the tree.

        public const int MSG_FWD_TYPE_AR636 = 0x01;
        /// <summary>
        /// Type ids run consecutively from 0x01 (MSG_FWD_TYPE_AR636) to 0x29 (MSG_FWD_TYPE_AS6420),
        /// and each has its own resource in _MsgMap. A new type therefore has to take a free value,
        /// such as the next TBD slot. Shifting existing values would change which text an incoming
        /// id resolves to.
        /// </summary>
        public const int MSG_FWD_TYPE_AR6335 = 0x02;
        public const int MSG_FWD_TYPE_AS7410 = 0x03;
        public const int MSG_FWD_TYPE_AR7350 = 0x04;
        public const int MSG_FWD_TYPE_AR9350 = 0x05;
        public const int MSG_FWD_TYPE_AS1000 = 0x06;
        public const int MSG_FWD_TYPE_AS1100 = 0x07;
        public const int MSG_FWD_TYPE_SOLLAZA4649T = 0x08;
        public const int MSG_FWD_TYPE_AR6600T = 0x09;
        public const int MSG_FWD_TYPE_AR6270T = 0x0A;
        public const int MSG_FWD_TYPE_AR8010T = 0x0B;
        public const int MSG_FWD_TYPE_AR9030T = 0x0C;
        public const int MSG_FWD_TYPE_AR9320T = 0x0D;
        public const int MSG_FWD_TYPE_AR9130T = 0x0E;
        public const int MSG_FWD_TYPE_AR12310T = 0x0F;
        public const int MSG_FWD_TYPE_AR20310T = 0x10;
        public const int MSG_FWD_TYPE_AR410 = 0x11;
        public const int MSG_FWD_TYPE_AR620 = 0x12;
        public const int MSG_FWD_TYPE_SOLLAZA4650 = 0x13;
        public const int MSG_FWD_TYPE_SOLLAZA4651T = 0x14;
        public const int MSG_FWD_TYPE_AR637T = 0x15;
        public const int MSG_FWD_TYPE_AR637TA = 0x16;
        public const int MSG_FWD_TYPE_AR6610T = 0x17;
        public const int MSG_FWD_TYPE_FC6250HX = 0x18;
        public const int MSG_FWD_TYPE_AR630 = 0x19;
        public const int MSG_FWD_TYPE_AR8360T = 0x1A;
        public const int MSG_FWD_TYPE_AR8020T = 0x1B;
        public const int MSG_FWD_TYPE_AR10360T = 0x1C;
        public const int MSG_FWD_TYPE_AR10100T = 0x1D;
        public const int MSG_FWD_TYPE_AR631 = 0x1E;
        public const int MSG_FWD_TYPE_SR6100AT = 0x1F;
        public const int MSG_FWD_TYPE_SR6110AT = 0x20;
        public const int MSG_FWD_TYPE_SR6200A = 0x21;
        public const int MSG_FWD_TYPE_SR6300MX = 0x22;
        public const int MSG_FWD_TYPE_AR10400T = 0x23;
        public const int MSG_FWD_TYPE_AR10460T = 0x24;
        public const int MSG_FWD_TYPE_AR14400T = 0x25;
        public const int MSG_FWD_TYPE_AR14460T = 0x26;
        public const int MSG_FWD_TYPE_AR20400T = 0x27;
        public const int MSG_FWD_TYPE_AR20460T = 0x28;
        public const int MSG_FWD_TYPE_AS6420 = 0x29;
        /// <summary>
        /// LAST_DEFINED shares the value 0x29 with MSG_FWD_TYPE_AS6420 and has no _MsgMap entry of
        /// its own. A second entry with the same key would make the dictionary initializer throw.
        /// Message(resources, MSG_FWD_TYPE_LAST_DEFINED) therefore returns the AS6420 text. After a
        /// type is added above 0x29, this value must be raised to stay equal to the highest type
        /// id.
        /// </summary>
        public const int MSG_FWD_TYPE_LAST_DEFINED = 0x29;
        /// <summary>
        /// Each TBD suffix is the decimal form of its value: 0x2A is 42 and 0x3F is 63. Every TBD
        /// id still has its own resource in _MsgMap. As a result, every value from 0x00 through
        /// 0x3F resolves to resource text rather than to the "Field ID" placeholder.
        /// </summary>
        public const int MSG_FWD_TYPE_TBD_42 = 0x2A;    // TBD = To Be determined
        public const int MSG_FWD_TYPE_TBD_43 = 0x2B;
        public const int MSG_FWD_TYPE_TBD_44 = 0x2C;
        public const int MSG_FWD_TYPE_TBD_45 = 0x2D;
        public const int MSG_FWD_TYPE_TBD_46 = 0x2E;
        public const int MSG_FWD_TYPE_TBD_47 = 0x2F;
        public const int MSG_FWD_TYPE_TBD_48 = 0x30;
        public const int MSG_FWD_TYPE_TBD_49 = 0x31;
        public const int MSG_FWD_TYPE_TBD_50 = 0x32;
        public const int MSG_FWD_TYPE_TBD_51 = 0x33;
        public const int MSG_FWD_TYPE_TBD_52 = 0x34;
        public const int MSG_FWD_TYPE_TBD_53 = 0x35;
        public const int MSG_FWD_TYPE_TBD_54 = 0x36;
        public const int MSG_FWD_TYPE_TBD_55 = 0x37;
        public const int MSG_FWD_TYPE_TBD_56 = 0x38;
        public const int MSG_FWD_TYPE_TBD_57 = 0x39;
        public const int MSG_FWD_TYPE_TBD_58 = 0x3A;
        public const int MSG_FWD_TYPE_TBD_59 = 0x3B;
        public const int MSG_FWD_TYPE_TBD_60 = 0x3C;
        public const int MSG_FWD_TYPE_TBD_61 = 0x3D;
        public const int MSG_FWD_TYPE_TBD_62 = 0x3E;
        public const int MSG_FWD_TYPE_TBD_63 = 0x3F;

        /// <summary>
        /// The group from 0x40 to 0x4F starts right after the last type slot (0x3F), so no id here
        /// can collide with a type id. All sixteen values in the group have their own _MsgMap
        /// entry.
        /// </summary>
        public const int MSG_FWD_ROLL = 0x40;
        public const int MSG_FWD_PITCH = 0x41;
        public const int MSG_FWD_YAW = 0x42;
        public const int MSG_FWD_GAIN = 0x43;
        public const int MSG_FWD_EXPONENTIAL = 0x44;
        public const int MSG_FWD_DIFFERENTIAL = 0x45;
        public const int MSG_FWD_PRIORITY = 0x46;
        /// <summary>
        /// 0x47 is the FLIGHTMODE id that _MsgMap maps to text. MSG_FWD_FLIGHT_MODE (0x8000) is a
        /// different constant with no entry, so the two are not interchangeable when calling
        /// Message.
        /// </summary>
        public const int MSG_FWD_FLIGHTMODE = 0x47;
        public const int MSG_FWD_SURFACESETUP = 0x48;
        public const int MSG_FWD_OUTPUTSETUP = 0x49;
        public const int MSG_FWD_FAILSAFE = 0x4A;
        public const int MSG_FWD_MENU = 0x4B;
        public const int MSG_FWD_PRESETFAILSAFE = 0x4C;
        public const int MSG_FWD_VALUE = 0x4D;
        public const int MSG_FWD_POSITION = 0x4E;
        /// <summary>
        /// The suffix 79 is the decimal value of 0x4F. This id maps to its own resource,
        /// FWDPGM_MSG_FWD_TBD_79, so it shows that text rather than the None text used by the RFU
        /// ids.
        /// </summary>
        public const int MSG_FWD_TBD_79 = 0x4F;    //To Be Determined

        /// <summary>
        /// MSG_FWD_OUTPUTS (0x50) sits one below MSG_FWD_OUTPUT_01, so each numbered output id
        /// equals 0x50 plus its number: OUTPUT_10 is 0x5A and OUTPUT_32 is 0x70. It is a separate
        /// id from MSG_FWD_OUTPUT (0xB8) further down, with a separate resource.
        /// </summary>
        public const int MSG_FWD_OUTPUTS = 0x50;
        /// <summary>
        /// The 32 numbered output ids are consecutive and each has its own resource, so 0x50 + n
        /// for n from 1 to 32 always lands on an _MsgMap key. For n = 33 the sum is 0x71, which is
        /// MSG_FWD_PROPORTIONAL, so no output text exists past 32.
        /// </summary>
        public const int MSG_FWD_OUTPUT_01 = 0x51;
        public const int MSG_FWD_OUTPUT_02 = 0x52;
        public const int MSG_FWD_OUTPUT_03 = 0x53;
        public const int MSG_FWD_OUTPUT_04 = 0x54;
        public const int MSG_FWD_OUTPUT_05 = 0x55;
        public const int MSG_FWD_OUTPUT_06 = 0x56;
        public const int MSG_FWD_OUTPUT_07 = 0x57;
        public const int MSG_FWD_OUTPUT_08 = 0x58;
        public const int MSG_FWD_OUTPUT_09 = 0x59;
        public const int MSG_FWD_OUTPUT_10 = 0x5A;
        public const int MSG_FWD_OUTPUT_11 = 0x5B;
        public const int MSG_FWD_OUTPUT_12 = 0x5C;
        public const int MSG_FWD_OUTPUT_13 = 0x5D;
        public const int MSG_FWD_OUTPUT_14 = 0x5E;
        public const int MSG_FWD_OUTPUT_15 = 0x5F;
        public const int MSG_FWD_OUTPUT_16 = 0x60;
        public const int MSG_FWD_OUTPUT_17 = 0x61;
        public const int MSG_FWD_OUTPUT_18 = 0x62;
        public const int MSG_FWD_OUTPUT_19 = 0x63;
        public const int MSG_FWD_OUTPUT_20 = 0x64;
        public const int MSG_FWD_OUTPUT_21 = 0x65;
        public const int MSG_FWD_OUTPUT_22 = 0x66;
        public const int MSG_FWD_OUTPUT_23 = 0x67;
        public const int MSG_FWD_OUTPUT_24 = 0x68;
        public const int MSG_FWD_OUTPUT_25 = 0x69;
        public const int MSG_FWD_OUTPUT_26 = 0x6A;
        public const int MSG_FWD_OUTPUT_27 = 0x6B;
        public const int MSG_FWD_OUTPUT_28 = 0x6C;
        public const int MSG_FWD_OUTPUT_29 = 0x6D;
        public const int MSG_FWD_OUTPUT_30 = 0x6E;
        public const int MSG_FWD_OUTPUT_31 = 0x6F;
        public const int MSG_FWD_OUTPUT_32 = 0x70;
        /// <summary>
        /// Values 0x71 to 0x77 follow MSG_FWD_OUTPUT_32 (0x70) with no gap, and 0x78 starts the
        /// next group. Together with the groups above, the constants fill every value from 0x40 to
        /// 0x7F.
        /// </summary>
        public const int MSG_FWD_PROPORTIONAL = 0x71;
        public const int MSG_FWD_INTEGRAL = 0x72;
        public const int MSG_FWD_DERIVATIVE = 0x73;
        public const int MSG_FWD_AXIS = 0x74;
        public const int MSG_FWD_RATE_PID = 0x75;
        public const int MSG_FWD_ATTITUDE_PID = 0x76;
        public const int MSG_FWD_ABSOLUTE = 0x77;

        /// <summary>
        /// This group takes 0x78 through 0x7F. MSG_FWD_ATTITUDE_GAIN (0x7F) is the last id that
        /// fits in seven bits.
        /// </summary>
        public const int MSG_FWD_FM_CHANNEL = 0x78;
        public const int MSG_FWD_EXPO_PLUS = 0x79;
        public const int MSG_FWD_EXPO_NEG = 0x7A;
        public const int MSG_FWD_DR_PLUS = 0x7B;
        public const int MSG_FWD_DR_NEG = 0x7C;
        public const int MSG_FWD_REVERSE = 0x7D;
        public const int MSG_FWD_RATE_GAIN = 0x7E;
        public const int MSG_FWD_ATTITUDE_GAIN = 0x7F;

        /// <summary>
        /// From 0x80 onward the ids need eight bits. This group runs without a gap up to
        /// MSG_FWD_DELAY (0x8E).
        /// </summary>
        public const int MSG_FWD_ORIENTATION = 0x80;
        public const int MSG_FWD_RELATIVE = 0x81;
        public const int MSG_FWD_HEADING = 0x82;
        public const int MSG_FWD_SOURCE_CHANNEL = 0x83;
        public const int MSG_FWD_LINKED_OUTPUT = 0x84;
        public const int MSG_FWD_FRAME_RATE = 0x85;
        public const int MSG_FWD_SYSTEM_SETUP = 0x86;
        public const int MSG_FWD_FMODE_SETUP = 0x87;
        public const int MSG_FWD_ENABLED_FMODES = 0x88;
        public const int MSG_FWD_GAIN_CHANNEL = 0x89;
        public const int MSG_FWD_GAIN_SENSITIVITY = 0x8A;
        public const int MSG_FWD_PANIC = 0x8B;
        public const int MSG_FWD_MIN_TRAVEL = 0x8C;
        public const int MSG_FWD_MAX_TRAVEL = 0x8D;
        public const int MSG_FWD_DELAY = 0x8E;

        /// <summary>
        /// 0x8F sits between MSG_FWD_DELAY (0x8E) and MSG_FWD_APPLY (0x90). It maps to the
        /// FWDPGM_MSG_FWD_AUTOCONFIG resource like any other entry, and Message gives it no
        /// separate handling. It is not the same value as FP_ID_AUTOCONFIG_START (0x7FFF), which
        /// has no text entry.
        /// </summary>
        public const int MSG_FWD_AUTOCONFIG = 0x8F; // special

        /// <summary>
        /// 0x90 to 0x98 run consecutively. MSG_FWD_BEGIN (0x91) and MSG_FWD_START (0x92) are
        /// distinct ids with distinct resources, so each resolves to its own text.
        /// </summary>
        public const int MSG_FWD_APPLY = 0x90;
        public const int MSG_FWD_BEGIN = 0x91;
        public const int MSG_FWD_START = 0x92;
        public const int MSG_FWD_COMPLETE = 0x93;
        public const int MSG_FWD_DONE = 0x94;
        public const int MSG_FWD_SUCCESS = 0x95;
        public const int MSG_FWD_FAILED = 0x96;
        public const int MSG_FWD_FACTORY_RESET = 0x97;
        public const int MSG_FWD_LOAD_DEFAULTS = 0x98;

        /// <summary>
        /// 0x99 sits alone between MSG_FWD_LOAD_DEFAULTS (0x98) and MSG_FWD_CAPTURE_FAILSAFES
        /// (0x9A) and maps to its own resource.
        /// </summary>
        public const int MSG_FWD_ADVANCED_SETUP = 0x99;

        public const int MSG_FWD_CAPTURE_FAILSAFES = 0x9A;
        public const int MSG_FWD_CUSTOM = 0x9B;
        public const int MSG_FWD_CUSTOM_FAILSAFE = 0x9C;
        public const int MSG_FWD_SAVE_TO_SD = 0x9D;
        public const int MSG_FWD_UPLOAD_FROM_SD = 0x9E;
        public const int MSG_FWD_SAVE_SETTINGS = 0x9F;

        /// <summary>
        /// 0xA0 to 0xA7 continue without a gap from MSG_FWD_SAVE_SETTINGS (0x9F).
        /// </summary>
        public const int MSG_FWD_AND_RESTART_RX = 0xA0;
        public const int MSG_FWD_XFER_ABORTED = 0xA1;
        public const int MSG_FWD_INCOMPATIBLE_DATA = 0xA2;
        public const int MSG_FWD_BASIC_GYRO = 0xA3;
        public const int MSG_FWD_ADVANCED_GYRO = 0xA4;
        public const int MSG_FWD_FIRST_TIME_SETUP = 0xA5;
        /// <summary>
        /// MSG_FWD_REBOOTING_RX (0xA6), MSG_FWD_RECEIVER_IS_REBOOTING (0xB5) and
        /// MSG_FWD_RX_WILL_REBOOT (0xD1) are three separate ids with three separate resources.
        /// Picking a different one of them changes the text Message returns.
        /// </summary>
        public const int MSG_FWD_REBOOTING_RX = 0xA6;
        public const int MSG_FWD_FM_NOT_CFGD = 0xA7;


        /// <summary>
        /// 0xA8 is unrelated to MSG_FWD_TYPE (0xE5) and to the MSG_FWD_TYPE_* range 0x01 to 0x3F;
        /// each of these resolves independently.
        /// </summary>
        public const int MSG_FWD_AIRFRAME_TYPE = 0xA8;

        public const int MSG_FWD_REFRESH_VALUES = 0xA9;

        public const int MSG_FWD_CAPTURE_GAINS = 0xAA;
        public const int MSG_FWD_EFFECTIVE_CAPTURED = 0xAB;
        public const int MSG_FWD_GAINS_DISABLED = 0xAC;

        public const int MSG_FWD_GAIN_CHANNEL_SELECT = 0xAD;

        /// <summary>
        /// MSG_FWD_DYNAMIC_GAIN (0xAE), MSG_FWD_DYNAMIC (0xAF) and MSG_FWD_GAIN (0x43) are separate
        /// keys with separate resources; none is derived from another.
        /// </summary>
        public const int MSG_FWD_DYNAMIC_GAIN = 0xAE;
        public const int MSG_FWD_DYNAMIC = 0xAF;
        public const int MSG_FWD_ON_THE_FLY = 0xB0;

        /// <summary>
        /// 0xB1 is separate from MSG_FWD_FACTORY_RESET (0x97) and MSG_FWD_LOAD_DEFAULTS (0x98), and
        /// each has its own resource.
        /// </summary>
        public const int MSG_FWD_RESET_TO_FACTORY_DEFAULT = 0xB1;

        public const int MSG_FWD_HOLD_STICKS_SW = 0xB2;

        public const int MSG_FWD_IN_POSITION_FOR = 0xB3;

        public const int MSG_FWD_DESIRED_FAILSAFE = 0xB4;

        public const int MSG_FWD_RECEIVER_IS_REBOOTING = 0xB5;
        public const int MSG_FWD_CONNECTION_MAY_BE_LOST = 0xB6;

        /// <summary>
        /// MSG_FWD_INPUT is 0xB7 and MSG_FWD_OUTPUT is 0xB8. MSG_FWD_OUTPUT is not MSG_FWD_OUTPUTS
        /// (0x50), and it lies outside the numbered output run 0x51 to 0x70.
        /// </summary>
        public const int MSG_FWD_INPUT = 0xB7;
        public const int MSG_FWD_OUTPUT = 0xB8;

        public const int MSG_FWD_VTX_PROTOCOL = 0xB9;

        /// <summary>
        /// Each A id is directly followed by its B id: VOLTS 0xBA/0xBB and CHARGED_VOLTS 0xBC/0xBD.
        /// In the CAPACITY pair, 0xBF/0xC0, the B id crosses into 0xC0. MSG_FWD_RESET_CAPACITY
        /// (0xBE) sits between the charged pair and the capacity pair.
        /// </summary>
        public const int MSG_FWD_VOLTS_A = 0xBA;
        public const int MSG_FWD_VOLTS_B = 0xBB;
        public const int MSG_FWD_CHARGED_VOLTS_A = 0xBC;
        public const int MSG_FWD_CHARGED_VOLTS_B = 0xBD;
        public const int MSG_FWD_RESET_CAPACITY = 0xBE;
        public const int MSG_FWD_CAPACITY_A_MAH = 0xBF;

        public const int MSG_FWD_CAPACITY_B_MAH = 0xC0;
        public const int MSG_FWD_AUTOMATIC_RESET = 0xC1;
        public const int MSG_FWD_VOLT_CAP_RESET = 0xC2;
        public const int MSG_FWD_CAPTURE_CHARGED_V = 0xC3;
        public const int MSG_FWD_CAPTURE_V = 0xC4;
        /// <summary>
        /// 0xC5 is distinct from MSG_FWD_TELEMETRY (0x10C) and from the TELESENSOR run that starts
        /// at 0x10D.
        /// </summary>
        public const int MSG_FWD_POWERSAFE_TELEMETRY = 0xC5;
        public const int MSG_FWD_STATUS = 0xC6;
        public const int MSG_FWD_CALIBRATE_SENSOR = 0xC7;
        public const int MSG_FWD_SENSOR_CALIBRATING = 0xC8;
        public const int MSG_FWD_CALIBRATION_COMPLETE = 0xC9;
        public const int MSG_FWD_SAFE_SETUP = 0xCA;
        public const int MSG_FWD_OFFSETS = 0xCB;
        public const int MSG_FWD_PILOT_AUTHORITY = 0xCC;
        public const int MSG_FWD_CAPTURE_LEVEL = 0xCD;

        /// <summary>
        /// MSG_FWD_TX_UPDT_REQD_1 and _2 take 0xCF and 0xD0. Like every numbered set in this class,
        /// each part is its own id with its own resource, and Message returns one part per call.
        /// </summary>
        public const int MSG_FWD_ATTENTION = 0xCE;
        public const int MSG_FWD_TX_UPDT_REQD_1 = 0xCF;
        public const int MSG_FWD_TX_UPDT_REQD_2 = 0xD0;
        public const int MSG_FWD_RX_WILL_REBOOT = 0xD1;

        public const int MSG_FWD_PANIC_SAFE_CHANNEL = 0xD2;

        /// <summary>
        /// MSG_FWD_SWASH_PLATE through MSG_FWD_STYLE occupy 0xD3 to 0xD6, ending just before 0xD7,
        /// the only value from 0x00 to 0x27F that no constant uses.
        /// </summary>
        public const int MSG_FWD_SWASH_PLATE = 0xD3;
        public const int MSG_FWD_DIRECT = 0xD4;
        public const int MSG_FWD_AGILITY = 0xD5;
        public const int MSG_FWD_STYLE = 0xD6;

        /// <summary>
        /// STOP starts at 0xD8, so no constant has the value 0xD7. Message(resources, 0xD7)
        /// therefore finds nothing in _MsgMap and, without an override, returns "Field ID
        /// &lt;215&gt;".
        /// </summary>
        public const int MSG_FWD_STOP = 0xD8;
        public const int MSG_FWD_TRIM_FLIGHT = 0xD9;
        public const int MSG_FWD_SAFE = 0xDA;
        public const int MSG_FWD_STABILITY = 0xDB;
        public const int MSG_FWD_DEG_PER_SEC = 0xDC;
        public const int MSG_FWD_TAILROTOR = 0xDD;
        public const int MSG_FWD_SETUP = 0xDE;
        public const int MSG_FWD_AFR = 0xDF;
        public const int MSG_FWD_COLLECTIVE = 0xE0;
        public const int MSG_FWD_SUB_TRIM = 0xE1;
        public const int MSG_FWD_PHASING = 0xE2;
        public const int MSG_FWD_PRE_COMP = 0xE3;
        public const int MSG_FWD_ERING = 0xE4;
        /// <summary>
        /// MSG_FWD_TYPE shares the prefix of the MSG_FWD_TYPE_* ids but lies outside their 0x01 to
        /// 0x3F range, at 0xE5, and maps to its own resource.
        /// </summary>
        public const int MSG_FWD_TYPE = 0xE5;
        public const int MSG_FWD_TRAVEL = 0xE6;
        public const int MSG_FWD_LEFT = 0xE7;
        public const int MSG_FWD_RIGHT = 0xE8;
        public const int MSG_FWD_FREQUENCY = 0xE9;
        public const int MSG_FWD_FILTER = 0xEA;
        public const int MSG_FWD_LPF = 0xEB;
        public const int MSG_FWD_AVERAGE = 0xEC;
        public const int MSG_FWD_COUNT = 0xED;
        public const int MSG_FWD_HZ = 0xEE;
        public const int MSG_FWD_MODEL = 0xEF;

        public const int MSG_FWD_SIZE = 0xF0;
        public const int MSG_FWD_DEADBAND = 0xF1;
        public const int MSG_FWD_GOVERNOR = 0xF2;
        public const int MSG_FWD_RATIO = 0xF3;
        public const int MSG_FWD_SOFT_START = 0xF4;
        public const int MSG_FWD_AUTO_BAILOUT = 0xF5;
        public const int MSG_FWD_DIRECTION = 0xF6;
        /// <summary>
        /// MSG_FWD_AS3000 (0xF7), MSG_FWD_TELESENSOR_AS3X (0x12C), MSG_FWD_ADV_AS3X (0x1D8) and
        /// MSG_FWD_AS3X (0x1DC) are four different keys, each with its own resource text.
        /// </summary>
        public const int MSG_FWD_AS3000 = 0xF7;
        public const int MSG_FWD_RX_SETTINGS = 0xF8;
        public const int MSG_FWD_GYRO_SETTINGS = 0xF9;
        public const int MSG_FWD_NOSEWHEEL = 0xFA;

        /// <summary>
        /// The three channel ids take 0xFB to 0xFD. MSG_FWD_NOSEWHEEL_CHAN (0xFB) is separate from
        /// MSG_FWD_NOSEWHEEL (0xFA).
        /// </summary>
        public const int MSG_FWD_NOSEWHEEL_CHAN = 0xFB;
        public const int MSG_FWD_GEAR_CHAN = 0xFC;
        public const int MSG_FWD_RETRACT_CHAN = 0xFD;

        public const int MSG_FWD_STICK_PRIORITY = 0xFE;
        /// <summary>
        /// 0xFF is the largest id that fits in one byte. Every id from MSG_FWD_WARN_FLOWN_1 (0x100)
        /// on needs at least nine bits, so a byte-sized value cannot hold it.
        /// </summary>
        public const int MSG_FWD_INTEGRATED_STAB = 0xFF;

        // 0x0100
        public const int MSG_FWD_WARN_FLOWN_1 = 0x100;
        /// <summary>
        /// WARN_FLOWN_1 to _6 occupy 0x100 to 0x105 in order, one resource per part.
        /// </summary>
        public const int MSG_FWD_WARN_FLOWN_2 = 0x101;
        public const int MSG_FWD_WARN_FLOWN_3 = 0x102;
        public const int MSG_FWD_WARN_FLOWN_4 = 0x103;
        public const int MSG_FWD_WARN_FLOWN_5 = 0x104;
        public const int MSG_FWD_WARN_FLOWN_6 = 0x105;
        /// <summary>
        /// WARN_SETUPAGAIN_1 to _6 follow directly at 0x106 to 0x10B.
        /// </summary>
        public const int MSG_FWD_WARN_SETUPAGAIN_1 = 0x106;
        public const int MSG_FWD_WARN_SETUPAGAIN_2 = 0x107;
        public const int MSG_FWD_WARN_SETUPAGAIN_3 = 0x108;
        public const int MSG_FWD_WARN_SETUPAGAIN_4 = 0x109;
        public const int MSG_FWD_WARN_SETUPAGAIN_5 = 0x10A;
        public const int MSG_FWD_WARN_SETUPAGAIN_6 = 0x10B;
        /// <summary>
        /// 0x10C sits one below MSG_FWD_TELESENSOR_NODATA and is not part of the TELESENSOR run
        /// that starts there.
        /// </summary>
        public const int MSG_FWD_TELEMETRY = 0x10C;
        /// <summary>
        /// The TELESENSOR ids form one unbroken run of 128 values, from 0x10D (offset 0x00) to
        /// 0x18C (offset 0x7F). For the RSV_ and UNAS_ names, the hex suffix equals the id minus
        /// 0x10D: RSV_04 is 0x10D + 0x04 = 0x111, and UNAS_72 is 0x10D + 0x72 = 0x17F. Named
        /// sensors fill the offsets in between, so 0x10D + n gives the constant for offset n.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_NODATA = 0x10D;
        public const int MSG_FWD_TELESENSOR_VOLTAGE = 0x10E;
        public const int MSG_FWD_TELESENSOR_TEMP = 0x10F;

        // 0x0110
        public const int MSG_FWD_TELESENSOR_AMPS = 0x110;
        /// <summary>
        /// 0x111 is offset 0x04 from 0x10D. MSG_FWD_TELESENSOR_AMPS, just above, is offset 0x03.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_RSV_04 = 0x111;
        public const int MSG_FWD_TELESENSOR_FC = 0x112;
        public const int MSG_FWD_TELESENSOR_RSV_06 = 0x113;
        public const int MSG_FWD_TELESENSOR_RSV_07 = 0x114;
        public const int MSG_FWD_TELESENSOR_RSV_08 = 0x115;
        /// <summary>
        /// 0x116 is offset 0x09, directly after RSV_08 at offset 0x08.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_FWDPROG = 0x116;
        public const int MSG_FWD_TELESENSOR_POWERBOX = 0x117;
        public const int MSG_FWD_TELESENSOR_LAPTIMER = 0x118;

        /***** Unassigned Types *****/
        public const int MSG_FWD_TELESENSOR_TEXTGEN = 0x119; // Reserved for Future Use (RFU)
        /// <summary>
        /// VTX is 0x11A, offset 0x0D, right after TEXTGEN at 0x119 (offset 0x0C).
        /// </summary>
        public const int MSG_FWD_TELESENSOR_VTX = 0x11A;
        public const int MSG_FWD_TELESENSOR_UNAS_0E = 0x11B; // Reserved for Future Use (RFU)
        public const int MSG_FWD_TELESENSOR_UNAS_0F = 0x11C;
        public const int MSG_FWD_TELESENSOR_UNAS_10 = 0x11D;
        /// <summary>
        /// AIRSPEED is offset 0x11 and ALTITUDE, next, is offset 0x12. Both keep the run unbroken
        /// between UNAS_10 (0x11D) and UNAS_13 (0x120).
        /// </summary>
        public const int MSG_FWD_TELESENSOR_AIRSPEED = 0x11E;
        public const int MSG_FWD_TELESENSOR_ALTITUDE = 0x11F;

        // 0x0120
        public const int MSG_FWD_TELESENSOR_UNAS_13 = 0x120;
        /// <summary>
        /// 0x121 is offset 0x14, one past UNAS_13.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_GMETER = 0x121;
        public const int MSG_FWD_TELESENSOR_TURBINE = 0x122;
        public const int MSG_FWD_TELESENSOR_GPSLOC = 0x123;
        public const int MSG_FWD_TELESENSOR_GPSSTAT = 0x124;
        public const int MSG_FWD_TELESENSOR_RX_MAH = 0x125;
        public const int MSG_FWD_TELESENSOR_TURBINE2 = 0x126;
        public const int MSG_FWD_TELESENSOR_GYRO = 0x127;
        public const int MSG_FWD_TELESENSOR_ATTMAG = 0x128;
        public const int MSG_FWD_TELESENSOR_TILT = 0x129;
        public const int MSG_FWD_TELESENSOR_UNAS_1D = 0x12A;
        /***** Unassigned Types *****/


        public const int MSG_FWD_TELESENSOR_AS6X = 0x12B;
        /// <summary>
        /// AS6X (0x12B) and AS3X (0x12C) take offsets 0x1E and 0x1F, after UNAS_1D at 0x12A.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_AS3X = 0x12C;


        /***** Unassigned Types *****/

        public const int MSG_FWD_TELESENSOR_ESC = 0x12D;
        /// <summary>
        /// MSG_FWD_TELESENSOR_ESC is 0x12D, offset 0x20, so the run continues without a gap into
        /// UNAS_21 at 0x12E.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_UNAS_21 = 0x12E;
        public const int MSG_FWD_TELESENSOR_FUEL = 0x12F;

        // 0x0130
        public const int MSG_FWD_TELESENSOR_UNAS_23 = 0x130;
        public const int MSG_FWD_TELESENSOR_ALPHA6 = 0x131;
        public const int MSG_FWD_TELESENSOR_UNAS_25 = 0x132;
        public const int MSG_FWD_TELESENSOR_GPSBIN = 0x133;
        public const int MSG_FWD_TELESENSOR_UNAS_27 = 0x134;
        public const int MSG_FWD_TELESENSOR_UNAS_28 = 0x135;
        public const int MSG_FWD_TELESENSOR_UNAS_29 = 0x136;
        public const int MSG_FWD_TELESENSOR_UNAS_2A = 0x137;
        public const int MSG_FWD_TELESENSOR_UNAS_2B = 0x138;
        public const int MSG_FWD_TELESENSOR_UNAS_2C = 0x139;
        public const int MSG_FWD_TELESENSOR_UNAS_2D = 0x13A;
        public const int MSG_FWD_TELESENSOR_UNAS_2E = 0x13B;
        public const int MSG_FWD_TELESENSOR_UNAS_2F = 0x13C;
        public const int MSG_FWD_TELESENSOR_UNAS_30 = 0x13D;
        public const int MSG_FWD_TELESENSOR_UNAS_31 = 0x13E;
        public const int MSG_FWD_TELESENSOR_UNAS_32 = 0x13F;
        public const int MSG_FWD_TELESENSOR_UNAS_33 = 0x140;
        /// <summary>
        /// 0x141 is offset 0x34, between UNAS_33 (0x140) and UNAS_35 (0x142).
        /// </summary>
        public const int MSG_FWD_TELESENSOR_FP_MAH = 0x141;
        public const int MSG_FWD_TELESENSOR_UNAS_35 = 0x142;
        public const int MSG_FWD_TELESENSOR_DIGAIR = 0x143;
        public const int MSG_FWD_TELESENSOR_UNAS_37 = 0x144;
        public const int MSG_FWD_TELESENSOR_STRAIN = 0x145;
        public const int MSG_FWD_TELESENSOR_UNAS_39 = 0x146;
        /// <summary>
        /// The suffixes of LIPO_6 and LIPO_14 do not give their offsets. Their ids are 0x147
        /// (offset 0x3A) and 0x14C (offset 0x3F).
        /// </summary>
        public const int MSG_FWD_TELESENSOR_LIPO_6 = 0x147;
        public const int MSG_FWD_TELESENSOR_UNAS_3B = 0x148;
        public const int MSG_FWD_TELESENSOR_UNAS_3C = 0x149;
        public const int MSG_FWD_TELESENSOR_UNAS_3D = 0x14A;
        public const int MSG_FWD_TELESENSOR_UNAS_3E = 0x14B;

        public const int MSG_FWD_TELESENSOR_LIPO_14 = 0x14C;
        public const int MSG_FWD_TELESENSOR_VARIO = 0x14D;
        public const int MSG_FWD_TELESENSOR_UNAS_41 = 0x14E;
        /// <summary>
        /// 0x14F is offset 0x42, following VARIO at offset 0x40 and UNAS_41 at 0x41.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_SMARTBATT = 0x14F;
        public const int MSG_FWD_TELESENSOR_UNAS_43 = 0x150;
        public const int MSG_FWD_TELESENSOR_UNAS_44 = 0x151;
        public const int MSG_FWD_TELESENSOR_UNAS_45 = 0x152;
        public const int MSG_FWD_TELESENSOR_UNAS_46 = 0x153;
        public const int MSG_FWD_TELESENSOR_UNAS_47 = 0x154;
        public const int MSG_FWD_TELESENSOR_UNAS_48 = 0x155;
        public const int MSG_FWD_TELESENSOR_UNAS_49 = 0x156;
        public const int MSG_FWD_TELESENSOR_UNAS_4A = 0x157;
        public const int MSG_FWD_TELESENSOR_UNAS_4B = 0x158;
        public const int MSG_FWD_TELESENSOR_UNAS_4C = 0x159;
        public const int MSG_FWD_TELESENSOR_UNAS_4D = 0x15A;
        public const int MSG_FWD_TELESENSOR_UNAS_4E = 0x15B;
        public const int MSG_FWD_TELESENSOR_UNAS_4F = 0x15C;
        /// <summary>
        /// 16SU is 0x15D, offset 0x50. 16SU32U (0x15F), 16SU32S (0x161) and 16U32SU (0x163)
        /// alternate with UNAS ids at the odd offsets between them.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_16SU = 0x15D;
        public const int MSG_FWD_TELESENSOR_UNAS_51 = 0x15E;
        public const int MSG_FWD_TELESENSOR_16SU32U = 0x15F;

        // 0x160
        public const int MSG_FWD_TELESENSOR_UNAS_53 = 0x160;
        public const int MSG_FWD_TELESENSOR_16SU32S = 0x161;
        public const int MSG_FWD_TELESENSOR_UNAS_55 = 0x162;
        public const int MSG_FWD_TELESENSOR_16U32SU = 0x163;
        public const int MSG_FWD_TELESENSOR_UNAS_57 = 0x164;
        public const int MSG_FWD_TELESENSOR_UNAS_58 = 0x165;
        public const int MSG_FWD_TELESENSOR_UNAS_59 = 0x166;
        public const int MSG_FWD_TELESENSOR_UNAS_5A = 0x167;
        public const int MSG_FWD_TELESENSOR_UNAS_5B = 0x168;
        public const int MSG_FWD_TELESENSOR_UNAS_5C = 0x169;
        public const int MSG_FWD_TELESENSOR_UNAS_5D = 0x16A;
        public const int MSG_FWD_TELESENSOR_UNAS_5E = 0x16B;
        public const int MSG_FWD_TELESENSOR_UNAS_5F = 0x16C;
        /// <summary>
        /// VSPEAK and SMOKEEL take offsets 0x60 and 0x61.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_VSPEAK = 0x16D;
        public const int MSG_FWD_TELESENSOR_SMOKEEL = 0x16E;
        public const int MSG_FWD_TELESENSOR_UNAS_62 = 0x16F;

        // 0x170
        public const int MSG_FWD_TELESENSOR_UNAS_63 = 0x170;
        public const int MSG_FWD_TELESENSOR_UNAS_64 = 0x171;
        public const int MSG_FWD_TELESENSOR_UNAS_65 = 0x172;
        public const int MSG_FWD_TELESENSOR_UNAS_66 = 0x173;
        public const int MSG_FWD_TELESENSOR_UNAS_67 = 0x174;
        /// <summary>
        /// RSV_68 to RSV_6A take 0x175 to 0x177. They are keyed on their own resources, not on the
        /// NONE resource.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_RSV_68 = 0x175;
        public const int MSG_FWD_TELESENSOR_RSV_69 = 0x176;
        public const int MSG_FWD_TELESENSOR_RSV_6A = 0x177;
        /// <summary>
        /// AHRS is 0x178, offset 0x6B, between RSV_6A and RSV_6C.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_AHRS = 0x178;
        public const int MSG_FWD_TELESENSOR_RSV_6C = 0x179;
        public const int MSG_FWD_TELESENSOR_RSV_6D = 0x17A;
        public const int MSG_FWD_TELESENSOR_RSV_6E = 0x17B;
        public const int MSG_FWD_TELESENSOR_RSV_6F = 0x17C;
        public const int MSG_FWD_TELESENSOR_RSV_70 = 0x17D;
        public const int MSG_FWD_TELESENSOR_UNAS_71 = 0x17E;
        public const int MSG_FWD_TELESENSOR_UNAS_72 = 0x17F;

        // 0x180
        public const int MSG_FWD_TELESENSOR_UNAS_73 = 0x180;
        public const int MSG_FWD_TELESENSOR_UNAS_74 = 0x181;
        public const int MSG_FWD_TELESENSOR_UNAS_75 = 0x182;
        public const int MSG_FWD_TELESENSOR_UNAS_76 = 0x183;
        public const int MSG_FWD_TELESENSOR_UNAS_77 = 0x184;
        public const int MSG_FWD_TELESENSOR_UNAS_78 = 0x185;
        public const int MSG_FWD_TELESENSOR_UNAS_79 = 0x186;
        public const int MSG_FWD_TELESENSOR_UNAS_7A = 0x187;
        /// <summary>
        /// ALT_ZERO through QOS take offsets 0x7B to 0x7F, closing the TELESENSOR run.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_ALT_ZERO = 0x188;
        public const int MSG_FWD_TELESENSOR_RTC = 0x189;
        public const int MSG_FWD_TELESENSOR_FRAME = 0x18A;
        public const int MSG_FWD_TELESENSOR_RPM = 0x18B;
        /// <summary>
        /// 0x18C is 0x10D + 0x7F, the last value of the 128-entry TELESENSOR run.
        /// </summary>
        public const int MSG_FWD_TELESENSOR_QOS = 0x18C;

        /// <summary>
        /// 0x18D is the first id after the TELESENSOR run. The non-sensor ids resume here and
        /// continue without a gap.
        /// </summary>
        public const int MSG_FWD_RETRACT_POSITION = 0x18D;
        public const int MSG_FWD_LANDING_GEAR = 0x18E;
        public const int MSG_FWD_LEARN_TRAVEL = 0x18F;
        public const int MSG_FWD_RELEARN_TRAVEL_REV = 0x190;
        /// <summary>
        /// LEARN_TRAVEL_WARN1 to WARN5 occupy 0x191 to 0x195, one resource per part.
        /// </summary>
        public const int MSG_FWD_LEARN_TRAVEL_WARN1 = 0x191;
        public const int MSG_FWD_LEARN_TRAVEL_WARN2 = 0x192;
        public const int MSG_FWD_LEARN_TRAVEL_WARN3 = 0x193;
        public const int MSG_FWD_LEARN_TRAVEL_WARN4 = 0x194;
        public const int MSG_FWD_LEARN_TRAVEL_WARN5 = 0x195;
        public const int MSG_FWD_HEADING_WINDOW = 0x196;
        public const int MSG_FWD_EXTEND_DELAY = 0x197;
        public const int MSG_FWD_BAUDRATE = 0x198;
        public const int MSG_FWD_SRXL_SETTINGS = 0x199;
        public const int MSG_FWD_SIGNAL_QUALITY = 0x19A;
        public const int MSG_FWD_RSSI_UNITS = 0x19B;
        public const int MSG_FWD_ENTER_BIND = 0x19C;
        public const int MSG_FWD_DREXPO = 0x19D;
        public const int MSG_FWD_SURFACE_SETTINGS = 0x19E;
        /// <summary>
        /// MIN_ABSTRAVEL (0x19F) and MAX_ABSTRAVEL (0x1A0) are separate from MIN_TRAVEL (0x8C) and
        /// MAX_TRAVEL (0x8D), and each has its own resource.
        /// </summary>
        public const int MSG_FWD_MIN_ABSTRAVEL = 0x19F;

        // 0x01A0
        public const int MSG_FWD_MAX_ABSTRAVEL = 0x1A0;
        public const int MSG_FWD_AXIS_WEIGHT = 0x1A1;
        public const int MSG_FWD_MIXES = 0x1A2;
        public const int MSG_FWD_MIX_NORMAL = 0x1A3;
        public const int MSG_FWD_MIX_POINT = 0x1A4;
        /// <summary>
        /// MASTER_CH, SLAVE_CH and TARGET_CH run consecutively from 0x1A5 to 0x1A7.
        /// </summary>
        public const int MSG_FWD_MASTER_CH = 0x1A5;
        public const int MSG_FWD_SLAVE_CH = 0x1A6;
        public const int MSG_FWD_TARGET_CH = 0x1A7;
        public const int MSG_FWD_RATE_NEG = 0x1A8;
        public const int MSG_FWD_RATE_POS = 0x1A9;
        public const int MSG_FWD_OFFSET = 0x1AA;
        public const int MSG_FWD_INCLUDE_MASTER_TRIM = 0x1AB;
        public const int MSG_FWD_SWITCH = 0x1AC;
        public const int MSG_FWD_CONDITION = 0x1AD;
        public const int MSG_FWD_ONLY_WHEN_SAFE = 0x1AE;
        /// <summary>
        /// X points run consecutively from X1 at 0x1AF to X10 at 0x1B8, so X_n = 0x1AE + n. For
        /// example, X5 = 0x1AE + 5 = 0x1B3.
        /// </summary>
        public const int MSG_FWD_X1 = 0x1AF;

        // 0x01B0
        public const int MSG_FWD_X2 = 0x1B0;
        public const int MSG_FWD_X3 = 0x1B1;
        public const int MSG_FWD_X4 = 0x1B2;
        public const int MSG_FWD_X5 = 0x1B3;
        public const int MSG_FWD_X6 = 0x1B4;
        public const int MSG_FWD_X7 = 0x1B5;
        public const int MSG_FWD_X8 = 0x1B6;
        public const int MSG_FWD_X9 = 0x1B7;
        public const int MSG_FWD_X10 = 0x1B8;
        /// <summary>
        /// Y1 starts one past X10, so Y_n = 0x1B8 + n: Y1 is 0x1B9 and Y10 is 0x1C2.
        /// </summary>
        public const int MSG_FWD_Y1 = 0x1B9;
        public const int MSG_FWD_Y2 = 0x1BA;
        public const int MSG_FWD_Y3 = 0x1BB;
        public const int MSG_FWD_Y4 = 0x1BC;
        public const int MSG_FWD_Y5 = 0x1BD;
        public const int MSG_FWD_Y6 = 0x1BE;
        public const int MSG_FWD_Y7 = 0x1BF;

        // 0x01C0
        public const int MSG_FWD_Y8 = 0x1C0;
        public const int MSG_FWD_Y9 = 0x1C1;
        public const int MSG_FWD_Y10 = 0x1C2;
        /// <summary>
        /// Mix ids continue one past Y10, so MIX_n = 0x1C2 + n: MIX_01 is 0x1C3 and MIX_20 is
        /// 0x1D6. The next value, 0x1D7, is MSG_FWD_SAFE_SEL_CHAN, so the sum gives no mix text for
        /// n above 20.
        /// </summary>
        public const int MSG_FWD_MIX_01 = 0x1C3;
        public const int MSG_FWD_MIX_02 = 0x1C4;
        public const int MSG_FWD_MIX_03 = 0x1C5;
        public const int MSG_FWD_MIX_04 = 0x1C6;
        public const int MSG_FWD_MIX_05 = 0x1C7;
        public const int MSG_FWD_MIX_06 = 0x1C8;
        public const int MSG_FWD_MIX_07 = 0x1C9;
        public const int MSG_FWD_MIX_08 = 0x1CA;
        public const int MSG_FWD_MIX_09 = 0x1CB;
        public const int MSG_FWD_MIX_10 = 0x1CC;
        public const int MSG_FWD_MIX_11 = 0x1CD;
        public const int MSG_FWD_MIX_12 = 0x1CE;
        public const int MSG_FWD_MIX_13 = 0x1CF;

        // 0x01D0
        public const int MSG_FWD_MIX_14 = 0x1D0;
        public const int MSG_FWD_MIX_15 = 0x1D1;
        public const int MSG_FWD_MIX_16 = 0x1D2;
        public const int MSG_FWD_MIX_17 = 0x1D3;
        public const int MSG_FWD_MIX_18 = 0x1D4;
        public const int MSG_FWD_MIX_19 = 0x1D5;
        public const int MSG_FWD_MIX_20 = 0x1D6;
        /// <summary>
        /// 0x1D7 directly follows MSG_FWD_MIX_20 (0x1D6) and has its own resource.
        /// </summary>
        public const int MSG_FWD_SAFE_SEL_CHAN = 0x1D7;
        /// <summary>
        /// The ADV ids take 0x1D8 to 0x1DB. MSG_FWD_AS3X follows at 0x1DC.
        /// </summary>
        public const int MSG_FWD_ADV_AS3X = 0x1D8;
        public const int MSG_FWD_ADV_RATE = 0x1D9;
        public const int MSG_FWD_ADV_SAFE = 0x1DA;
        public const int MSG_FWD_ADV_ATTITUDE = 0x1DB;
        public const int MSG_FWD_AS3X = 0x1DC;
        public const int MSG_FWD_AS3X_SETTINGS = 0x1DD;
        public const int MSG_FWD_AS3X_GAINS = 0x1DE;
        public const int MSG_FWD_RATE_SETTINGS = 0x1DF;

        // 0x01E0
        public const int MSG_FWD_RATE_GAINS = 0x1E0;
        /// <summary>
        /// 0x1E1 is keyed on the NONE resource, so Message returns the same text for it as for
        /// MSG_FWD_NONE (0) while the two remain different keys.
        /// </summary>
        public const int MSG_FWD_RFU = 0x1E1;
        public const int MSG_FWD_SAFE_SETTINGS = 0x1E2;
        public const int MSG_FWD_SAFE_GAINS = 0x1E3;
        public const int MSG_FWD_ATTITUDE_SETTINGS = 0x1E4;
        public const int MSG_FWD_ATTITUDE_GAINS = 0x1E5;
        public const int MSG_FWD_ATTITUDE_TRIM = 0x1E6;
        public const int MSG_FWD_ENVELOPE = 0x1E7;
        public const int MSG_FWD_ENVELOPE_ANGLES = 0x1E8;
        public const int MSG_FWD_ROLL_RIGHT = 0x1E9;
        public const int MSG_FWD_ROLL_LEFT = 0x1EA;
        public const int MSG_FWD_PITCH_DOWN = 0x1EB;
        public const int MSG_FWD_PITCH_UP = 0x1EC;
        public const int MSG_FWD_PANIC_YAW_COMP = 0x1ED;
        public const int MSG_FWD_THR_TO_PITCH = 0x1EE;

        /// <summary>
        /// MSG_FWD_LOW_THR_TO_PITCH (0x1EF), MSG_FWD_HIGH_THR_TO_PITCH (0x1F0),
        /// MSG_FWD_THR_TO_PITCH (0x1EE) and MSG_FWD_SAFE_THR_TO_PITCH (0x269) are four separate
        /// keys.
        /// </summary>
        public const int MSG_FWD_LOW_THR_TO_PITCH = 0x1EF;
        public const int MSG_FWD_HIGH_THR_TO_PITCH = 0x1F0;
        public const int MSG_FWD_LOW_THROTTLE = 0x1F1;
        public const int MSG_FWD_HIGH_THROTTLE = 0x1F2;
        public const int MSG_FWD_THRESHOLD = 0x1F3;
        public const int MSG_FWD_ANGLE = 0x1F4;
        public const int MSG_FWD_LINEAR = 0x1F5;
        public const int MSG_FWD_FAILSAFE_ANGLES = 0x1F6;
        public const int MSG_FWD_MOUNT_ANGLES = 0x1F7;
        public const int MSG_FWD_SAFE_MODE = 0x1F8;
        public const int MSG_FWD_SAFE_SELECT = 0x1F9;
        public const int MSG_FWD_CHAN_PROC_MODE = 0x1FA;
        public const int MSG_FWD_HEADING_DPS_LIMIT = 0x1FB;
        public const int MSG_FWD_PANIC_FLIGHT_MODE = 0x1FC;
        public const int MSG_FWD_SAFE_FAILSAFE_FLIGHT_MODE = 0x1FD;
        /// <summary>
        /// 0x1FE is separate from MSG_FWD_DEFAULT_FM (0x1FF), and each has its own resource.
        /// </summary>
        public const int MSG_FWD_SAFE_SELECT_DEFAULT_FM = 0x1FE;

        /// <summary>
        /// 0x1FF is the last id below 0x200. MSG_FWD_BIND_PLUG_SAFE_TOGGLE follows at exactly
        /// 0x200.
        /// </summary>
        public const int MSG_FWD_DEFAULT_FM = 0x1FF;
        public const int MSG_FWD_BIND_PLUG_SAFE_TOGGLE = 0x200;
        public const int MSG_FWD_THROTTLE = 0x201;
        public const int MSG_FWD_LOW = 0x202;
        public const int MSG_FWD_IDLE = 0x203;
        public const int MSG_FWD_HOVER = 0x204;
        public const int MSG_FWD_HIGH = 0x205;
        public const int MSG_FWD_ACCEL = 0x206;
        public const int MSG_FWD_ESC = 0x207;
        public const int MSG_FWD_DECAY = 0x208;

        /// <summary>
        /// SAVE_TO_BACKUP (0x209) and RESTORE_FROM_BACKUP (0x20A) are separate from SAVE_TO_SD
        /// (0x9D) and UPLOAD_FROM_SD (0x9E).
        /// </summary>
        public const int MSG_FWD_SAVE_TO_BACKUP = 0x209;
        public const int MSG_FWD_RESTORE_FROM_BACKUP = 0x20A;
        public const int MSG_FWD_RELATIVE_ABSOLUTE_GAIN = 0x20B;
        public const int MSG_FWD_DEVELOPER_SETTINGS = 0x20C;
        public const int MSG_FWD_FIRST_TIME_SAFE_SETUP = 0x20D;
        /// <summary>
        /// WARN_AS3X_TUNED_1 to _6 occupy 0x20E to 0x213, one resource per part.
        /// </summary>
        public const int MSG_FWD_WARN_AS3X_TUNED_1 = 0x20E;

        public const int MSG_FWD_WARN_AS3X_TUNED_2 = 0x20F;
        public const int MSG_FWD_WARN_AS3X_TUNED_3 = 0x210;
        public const int MSG_FWD_WARN_AS3X_TUNED_4 = 0x211;
        public const int MSG_FWD_WARN_AS3X_TUNED_5 = 0x212;
        public const int MSG_FWD_WARN_AS3X_TUNED_6 = 0x213;
        /// <summary>
        /// Each RFU suffix is the decimal value of its id: 0x214 is 532, and 0x219 is 537. All six
        /// of these ids are keyed on the NONE resource, so each displays the same text as
        /// MSG_FWD_NONE.
        /// </summary>
        public const int MSG_FWD_RFU_532 = 0x214;
        public const int MSG_FWD_RFU_533 = 0x215;
        public const int MSG_FWD_RFU_534 = 0x216;
        public const int MSG_FWD_RFU_535 = 0x217;
        public const int MSG_FWD_RFU_536 = 0x218;
        public const int MSG_FWD_RFU_537 = 0x219;
        /// <summary>
        /// ORIENTATION_LEVEL_1 to _5 take 0x21A to 0x21E. ORIENTATION_NOSE_1 to _5 follow directly
        /// at 0x21F to 0x223.
        /// </summary>
        public const int MSG_FWD_ORIENTATION_LEVEL_1 = 0x21A;
        public const int MSG_FWD_ORIENTATION_LEVEL_2 = 0x21B;
        public const int MSG_FWD_ORIENTATION_LEVEL_3 = 0x21C;
        public const int MSG_FWD_ORIENTATION_LEVEL_4 = 0x21D;
        public const int MSG_FWD_ORIENTATION_LEVEL_5 = 0x21E;

        public const int MSG_FWD_ORIENTATION_NOSE_1 = 0x21F;
        public const int MSG_FWD_ORIENTATION_NOSE_2 = 0x220;
        public const int MSG_FWD_ORIENTATION_NOSE_3 = 0x221;
        public const int MSG_FWD_ORIENTATION_NOSE_4 = 0x222;
        public const int MSG_FWD_ORIENTATION_NOSE_5 = 0x223;
        public const int MSG_FWD_CONTINUE = 0x224;
        public const int MSG_FWD_AIRCRAFT_SENSITIVITY = 0x225;
        public const int MSG_FWD_ANGLE_LIMITS = 0x226;
        public const int MSG_FWD_OTHER_SETTINGS = 0x227;
        public const int MSG_FWD_SKIP = 0x228;
        public const int MSG_FWD_SET_ORIENT_MANUALLY = 0x229;
        /// <summary>
        /// 0x22A maps to its own FWDPGM_MSG_FWD_BLANK resource, not to the NONE resource that the
        /// RFU ids share.
        /// </summary>
        public const int MSG_FWD_BLANK = 0x22A;
        public const int MSG_FWD_WARNING = 0x22B;
        /// <summary>
        /// Three five-part sets run back to back: WARN_RESET at 0x22C to 0x230, WARN_BACKUP at
        /// 0x231 to 0x235 and WARN_RESTORE at 0x236 to 0x23A.
        /// </summary>
        public const int MSG_FWD_WARN_RESET_1 = 0x22C;
        public const int MSG_FWD_WARN_RESET_2 = 0x22D;
        public const int MSG_FWD_WARN_RESET_3 = 0x22E;

        public const int MSG_FWD_WARN_RESET_4 = 0x22F;
        public const int MSG_FWD_WARN_RESET_5 = 0x230;
        public const int MSG_FWD_WARN_BACKUP_1 = 0x231;
        public const int MSG_FWD_WARN_BACKUP_2 = 0x232;
        public const int MSG_FWD_WARN_BACKUP_3 = 0x233;
        public const int MSG_FWD_WARN_BACKUP_4 = 0x234;
        public const int MSG_FWD_WARN_BACKUP_5 = 0x235;
        public const int MSG_FWD_WARN_RESTORE_1 = 0x236;
        public const int MSG_FWD_WARN_RESTORE_2 = 0x237;
        public const int MSG_FWD_WARN_RESTORE_3 = 0x238;
        public const int MSG_FWD_WARN_RESTORE_4 = 0x239;
        public const int MSG_FWD_WARN_RESTORE_5 = 0x23A;
        public const int MSG_FWD_PID = 0x23B;
        public const int MSG_FWD_MODE = 0x23C;
        public const int MSG_FWD_COPY_FLIGHT_MODE_SETTINGS = 0x23D;
        public const int MSG_FWD_SOURCE_FLIGHT_MODE = 0x23E;

        public const int MSG_FWD_TARGET_FLIGHT_MODE = 0x23F;
        public const int MSG_FWD_UTILITIES = 0x240;
        public const int MSG_FWD_ADVANCED_GAIN_CHANNELS = 0x241;
        /// <summary>
        /// The numbered gain channel ids follow MSG_FWD_ADVANCED_GAIN_CHANNELS (0x241), so
        /// GAIN_CHANNEL_n = 0x241 + n: channel 1 is 0x242 and channel 10 is 0x24B. The next value,
        /// 0x24C, is MSG_FWD_GAIN_WILL_BE_CAPT_1.
        /// </summary>
        public const int MSG_FWD_GAIN_CHANNEL_1 = 0x242;
        public const int MSG_FWD_GAIN_CHANNEL_2 = 0x243;
        public const int MSG_FWD_GAIN_CHANNEL_3 = 0x244;
        public const int MSG_FWD_GAIN_CHANNEL_4 = 0x245;
        public const int MSG_FWD_GAIN_CHANNEL_5 = 0x246;
        public const int MSG_FWD_GAIN_CHANNEL_6 = 0x247;
        public const int MSG_FWD_GAIN_CHANNEL_7 = 0x248;
        public const int MSG_FWD_GAIN_CHANNEL_8 = 0x249;
        public const int MSG_FWD_GAIN_CHANNEL_9 = 0x24A;
        public const int MSG_FWD_GAIN_CHANNEL_10 = 0x24B;
        /// <summary>
        /// GAIN_WILL_BE_CAPT_1 and _2 (0x24C, 0x24D) are a separate set from GAINS_CAPT_1 to _3
        /// (0x24E to 0x250), and the two prefixes differ by one letter.
        /// </summary>
        public const int MSG_FWD_GAIN_WILL_BE_CAPT_1 = 0x24C;
        public const int MSG_FWD_GAIN_WILL_BE_CAPT_2 = 0x24D;
        public const int MSG_FWD_GAINS_CAPT_1 = 0x24E;

        public const int MSG_FWD_GAINS_CAPT_2 = 0x24F;
        public const int MSG_FWD_GAINS_CAPT_3 = 0x250;
        public const int MSG_FWD_SURE_OVER_TARGET_1 = 0x251;
        public const int MSG_FWD_SURE_OVER_TARGET_2 = 0x252;
        public const int MSG_FWD_SURE_OVER_TARGET_3 = 0x253;
        public const int MSG_FWD_POS_UP_NEG_DN = 0x254;

        public const int MSG_FWD_BEFORE_SAFE_SETUP_1 = 0x255;
        public const int MSG_FWD_BEFORE_SAFE_SETUP_2 = 0x256;
        public const int MSG_FWD_BEFORE_SAFE_SETUP_3 = 0x257;
        /// <summary>
        /// NO (0x258) and YES (0x259) are ordinary keys, each with its own resource.
        /// </summary>
        public const int MSG_FWD_NO = 0x258;
        public const int MSG_FWD_YES = 0x259;

        /// <summary>
        /// WHEN_FM_SEEN_1 to _5 occupy 0x25A to 0x25E.
        /// </summary>
        public const int MSG_FWD_WHEN_FM_SEEN_1 = 0x25A;
        public const int MSG_FWD_WHEN_FM_SEEN_2 = 0x25B;
        public const int MSG_FWD_WHEN_FM_SEEN_3 = 0x25C;
        public const int MSG_FWD_WHEN_FM_SEEN_4 = 0x25D;
        public const int MSG_FWD_WHEN_FM_SEEN_5 = 0x25E;

        /// <summary>
        /// 0x25F is 607 in decimal and is keyed on the NONE resource, like the other RFU ids.
        /// </summary>
        public const int MSG_FWD_RFU_607 = 0x25F;
        public const int MSG_FWD_WARN_COPY_FM_1 = 0x260;
        public const int MSG_FWD_WARN_COPY_FM_2 = 0x261;
        public const int MSG_FWD_WARN_COPY_FM_3 = 0x262;
        /// <summary>
        /// FIXED_ADJ_GAIN (0x263), FIXED (0x264) and ADJUSTABLE (0x265) are three separate keys.
        /// </summary>
        public const int MSG_FWD_FIXED_ADJ_GAIN = 0x263;
        public const int MSG_FWD_FIXED = 0x264;
        public const int MSG_FWD_ADJUSTABLE = 0x265;
        public const int MSG_FWD_HEADING_GAIN = 0x266;
        public const int MSG_FWD_NOSE_UP_ROLL_RIGHT = 0x267;
        public const int MSG_FWD_NOSE_DN_ROLL_LEFT = 0x268;
        public const int MSG_FWD_SAFE_THR_TO_PITCH = 0x269;
        public const int MSG_FWD_CAUTION_YAW = 0x26A;
        public const int MSG_FWD_HEAD_SPEED = 0x26B;
        public const int MSG_FWD_PINION = 0x26C;
        public const int MSG_FWD_MAIN_GEAR = 0x26D;
        public const int MSG_FWD_MOTOR_POLES = 0x26E;

        public const int MSG_FWD_RPM_SENSOR = 0x26F;
        public const int MSG_FWD_OVERV_THRESH = 0x270;
        /// <summary>
        /// This name lacks the MSG_FWD_ prefix but sits in the same sequence at 0x271 and has its
        /// own _MsgMap entry, so a search by that prefix misses it.
        /// </summary>
        public const int MSG_12V_SERVO_BUS = 0x271;
        public const int MSG_FWD_SHOW_ADVANCED_MENUS = 0x272;

        /// <summary>
        /// The S_ ids fill 0x273 to 0x27F, thirteen values. S_THROTTLE (0x277) and S_GAIN (0x27F)
        /// are separate from MSG_FWD_THROTTLE (0x201) and MSG_FWD_GAIN (0x43).
        /// </summary>
        public const int MSG_FWD_S_PERF_MODE = 0x273;
        public const int MSG_FWD_S_STAB_MODE = 0x274;
        public const int MSG_FWD_S_DRIVE_MODE = 0x275;
        public const int MSG_FWD_S_STEERING = 0x276;
        public const int MSG_FWD_S_THROTTLE = 0x277;
        public const int MSG_FWD_S_BRAKE = 0x278;
        public const int MSG_FWD_S_AUX1 = 0x279;
        public const int MSG_FWD_S_AUX2 = 0x27A;
        public const int MSG_FWD_S_AUX3 = 0x27B;
        public const int MSG_FWD_S_AUX4 = 0x27C;
        public const int MSG_FWD_S_AUX5 = 0x27D;
        public const int MSG_FWD_S_FLYWHEEL = 0x27E;
        /// <summary>
        /// 0x27F is the largest key in _MsgMap. MSG_FWD_MAXENTRY, declared next with the same
        /// value, has no entry of its own. An id added above 0x27F leaves MAXENTRY below it unless
        /// MAXENTRY is raised too.
        /// </summary>
        public const int MSG_FWD_S_GAIN = 0x27F;

        // Max entry
        public const int MSG_FWD_MAXENTRY = 0x27F;

        /// <summary>
        /// Holds run-time text overrides keyed by message id, which Message reads before _MsgMap.
        /// The readonly modifier fixes only the reference, so AddOverride still changes the
        /// contents. The table starts empty and keeps its entries for the life of the process.
        /// </summary>
        private static readonly Dictionary<int, string> _MsgOverrides = new Dictionary<int, string>();

        /// <summary>
        /// Returns the text for msgId from the first source that has it: an override, then the
        /// _MsgMap resource read through resources.GetString, then a decimal placeholder.
        /// Exceptions raised during the lookup are caught. If resources is null, overrides and
        /// unknown ids still work, because only the _MsgMap branch touches resources. For example,
        /// Message(res, 0x43) gives the FWDPGM_MSG_FWD_GAIN string, and Message(res, 0xD7) gives
        /// "Field ID &lt;215&gt;".
        /// </summary>
        public static string Message(Resources resources, int msgId)
        {
            // Every branch below and the catch assign msgString, so this initial empty value is
            // always replaced.
            string msgString = string.Empty;
            try
            {
                // Overrides are checked before _MsgMap. An override therefore replaces resource
                // text for ids that have a resource, and it also supplies text for ids with none,
                // such as 0x8000.
                if (_MsgOverrides.ContainsKey(msgId))
                {
                    // The stored string is returned as it was given to AddOverride, with no
                    // resource lookup, so it does not change with the Resources object passed in.
                    msgString = _MsgOverrides[msgId];
                }
                else if (_MsgMap.ContainsKey(msgId))
                {
                    // ContainsKey has already shown the key exists, so First with this predicate
                    // finds the pair and cannot fail for lack of a match. It walks the entries in
                    // order rather than using the hash lookup. The int it yields is passed to
                    // GetString as an Android string resource id, so the text comes from whichever
                    // resource set the given Resources object serves.
                    msgString = resources.GetString(_MsgMap.First(item => item.Key == msgId).Value);
                }
                else
                {
                    // An id with neither an override nor a map entry is shown by its decimal
                    // number; 0x8001, for example, becomes "Field ID <32769>".
                    msgString = string.Format("Field ID <{0}>", msgId);
                }
            }
            catch (Exception)
            {
                // Any exception from the lookup produces the same decimal placeholder as an
                // unknown id. Examples are a NullReferenceException from a null resources, or the
                // exception GetString raises for a resource id it cannot find. The returned text
                // does not tell these cases apart.
                msgString = string.Format("Field ID <{0}>", msgId);
            }

            return msgString;
        }

        /// <summary>
        /// Registers or replaces the text Message returns for msgId, ahead of any _MsgMap resource.
        /// The last call for an id wins: AddOverride(0x43, "A") followed by AddOverride(0x43, "B")
        /// leaves "B". No method here removes an entry, so an override stays in force for every
        /// later caller and every Resources object.
        /// </summary>
        public static void AddOverride(int msgId, string value)
        {
            try
            {
                // Branching on ContainsKey keeps Add from being called for a key that already
                // exists, where Add would throw.
                if (_MsgOverrides.ContainsKey(msgId))
                {
                    _MsgOverrides[msgId] = value;
                }
                else
                {
                    // A new id gets a new entry. Ids outside the constant range, such as 0x8000,
                    // are accepted as well.
                    _MsgOverrides.Add(msgId, value);
                }
            }
            catch (Exception)
            {
                // A failure here is swallowed silently, so the caller gets no sign that the
                // override may not have been stored.
                return;
            }
        }

        /// <summary>
        /// Maps each message id to an Android string resource id and stays fixed after
        /// initialization. The field is private, the class is not partial, and no method here
        /// writes to it. The collection initializer calls Add for each pair, so a repeated key
        /// would throw during type initialization and surface as a TypeInitializationException when
        /// the class is first used. Most keys pair with the resource named FWDPGM_ plus the
        /// constant's name. Ids left out, such as 0x8000 or the FP_ID_ words, fall through to the
        /// placeholder in Message.
        /// </summary>
        private static readonly Dictionary<int, int> _MsgMap = new Dictionary<int, int>
        {
            {MSG_FWD_NONE, Resource.String.FWDPGM_MSG_FWD_NONE },
            {MSG_FWD_TYPE_AR636, Resource.String.FWDPGM_MSG_FWD_TYPE_AR636 },
            {MSG_FWD_TYPE_AR6335, Resource.String.FWDPGM_MSG_FWD_TYPE_AR6335 },
            {MSG_FWD_TYPE_AS7410, Resource.String.FWDPGM_MSG_FWD_TYPE_AS7410 },
            {MSG_FWD_TYPE_AR7350, Resource.String.FWDPGM_MSG_FWD_TYPE_AR7350 },
            {MSG_FWD_TYPE_AR9350, Resource.String.FWDPGM_MSG_FWD_TYPE_AR9350 },
            {MSG_FWD_TYPE_AS1000, Resource.String.FWDPGM_MSG_FWD_TYPE_AS1000 },
            {MSG_FWD_TYPE_AS1100, Resource.String.FWDPGM_MSG_FWD_TYPE_AS1100 },
            {MSG_FWD_TYPE_SOLLAZA4649T, Resource.String.FWDPGM_MSG_FWD_TYPE_SOLLAZA4649T },
            {MSG_FWD_TYPE_AR6600T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR6600T },
            {MSG_FWD_TYPE_AR6270T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR6270T },
            {MSG_FWD_TYPE_AR8010T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR8010T },
            {MSG_FWD_TYPE_AR9030T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR9030T },
            {MSG_FWD_TYPE_AR9320T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR9320T },
            {MSG_FWD_TYPE_AR9130T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR9130T },
            {MSG_FWD_TYPE_AR12310T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR12310T },
            {MSG_FWD_TYPE_AR20310T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR20310T },
            {MSG_FWD_TYPE_AR410, Resource.String.FWDPGM_MSG_FWD_TYPE_AR410 },
            {MSG_FWD_TYPE_AR620, Resource.String.FWDPGM_MSG_FWD_TYPE_AR620 },
            {MSG_FWD_TYPE_SOLLAZA4650, Resource.String.FWDPGM_MSG_FWD_TYPE_SOLLAZA4650 },
            {MSG_FWD_TYPE_SOLLAZA4651T, Resource.String.FWDPGM_MSG_FWD_TYPE_SOLLAZA4651T },
            {MSG_FWD_TYPE_AR637T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR637T },
            {MSG_FWD_TYPE_AR637TA, Resource.String.FWDPGM_MSG_FWD_TYPE_AR637TA },
            {MSG_FWD_TYPE_AR6610T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR6610T },
            {MSG_FWD_TYPE_FC6250HX, Resource.String.FWDPGM_MSG_FWD_TYPE_FC6250HX },
            {MSG_FWD_TYPE_AR630, Resource.String.FWDPGM_MSG_FWD_TYPE_AR630 },
            {MSG_FWD_TYPE_AR8360T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR8360T },
            {MSG_FWD_TYPE_AR8020T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR8020T },
            {MSG_FWD_TYPE_AR10360T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR10360T },
            {MSG_FWD_TYPE_AR10100T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR10100T },
            {MSG_FWD_TYPE_AR631, Resource.String.FWDPGM_MSG_FWD_TYPE_AR631 },
            {MSG_FWD_TYPE_SR6100AT, Resource.String.FWDPGM_MSG_FWD_TYPE_SR6100AT },
            {MSG_FWD_TYPE_SR6110AT, Resource.String.FWDPGM_MSG_FWD_TYPE_SR6110AT },
            {MSG_FWD_TYPE_SR6200A, Resource.String.FWDPGM_MSG_FWD_TYPE_SR6200A },
            {MSG_FWD_TYPE_SR6300MX, Resource.String.FWDPGM_MSG_FWD_TYPE_SR6300MX },
            {MSG_FWD_TYPE_AR10400T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR10400T },
            {MSG_FWD_TYPE_AR10460T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR10460T },
            {MSG_FWD_TYPE_AR14400T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR14400T },
            {MSG_FWD_TYPE_AR14460T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR14460T },
            {MSG_FWD_TYPE_AR20400T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR20400T },
            {MSG_FWD_TYPE_AR20460T, Resource.String.FWDPGM_MSG_FWD_TYPE_AR20460T },
            {MSG_FWD_TYPE_AS6420, Resource.String.FWDPGM_MSG_FWD_TYPE_AS6420 },
            {MSG_FWD_TYPE_TBD_42, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_42 },
            {MSG_FWD_TYPE_TBD_43, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_43 },
            {MSG_FWD_TYPE_TBD_44, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_44 },
            {MSG_FWD_TYPE_TBD_45, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_45 },
            {MSG_FWD_TYPE_TBD_46, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_46 },
            {MSG_FWD_TYPE_TBD_47, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_47 },
            {MSG_FWD_TYPE_TBD_48, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_48 },
            {MSG_FWD_TYPE_TBD_49, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_49 },
            {MSG_FWD_TYPE_TBD_50, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_50 },
            {MSG_FWD_TYPE_TBD_51, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_51 },
            {MSG_FWD_TYPE_TBD_52, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_52 },
            {MSG_FWD_TYPE_TBD_53, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_53 },
            {MSG_FWD_TYPE_TBD_54, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_54 },
            {MSG_FWD_TYPE_TBD_55, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_55 },
            {MSG_FWD_TYPE_TBD_56, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_56 },
            {MSG_FWD_TYPE_TBD_57, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_57 },
            {MSG_FWD_TYPE_TBD_58, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_58 },
            {MSG_FWD_TYPE_TBD_59, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_59 },
            {MSG_FWD_TYPE_TBD_60, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_60 },
            {MSG_FWD_TYPE_TBD_61, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_61 },
            {MSG_FWD_TYPE_TBD_62, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_62 },
            {MSG_FWD_TYPE_TBD_63, Resource.String.FWDPGM_MSG_FWD_TYPE_TBD_63 },
            {MSG_FWD_ROLL, Resource.String.FWDPGM_MSG_FWD_ROLL },
            {MSG_FWD_PITCH, Resource.String.FWDPGM_MSG_FWD_PITCH },
            {MSG_FWD_YAW, Resource.String.FWDPGM_MSG_FWD_YAW },
            {MSG_FWD_GAIN, Resource.String.FWDPGM_MSG_FWD_GAIN },
            {MSG_FWD_EXPONENTIAL, Resource.String.FWDPGM_MSG_FWD_EXPONENTIAL },
            {MSG_FWD_DIFFERENTIAL, Resource.String.FWDPGM_MSG_FWD_DIFFERENTIAL },
            {MSG_FWD_PRIORITY, Resource.String.FWDPGM_MSG_FWD_PRIORITY },
            {MSG_FWD_FLIGHTMODE, Resource.String.FWDPGM_MSG_FWD_FLIGHTMODE },
            {MSG_FWD_SURFACESETUP, Resource.String.FWDPGM_MSG_FWD_SURFACESETUP },
            {MSG_FWD_OUTPUTSETUP, Resource.String.FWDPGM_MSG_FWD_OUTPUTSETUP },
            {MSG_FWD_FAILSAFE, Resource.String.FWDPGM_MSG_FWD_FAILSAFE },
            {MSG_FWD_MENU, Resource.String.FWDPGM_MSG_FWD_MENU },
            {MSG_FWD_PRESETFAILSAFE, Resource.String.FWDPGM_MSG_FWD_PRESETFAILSAFE },
            {MSG_FWD_VALUE, Resource.String.FWDPGM_MSG_FWD_VALUE },
            {MSG_FWD_POSITION, Resource.String.FWDPGM_MSG_FWD_POSITION },
            {MSG_FWD_TBD_79, Resource.String.FWDPGM_MSG_FWD_TBD_79 },
            {MSG_FWD_OUTPUTS, Resource.String.FWDPGM_MSG_FWD_OUTPUTS },
            {MSG_FWD_OUTPUT_01, Resource.String.FWDPGM_MSG_FWD_OUTPUT_01 },
            {MSG_FWD_OUTPUT_02, Resource.String.FWDPGM_MSG_FWD_OUTPUT_02 },
            {MSG_FWD_OUTPUT_03, Resource.String.FWDPGM_MSG_FWD_OUTPUT_03 },
            {MSG_FWD_OUTPUT_04, Resource.String.FWDPGM_MSG_FWD_OUTPUT_04 },
            {MSG_FWD_OUTPUT_05, Resource.String.FWDPGM_MSG_FWD_OUTPUT_05 },
            {MSG_FWD_OUTPUT_06, Resource.String.FWDPGM_MSG_FWD_OUTPUT_06 },
            {MSG_FWD_OUTPUT_07, Resource.String.FWDPGM_MSG_FWD_OUTPUT_07 },
            {MSG_FWD_OUTPUT_08, Resource.String.FWDPGM_MSG_FWD_OUTPUT_08 },
            {MSG_FWD_OUTPUT_09, Resource.String.FWDPGM_MSG_FWD_OUTPUT_09 },
            {MSG_FWD_OUTPUT_10, Resource.String.FWDPGM_MSG_FWD_OUTPUT_10 },
            {MSG_FWD_OUTPUT_11, Resource.String.FWDPGM_MSG_FWD_OUTPUT_11 },
            {MSG_FWD_OUTPUT_12, Resource.String.FWDPGM_MSG_FWD_OUTPUT_12 },
            {MSG_FWD_OUTPUT_13, Resource.String.FWDPGM_MSG_FWD_OUTPUT_13 },
            {MSG_FWD_OUTPUT_14, Resource.String.FWDPGM_MSG_FWD_OUTPUT_14 },
            {MSG_FWD_OUTPUT_15, Resource.String.FWDPGM_MSG_FWD_OUTPUT_15 },
            {MSG_FWD_OUTPUT_16, Resource.String.FWDPGM_MSG_FWD_OUTPUT_16 },
            {MSG_FWD_OUTPUT_17, Resource.String.FWDPGM_MSG_FWD_OUTPUT_17 },
            {MSG_FWD_OUTPUT_18, Resource.String.FWDPGM_MSG_FWD_OUTPUT_18 },
            {MSG_FWD_OUTPUT_19, Resource.String.FWDPGM_MSG_FWD_OUTPUT_19 },
            {MSG_FWD_OUTPUT_20, Resource.String.FWDPGM_MSG_FWD_OUTPUT_20 },
            {MSG_FWD_OUTPUT_21, Resource.String.FWDPGM_MSG_FWD_OUTPUT_21 },
            {MSG_FWD_OUTPUT_22, Resource.String.FWDPGM_MSG_FWD_OUTPUT_22 },
            {MSG_FWD_OUTPUT_23, Resource.String.FWDPGM_MSG_FWD_OUTPUT_23 },
            {MSG_FWD_OUTPUT_24, Resource.String.FWDPGM_MSG_FWD_OUTPUT_24 },
            {MSG_FWD_OUTPUT_25, Resource.String.FWDPGM_MSG_FWD_OUTPUT_25 },
            {MSG_FWD_OUTPUT_26, Resource.String.FWDPGM_MSG_FWD_OUTPUT_26 },
            {MSG_FWD_OUTPUT_27, Resource.String.FWDPGM_MSG_FWD_OUTPUT_27 },
            {MSG_FWD_OUTPUT_28, Resource.String.FWDPGM_MSG_FWD_OUTPUT_28 },
            {MSG_FWD_OUTPUT_29, Resource.String.FWDPGM_MSG_FWD_OUTPUT_29 },
            {MSG_FWD_OUTPUT_30, Resource.String.FWDPGM_MSG_FWD_OUTPUT_30 },
            {MSG_FWD_OUTPUT_31, Resource.String.FWDPGM_MSG_FWD_OUTPUT_31 },
            {MSG_FWD_OUTPUT_32, Resource.String.FWDPGM_MSG_FWD_OUTPUT_32 },
            {MSG_FWD_PROPORTIONAL, Resource.String.FWDPGM_MSG_FWD_PROPORTIONAL },
            {MSG_FWD_INTEGRAL, Resource.String.FWDPGM_MSG_FWD_INTEGRAL },
            {MSG_FWD_DERIVATIVE, Resource.String.FWDPGM_MSG_FWD_DERIVATIVE },
            {MSG_FWD_AXIS, Resource.String.FWDPGM_MSG_FWD_AXIS },
            {MSG_FWD_RATE_PID, Resource.String.FWDPGM_MSG_FWD_RATE_PID },
            {MSG_FWD_ATTITUDE_PID, Resource.String.FWDPGM_MSG_FWD_ATTITUDE_PID },
            {MSG_FWD_ABSOLUTE, Resource.String.FWDPGM_MSG_FWD_ABSOLUTE },
            {MSG_FWD_FM_CHANNEL, Resource.String.FWDPGM_MSG_FWD_FM_CHANNEL },
            {MSG_FWD_EXPO_PLUS, Resource.String.FWDPGM_MSG_FWD_EXPO_PLUS },
            {MSG_FWD_EXPO_NEG, Resource.String.FWDPGM_MSG_FWD_EXPO_NEG },
            {MSG_FWD_DR_PLUS, Resource.String.FWDPGM_MSG_FWD_DR_PLUS },
            {MSG_FWD_DR_NEG, Resource.String.FWDPGM_MSG_FWD_DR_NEG },
            {MSG_FWD_REVERSE, Resource.String.FWDPGM_MSG_FWD_REVERSE },
            {MSG_FWD_RATE_GAIN, Resource.String.FWDPGM_MSG_FWD_RATE_GAIN },
            {MSG_FWD_ATTITUDE_GAIN, Resource.String.FWDPGM_MSG_FWD_ATTITUDE_GAIN },
            {MSG_FWD_ORIENTATION, Resource.String.FWDPGM_MSG_FWD_ORIENTATION },
            {MSG_FWD_RELATIVE, Resource.String.FWDPGM_MSG_FWD_RELATIVE },
            {MSG_FWD_HEADING, Resource.String.FWDPGM_MSG_FWD_HEADING },
            {MSG_FWD_SOURCE_CHANNEL, Resource.String.FWDPGM_MSG_FWD_SOURCE_CHANNEL },
            {MSG_FWD_LINKED_OUTPUT, Resource.String.FWDPGM_MSG_FWD_LINKED_OUTPUT },
            {MSG_FWD_FRAME_RATE, Resource.String.FWDPGM_MSG_FWD_FRAME_RATE },
            {MSG_FWD_SYSTEM_SETUP, Resource.String.FWDPGM_MSG_FWD_SYSTEM_SETUP },
            {MSG_FWD_FMODE_SETUP, Resource.String.FWDPGM_MSG_FWD_FMODE_SETUP },
            {MSG_FWD_ENABLED_FMODES, Resource.String.FWDPGM_MSG_FWD_ENABLED_FMODES },
            {MSG_FWD_GAIN_CHANNEL, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL },
            {MSG_FWD_GAIN_SENSITIVITY, Resource.String.FWDPGM_MSG_FWD_GAIN_SENSITIVITY },
            {MSG_FWD_PANIC, Resource.String.FWDPGM_MSG_FWD_PANIC },
            {MSG_FWD_MIN_TRAVEL, Resource.String.FWDPGM_MSG_FWD_MIN_TRAVEL },
            {MSG_FWD_MAX_TRAVEL, Resource.String.FWDPGM_MSG_FWD_MAX_TRAVEL },
            {MSG_FWD_DELAY, Resource.String.FWDPGM_MSG_FWD_DELAY },
            {MSG_FWD_AUTOCONFIG, Resource.String.FWDPGM_MSG_FWD_AUTOCONFIG },
            {MSG_FWD_APPLY, Resource.String.FWDPGM_MSG_FWD_APPLY },
            {MSG_FWD_BEGIN, Resource.String.FWDPGM_MSG_FWD_BEGIN },
            {MSG_FWD_START, Resource.String.FWDPGM_MSG_FWD_START },
            {MSG_FWD_COMPLETE, Resource.String.FWDPGM_MSG_FWD_COMPLETE },
            {MSG_FWD_DONE, Resource.String.FWDPGM_MSG_FWD_DONE },
            {MSG_FWD_SUCCESS, Resource.String.FWDPGM_MSG_FWD_SUCCESS },
            {MSG_FWD_FAILED, Resource.String.FWDPGM_MSG_FWD_FAILED },
            {MSG_FWD_FACTORY_RESET, Resource.String.FWDPGM_MSG_FWD_FACTORY_RESET },
            {MSG_FWD_LOAD_DEFAULTS, Resource.String.FWDPGM_MSG_FWD_LOAD_DEFAULTS },
            {MSG_FWD_ADVANCED_SETUP, Resource.String.FWDPGM_MSG_FWD_ADVANCED_SETUP },
            {MSG_FWD_CAPTURE_FAILSAFES, Resource.String.FWDPGM_MSG_FWD_CAPTURE_FAILSAFES },
            {MSG_FWD_CUSTOM, Resource.String.FWDPGM_MSG_FWD_CUSTOM },
            {MSG_FWD_CUSTOM_FAILSAFE, Resource.String.FWDPGM_MSG_FWD_CUSTOM_FAILSAFE },
            {MSG_FWD_SAVE_TO_SD, Resource.String.FWDPGM_MSG_FWD_SAVE_TO_SD },
            {MSG_FWD_UPLOAD_FROM_SD, Resource.String.FWDPGM_MSG_FWD_UPLOAD_FROM_SD },
            {MSG_FWD_SAVE_SETTINGS, Resource.String.FWDPGM_MSG_FWD_SAVE_SETTINGS },
            {MSG_FWD_AND_RESTART_RX, Resource.String.FWDPGM_MSG_FWD_AND_RESTART_RX },
            {MSG_FWD_XFER_ABORTED, Resource.String.FWDPGM_MSG_FWD_XFER_ABORTED },
            {MSG_FWD_INCOMPATIBLE_DATA, Resource.String.FWDPGM_MSG_FWD_INCOMPATIBLE_DATA },
            {MSG_FWD_BASIC_GYRO, Resource.String.FWDPGM_MSG_FWD_BASIC_GYRO },
            {MSG_FWD_ADVANCED_GYRO, Resource.String.FWDPGM_MSG_FWD_ADVANCED_GYRO },
            {MSG_FWD_FIRST_TIME_SETUP, Resource.String.FWDPGM_MSG_FWD_FIRST_TIME_SETUP },
            {MSG_FWD_REBOOTING_RX, Resource.String.FWDPGM_MSG_FWD_REBOOTING_RX },
            {MSG_FWD_FM_NOT_CFGD, Resource.String.FWDPGM_MSG_FWD_FM_NOT_CFGD },
            {MSG_FWD_AIRFRAME_TYPE, Resource.String.FWDPGM_MSG_FWD_AIRFRAME_TYPE },
            {MSG_FWD_REFRESH_VALUES, Resource.String.FWDPGM_MSG_FWD_REFRESH_VALUES },
            {MSG_FWD_CAPTURE_GAINS, Resource.String.FWDPGM_MSG_FWD_CAPTURE_GAINS },
            {MSG_FWD_EFFECTIVE_CAPTURED, Resource.String.FWDPGM_MSG_FWD_EFFECTIVE_CAPTURED },
            {MSG_FWD_GAINS_DISABLED, Resource.String.FWDPGM_MSG_FWD_GAINS_DISABLED },
            {MSG_FWD_GAIN_CHANNEL_SELECT, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL_SELECT },
            {MSG_FWD_DYNAMIC_GAIN, Resource.String.FWDPGM_MSG_FWD_DYNAMIC_GAIN },
            {MSG_FWD_DYNAMIC, Resource.String.FWDPGM_MSG_FWD_DYNAMIC },
            {MSG_FWD_ON_THE_FLY, Resource.String.FWDPGM_MSG_FWD_ON_THE_FLY },
            {MSG_FWD_RESET_TO_FACTORY_DEFAULT, Resource.String.FWDPGM_MSG_FWD_RESET_TO_FACTORY_DEFAULT },
            {MSG_FWD_HOLD_STICKS_SW, Resource.String.FWDPGM_MSG_FWD_HOLD_STICKS_SW },
            {MSG_FWD_IN_POSITION_FOR, Resource.String.FWDPGM_MSG_FWD_IN_POSITION_FOR },
            {MSG_FWD_DESIRED_FAILSAFE, Resource.String.FWDPGM_MSG_FWD_DESIRED_FAILSAFE },
            {MSG_FWD_RECEIVER_IS_REBOOTING, Resource.String.FWDPGM_MSG_FWD_RECEIVER_IS_REBOOTING },
            {MSG_FWD_CONNECTION_MAY_BE_LOST, Resource.String.FWDPGM_MSG_FWD_CONNECTION_MAY_BE_LOST },
            {MSG_FWD_INPUT, Resource.String.FWDPGM_MSG_FWD_INPUT },
            {MSG_FWD_OUTPUT, Resource.String.FWDPGM_MSG_FWD_OUTPUT },
            {MSG_FWD_VTX_PROTOCOL, Resource.String.FWDPGM_MSG_FWD_VTX_PROTOCOL },
            {MSG_FWD_VOLTS_A, Resource.String.FWDPGM_MSG_FWD_VOLTS_A },
            {MSG_FWD_VOLTS_B, Resource.String.FWDPGM_MSG_FWD_VOLTS_B },
            {MSG_FWD_CHARGED_VOLTS_A, Resource.String.FWDPGM_MSG_FWD_CHARGED_VOLTS_A },
            {MSG_FWD_CHARGED_VOLTS_B, Resource.String.FWDPGM_MSG_FWD_CHARGED_VOLTS_B },
            {MSG_FWD_RESET_CAPACITY, Resource.String.FWDPGM_MSG_FWD_RESET_CAPACITY },
            {MSG_FWD_CAPACITY_A_MAH, Resource.String.FWDPGM_MSG_FWD_CAPACITY_A_MAH },
            {MSG_FWD_CAPACITY_B_MAH, Resource.String.FWDPGM_MSG_FWD_CAPACITY_B_MAH },
            {MSG_FWD_AUTOMATIC_RESET, Resource.String.FWDPGM_MSG_FWD_AUTOMATIC_RESET },
            {MSG_FWD_VOLT_CAP_RESET, Resource.String.FWDPGM_MSG_FWD_VOLT_CAP_RESET },
            {MSG_FWD_CAPTURE_CHARGED_V, Resource.String.FWDPGM_MSG_FWD_CAPTURE_CHARGED_V },
            {MSG_FWD_CAPTURE_V, Resource.String.FWDPGM_MSG_FWD_CAPTURE_V },
            {MSG_FWD_POWERSAFE_TELEMETRY, Resource.String.FWDPGM_MSG_FWD_POWERSAFE_TELEMETRY },
            {MSG_FWD_STATUS, Resource.String.FWDPGM_MSG_FWD_STATUS },
            {MSG_FWD_CALIBRATE_SENSOR, Resource.String.FWDPGM_MSG_FWD_CALIBRATE_SENSOR },
            {MSG_FWD_SENSOR_CALIBRATING, Resource.String.FWDPGM_MSG_FWD_SENSOR_CALIBRATING },
            {MSG_FWD_CALIBRATION_COMPLETE, Resource.String.FWDPGM_MSG_FWD_CALIBRATION_COMPLETE },
            {MSG_FWD_SAFE_SETUP, Resource.String.FWDPGM_MSG_FWD_SAFE_SETUP },
            {MSG_FWD_OFFSETS, Resource.String.FWDPGM_MSG_FWD_OFFSETS },
            {MSG_FWD_PILOT_AUTHORITY, Resource.String.FWDPGM_MSG_FWD_PILOT_AUTHORITY },
            {MSG_FWD_CAPTURE_LEVEL, Resource.String.FWDPGM_MSG_FWD_CAPTURE_LEVEL },
            {MSG_FWD_ATTENTION, Resource.String.FWDPGM_MSG_FWD_ATTENTION },
            {MSG_FWD_TX_UPDT_REQD_1, Resource.String.FWDPGM_MSG_FWD_TX_UPDT_REQD_1 },
            {MSG_FWD_TX_UPDT_REQD_2, Resource.String.FWDPGM_MSG_FWD_TX_UPDT_REQD_2 },
            {MSG_FWD_RX_WILL_REBOOT, Resource.String.FWDPGM_MSG_FWD_RX_WILL_REBOOT },
            {MSG_FWD_PANIC_SAFE_CHANNEL, Resource.String.FWDPGM_MSG_FWD_PANIC_SAFE_CHANNEL },
            {MSG_FWD_SWASH_PLATE, Resource.String.FWDPGM_MSG_FWD_SWASH_PLATE },
            {MSG_FWD_DIRECT, Resource.String.FWDPGM_MSG_FWD_DIRECT },
            {MSG_FWD_AGILITY, Resource.String.FWDPGM_MSG_FWD_AGILITY },
            {MSG_FWD_STYLE, Resource.String.FWDPGM_MSG_FWD_STYLE },
            {MSG_FWD_STOP, Resource.String.FWDPGM_MSG_FWD_STOP },
            {MSG_FWD_TRIM_FLIGHT, Resource.String.FWDPGM_MSG_FWD_TRIM_FLIGHT },
            {MSG_FWD_SAFE, Resource.String.FWDPGM_MSG_FWD_SAFE },
            {MSG_FWD_STABILITY, Resource.String.FWDPGM_MSG_FWD_STABILITY },
            {MSG_FWD_DEG_PER_SEC, Resource.String.FWDPGM_MSG_FWD_DEG_PER_SEC },
            {MSG_FWD_TAILROTOR, Resource.String.FWDPGM_MSG_FWD_TAILROTOR },
            {MSG_FWD_SETUP, Resource.String.FWDPGM_MSG_FWD_SETUP },
            {MSG_FWD_AFR, Resource.String.FWDPGM_MSG_FWD_AFR },
            {MSG_FWD_COLLECTIVE, Resource.String.FWDPGM_MSG_FWD_COLLECTIVE },
            {MSG_FWD_SUB_TRIM, Resource.String.FWDPGM_MSG_FWD_SUB_TRIM },
            {MSG_FWD_PHASING, Resource.String.FWDPGM_MSG_FWD_PHASING },
            {MSG_FWD_PRE_COMP, Resource.String.FWDPGM_MSG_FWD_PRE_COMP },
            {MSG_FWD_ERING, Resource.String.FWDPGM_MSG_FWD_ERING },
            {MSG_FWD_TYPE, Resource.String.FWDPGM_MSG_FWD_TYPE },
            {MSG_FWD_TRAVEL, Resource.String.FWDPGM_MSG_FWD_TRAVEL },
            {MSG_FWD_LEFT, Resource.String.FWDPGM_MSG_FWD_LEFT },
            {MSG_FWD_RIGHT, Resource.String.FWDPGM_MSG_FWD_RIGHT },
            {MSG_FWD_FREQUENCY, Resource.String.FWDPGM_MSG_FWD_FREQUENCY },
            {MSG_FWD_FILTER, Resource.String.FWDPGM_MSG_FWD_FILTER },
            {MSG_FWD_LPF, Resource.String.FWDPGM_MSG_FWD_LPF },
            {MSG_FWD_AVERAGE, Resource.String.FWDPGM_MSG_FWD_AVERAGE },
            {MSG_FWD_COUNT, Resource.String.FWDPGM_MSG_FWD_COUNT },
            {MSG_FWD_HZ, Resource.String.FWDPGM_MSG_FWD_HZ },
            {MSG_FWD_MODEL, Resource.String.FWDPGM_MSG_FWD_MODEL },
            {MSG_FWD_SIZE, Resource.String.FWDPGM_MSG_FWD_SIZE },
            {MSG_FWD_DEADBAND, Resource.String.FWDPGM_MSG_FWD_DEADBAND },
            {MSG_FWD_GOVERNOR, Resource.String.FWDPGM_MSG_FWD_GOVERNOR },
            {MSG_FWD_RATIO, Resource.String.FWDPGM_MSG_FWD_RATIO },
            {MSG_FWD_SOFT_START, Resource.String.FWDPGM_MSG_FWD_SOFT_START },
            {MSG_FWD_AUTO_BAILOUT, Resource.String.FWDPGM_MSG_FWD_AUTO_BAILOUT },
            {MSG_FWD_DIRECTION, Resource.String.FWDPGM_MSG_FWD_DIRECTION },
            {MSG_FWD_AS3000, Resource.String.FWDPGM_MSG_FWD_AS3000 },
            {MSG_FWD_RX_SETTINGS, Resource.String.FWDPGM_MSG_FWD_RX_SETTINGS },
            {MSG_FWD_GYRO_SETTINGS, Resource.String.FWDPGM_MSG_FWD_GYRO_SETTINGS },
            {MSG_FWD_NOSEWHEEL, Resource.String.FWDPGM_MSG_FWD_NOSEWHEEL },
            {MSG_FWD_NOSEWHEEL_CHAN, Resource.String.FWDPGM_MSG_FWD_NOSEWHEEL_CHAN },
            {MSG_FWD_GEAR_CHAN, Resource.String.FWDPGM_MSG_FWD_GEAR_CHAN },
            {MSG_FWD_RETRACT_CHAN, Resource.String.FWDPGM_MSG_FWD_RETRACT_CHAN },
            {MSG_FWD_STICK_PRIORITY, Resource.String.FWDPGM_MSG_FWD_STICK_PRIORITY },
            {MSG_FWD_INTEGRATED_STAB, Resource.String.FWDPGM_MSG_FWD_INTEGRATED_STAB },
            {MSG_FWD_WARN_FLOWN_1, Resource.String.FWDPGM_MSG_FWD_WARN_FLOWN_1 },
            {MSG_FWD_WARN_FLOWN_2, Resource.String.FWDPGM_MSG_FWD_WARN_FLOWN_2 },
            {MSG_FWD_WARN_FLOWN_3, Resource.String.FWDPGM_MSG_FWD_WARN_FLOWN_3 },
            {MSG_FWD_WARN_FLOWN_4, Resource.String.FWDPGM_MSG_FWD_WARN_FLOWN_4 },
            {MSG_FWD_WARN_FLOWN_5, Resource.String.FWDPGM_MSG_FWD_WARN_FLOWN_5 },
            {MSG_FWD_WARN_FLOWN_6, Resource.String.FWDPGM_MSG_FWD_WARN_FLOWN_6 },
            {MSG_FWD_WARN_SETUPAGAIN_1, Resource.String.FWDPGM_MSG_FWD_WARN_SETUPAGAIN_1 },
            {MSG_FWD_WARN_SETUPAGAIN_2, Resource.String.FWDPGM_MSG_FWD_WARN_SETUPAGAIN_2 },
            {MSG_FWD_WARN_SETUPAGAIN_3, Resource.String.FWDPGM_MSG_FWD_WARN_SETUPAGAIN_3 },
            {MSG_FWD_WARN_SETUPAGAIN_4, Resource.String.FWDPGM_MSG_FWD_WARN_SETUPAGAIN_4 },
            {MSG_FWD_WARN_SETUPAGAIN_5, Resource.String.FWDPGM_MSG_FWD_WARN_SETUPAGAIN_5 },
            {MSG_FWD_WARN_SETUPAGAIN_6, Resource.String.FWDPGM_MSG_FWD_WARN_SETUPAGAIN_6 },
            {MSG_FWD_TELEMETRY, Resource.String.FWDPGM_MSG_FWD_TELEMETRY },
            {MSG_FWD_TELESENSOR_NODATA, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_NODATA },
            {MSG_FWD_TELESENSOR_VOLTAGE, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_VOLTAGE },
            {MSG_FWD_TELESENSOR_TEMP, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_TEMP },
            {MSG_FWD_TELESENSOR_AMPS, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_AMPS },
            {MSG_FWD_TELESENSOR_RSV_04, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_04 },
            {MSG_FWD_TELESENSOR_FC, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_FC },
            {MSG_FWD_TELESENSOR_RSV_06, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_06 },
            {MSG_FWD_TELESENSOR_RSV_07, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_07 },
            {MSG_FWD_TELESENSOR_RSV_08, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_08 },
            {MSG_FWD_TELESENSOR_FWDPROG, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_FWDPROG },
            {MSG_FWD_TELESENSOR_POWERBOX, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_POWERBOX },
            {MSG_FWD_TELESENSOR_LAPTIMER, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_LAPTIMER },
            {MSG_FWD_TELESENSOR_TEXTGEN, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_TEXTGEN },
            {MSG_FWD_TELESENSOR_VTX, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_VTX },
            {MSG_FWD_TELESENSOR_UNAS_0E, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_0E },
            {MSG_FWD_TELESENSOR_UNAS_0F, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_0F },
            {MSG_FWD_TELESENSOR_UNAS_10, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_10 },
            {MSG_FWD_TELESENSOR_AIRSPEED, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_AIRSPEED },
            {MSG_FWD_TELESENSOR_ALTITUDE, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_ALTITUDE },
            {MSG_FWD_TELESENSOR_UNAS_13, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_13 },
            {MSG_FWD_TELESENSOR_GMETER, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_GMETER },
            {MSG_FWD_TELESENSOR_TURBINE, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_TURBINE },
            {MSG_FWD_TELESENSOR_GPSLOC, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_GPSLOC },
            {MSG_FWD_TELESENSOR_GPSSTAT, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_GPSSTAT },
            {MSG_FWD_TELESENSOR_RX_MAH, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RX_MAH },
            {MSG_FWD_TELESENSOR_TURBINE2, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_TURBINE2 },
            {MSG_FWD_TELESENSOR_GYRO, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_GYRO },
            {MSG_FWD_TELESENSOR_ATTMAG, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_ATTMAG },
            {MSG_FWD_TELESENSOR_TILT, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_TILT },
            {MSG_FWD_TELESENSOR_UNAS_1D, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_1D },
            {MSG_FWD_TELESENSOR_AS6X, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_AS6X },
            {MSG_FWD_TELESENSOR_AS3X, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_AS3X },
            {MSG_FWD_TELESENSOR_ESC, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_ESC },
            {MSG_FWD_TELESENSOR_UNAS_21, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_21 },
            {MSG_FWD_TELESENSOR_FUEL, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_FUEL },
            {MSG_FWD_TELESENSOR_UNAS_23, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_23 },
            {MSG_FWD_TELESENSOR_ALPHA6, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_ALPHA6 },
            {MSG_FWD_TELESENSOR_UNAS_25, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_25 },
            {MSG_FWD_TELESENSOR_GPSBIN, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_GPSBIN },
            {MSG_FWD_TELESENSOR_UNAS_27, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_27 },
            {MSG_FWD_TELESENSOR_UNAS_28, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_28 },
            {MSG_FWD_TELESENSOR_UNAS_29, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_29 },
            {MSG_FWD_TELESENSOR_UNAS_2A, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_2A },
            {MSG_FWD_TELESENSOR_UNAS_2B, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_2B },
            {MSG_FWD_TELESENSOR_UNAS_2C, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_2C },
            {MSG_FWD_TELESENSOR_UNAS_2D, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_2D },
            {MSG_FWD_TELESENSOR_UNAS_2E, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_2E },
            {MSG_FWD_TELESENSOR_UNAS_2F, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_2F },
            {MSG_FWD_TELESENSOR_UNAS_30, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_30 },
            {MSG_FWD_TELESENSOR_UNAS_31, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_31 },
            {MSG_FWD_TELESENSOR_UNAS_32, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_32 },
            {MSG_FWD_TELESENSOR_UNAS_33, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_33 },
            {MSG_FWD_TELESENSOR_FP_MAH, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_FP_MAH },
            {MSG_FWD_TELESENSOR_UNAS_35, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_35 },
            {MSG_FWD_TELESENSOR_DIGAIR, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_DIGAIR },
            {MSG_FWD_TELESENSOR_UNAS_37, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_37 },
            {MSG_FWD_TELESENSOR_STRAIN, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_STRAIN },
            {MSG_FWD_TELESENSOR_UNAS_39, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_39 },
            {MSG_FWD_TELESENSOR_LIPO_6, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_LIPO_6 },
            {MSG_FWD_TELESENSOR_UNAS_3B, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_3B },
            {MSG_FWD_TELESENSOR_UNAS_3C, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_3C },
            {MSG_FWD_TELESENSOR_UNAS_3D, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_3D },
            {MSG_FWD_TELESENSOR_UNAS_3E, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_3E },
            {MSG_FWD_TELESENSOR_LIPO_14, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_LIPO_14 },
            {MSG_FWD_TELESENSOR_VARIO, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_VARIO },
            {MSG_FWD_TELESENSOR_UNAS_41, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_41 },
            {MSG_FWD_TELESENSOR_SMARTBATT, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_SMARTBATT },
            {MSG_FWD_TELESENSOR_UNAS_43, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_43 },
            {MSG_FWD_TELESENSOR_UNAS_44, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_44 },
            {MSG_FWD_TELESENSOR_UNAS_45, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_45 },
            {MSG_FWD_TELESENSOR_UNAS_46, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_46 },
            {MSG_FWD_TELESENSOR_UNAS_47, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_47 },
            {MSG_FWD_TELESENSOR_UNAS_48, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_48 },
            {MSG_FWD_TELESENSOR_UNAS_49, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_49 },
            {MSG_FWD_TELESENSOR_UNAS_4A, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_4A },
            {MSG_FWD_TELESENSOR_UNAS_4B, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_4B },
            {MSG_FWD_TELESENSOR_UNAS_4C, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_4C },
            {MSG_FWD_TELESENSOR_UNAS_4D, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_4D },
            {MSG_FWD_TELESENSOR_UNAS_4E, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_4E },
            {MSG_FWD_TELESENSOR_UNAS_4F, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_4F },
            {MSG_FWD_TELESENSOR_16SU, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_16SU },
            {MSG_FWD_TELESENSOR_UNAS_51, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_51 },
            {MSG_FWD_TELESENSOR_16SU32U, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_16SU32U },
            {MSG_FWD_TELESENSOR_UNAS_53, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_53 },
            {MSG_FWD_TELESENSOR_16SU32S, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_16SU32S },
            {MSG_FWD_TELESENSOR_UNAS_55, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_55 },
            {MSG_FWD_TELESENSOR_16U32SU, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_16U32SU },
            {MSG_FWD_TELESENSOR_UNAS_57, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_57 },
            {MSG_FWD_TELESENSOR_UNAS_58, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_58 },
            {MSG_FWD_TELESENSOR_UNAS_59, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_59 },
            {MSG_FWD_TELESENSOR_UNAS_5A, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_5A },
            {MSG_FWD_TELESENSOR_UNAS_5B, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_5B },
            {MSG_FWD_TELESENSOR_UNAS_5C, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_5C },
            {MSG_FWD_TELESENSOR_UNAS_5D, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_5D },
            {MSG_FWD_TELESENSOR_UNAS_5E, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_5E },
            {MSG_FWD_TELESENSOR_UNAS_5F, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_5F },
            {MSG_FWD_TELESENSOR_VSPEAK, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_VSPEAK },
            {MSG_FWD_TELESENSOR_SMOKEEL, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_SMOKEEL },
            {MSG_FWD_TELESENSOR_UNAS_62, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_62 },
            {MSG_FWD_TELESENSOR_UNAS_63, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_63 },
            {MSG_FWD_TELESENSOR_UNAS_64, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_64 },
            {MSG_FWD_TELESENSOR_UNAS_65, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_65 },
            {MSG_FWD_TELESENSOR_UNAS_66, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_66 },
            {MSG_FWD_TELESENSOR_UNAS_67, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_67 },
            {MSG_FWD_TELESENSOR_RSV_68, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_68 },
            {MSG_FWD_TELESENSOR_RSV_69, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_69 },
            {MSG_FWD_TELESENSOR_RSV_6A, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_6A },
            {MSG_FWD_TELESENSOR_AHRS, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_AHRS },
            {MSG_FWD_TELESENSOR_RSV_6C, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_6C },
            {MSG_FWD_TELESENSOR_RSV_6D, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_6D },
            {MSG_FWD_TELESENSOR_RSV_6E, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_6E },
            {MSG_FWD_TELESENSOR_RSV_6F, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_6F },
            {MSG_FWD_TELESENSOR_RSV_70, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RSV_70 },
            {MSG_FWD_TELESENSOR_UNAS_71, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_71 },
            {MSG_FWD_TELESENSOR_UNAS_72, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_72 },
            {MSG_FWD_TELESENSOR_UNAS_73, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_73 },
            {MSG_FWD_TELESENSOR_UNAS_74, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_74 },
            {MSG_FWD_TELESENSOR_UNAS_75, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_75 },
            {MSG_FWD_TELESENSOR_UNAS_76, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_76 },
            {MSG_FWD_TELESENSOR_UNAS_77, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_77 },
            {MSG_FWD_TELESENSOR_UNAS_78, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_78 },
            {MSG_FWD_TELESENSOR_UNAS_79, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_79 },
            {MSG_FWD_TELESENSOR_UNAS_7A, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_UNAS_7A },
            {MSG_FWD_TELESENSOR_ALT_ZERO, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_ALT_ZERO },
            {MSG_FWD_TELESENSOR_RTC, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RTC },
            {MSG_FWD_TELESENSOR_FRAME, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_FRAME },
            {MSG_FWD_TELESENSOR_RPM, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_RPM },
            {MSG_FWD_TELESENSOR_QOS, Resource.String.FWDPGM_MSG_FWD_TELESENSOR_QOS },
            {MSG_FWD_RETRACT_POSITION, Resource.String.FWDPGM_MSG_FWD_RETRACT_POSITION },
            {MSG_FWD_LANDING_GEAR, Resource.String.FWDPGM_MSG_FWD_LANDING_GEAR },
            {MSG_FWD_LEARN_TRAVEL, Resource.String.FWDPGM_MSG_FWD_LEARN_TRAVEL },
            {MSG_FWD_RELEARN_TRAVEL_REV, Resource.String.FWDPGM_MSG_FWD_RELEARN_TRAVEL_REV },
            {MSG_FWD_LEARN_TRAVEL_WARN1, Resource.String.FWDPGM_MSG_FWD_LEARN_TRAVEL_WARN1 },
            {MSG_FWD_LEARN_TRAVEL_WARN2, Resource.String.FWDPGM_MSG_FWD_LEARN_TRAVEL_WARN2 },
            {MSG_FWD_LEARN_TRAVEL_WARN3, Resource.String.FWDPGM_MSG_FWD_LEARN_TRAVEL_WARN3 },
            {MSG_FWD_LEARN_TRAVEL_WARN4, Resource.String.FWDPGM_MSG_FWD_LEARN_TRAVEL_WARN4 },
            {MSG_FWD_LEARN_TRAVEL_WARN5, Resource.String.FWDPGM_MSG_FWD_LEARN_TRAVEL_WARN5 },
            {MSG_FWD_HEADING_WINDOW, Resource.String.FWDPGM_MSG_FWD_HEADING_WINDOW },
            {MSG_FWD_EXTEND_DELAY, Resource.String.FWDPGM_MSG_FWD_EXTEND_DELAY },
            {MSG_FWD_BAUDRATE, Resource.String.FWDPGM_MSG_FWD_BAUDRATE },
            {MSG_FWD_SRXL_SETTINGS, Resource.String.FWDPGM_MSG_FWD_SRXL_SETTINGS },
            {MSG_FWD_SIGNAL_QUALITY, Resource.String.FWDPGM_MSG_FWD_SIGNAL_QUALITY },
            {MSG_FWD_RSSI_UNITS, Resource.String.FWDPGM_MSG_FWD_RSSI_UNITS },
            {MSG_FWD_ENTER_BIND, Resource.String.FWDPGM_MSG_FWD_ENTER_BIND },
            {MSG_FWD_DREXPO, Resource.String.FWDPGM_MSG_FWD_DREXPO },
            {MSG_FWD_SURFACE_SETTINGS, Resource.String.FWDPGM_MSG_FWD_SURFACE_SETTINGS },
            {MSG_FWD_MIN_ABSTRAVEL, Resource.String.FWDPGM_MSG_FWD_MIN_ABSTRAVEL },
            {MSG_FWD_MAX_ABSTRAVEL, Resource.String.FWDPGM_MSG_FWD_MAX_ABSTRAVEL },
            {MSG_FWD_AXIS_WEIGHT, Resource.String.FWDPGM_MSG_FWD_AXIS_WEIGHT },
            {MSG_FWD_MIXES, Resource.String.FWDPGM_MSG_FWD_MIXES },
            {MSG_FWD_MIX_NORMAL, Resource.String.FWDPGM_MSG_FWD_MIX_NORMAL },
            {MSG_FWD_MIX_POINT, Resource.String.FWDPGM_MSG_FWD_MIX_POINT },
            {MSG_FWD_MASTER_CH, Resource.String.FWDPGM_MSG_FWD_MASTER_CH },
            {MSG_FWD_SLAVE_CH, Resource.String.FWDPGM_MSG_FWD_SLAVE_CH },
            {MSG_FWD_TARGET_CH, Resource.String.FWDPGM_MSG_FWD_TARGET_CH },
            {MSG_FWD_RATE_NEG, Resource.String.FWDPGM_MSG_FWD_RATE_NEG },
            {MSG_FWD_RATE_POS, Resource.String.FWDPGM_MSG_FWD_RATE_POS },
            {MSG_FWD_OFFSET, Resource.String.FWDPGM_MSG_FWD_OFFSET },
            {MSG_FWD_INCLUDE_MASTER_TRIM, Resource.String.FWDPGM_MSG_FWD_INCLUDE_MASTER_TRIM },
            {MSG_FWD_SWITCH, Resource.String.FWDPGM_MSG_FWD_SWITCH },
            {MSG_FWD_CONDITION, Resource.String.FWDPGM_MSG_FWD_CONDITION },
            {MSG_FWD_ONLY_WHEN_SAFE, Resource.String.FWDPGM_MSG_FWD_ONLY_WHEN_SAFE },
            {MSG_FWD_X1, Resource.String.FWDPGM_MSG_FWD_X1 },
            {MSG_FWD_X2, Resource.String.FWDPGM_MSG_FWD_X2 },
            {MSG_FWD_X3, Resource.String.FWDPGM_MSG_FWD_X3 },
            {MSG_FWD_X4, Resource.String.FWDPGM_MSG_FWD_X4 },
            {MSG_FWD_X5, Resource.String.FWDPGM_MSG_FWD_X5 },
            {MSG_FWD_X6, Resource.String.FWDPGM_MSG_FWD_X6 },
            {MSG_FWD_X7, Resource.String.FWDPGM_MSG_FWD_X7 },
            {MSG_FWD_X8, Resource.String.FWDPGM_MSG_FWD_X8 },
            {MSG_FWD_X9, Resource.String.FWDPGM_MSG_FWD_X9 },
            {MSG_FWD_X10, Resource.String.FWDPGM_MSG_FWD_X10 },
            {MSG_FWD_Y1, Resource.String.FWDPGM_MSG_FWD_Y1 },
            {MSG_FWD_Y2, Resource.String.FWDPGM_MSG_FWD_Y2 },
            {MSG_FWD_Y3, Resource.String.FWDPGM_MSG_FWD_Y3 },
            {MSG_FWD_Y4, Resource.String.FWDPGM_MSG_FWD_Y4 },
            {MSG_FWD_Y5, Resource.String.FWDPGM_MSG_FWD_Y5 },
            {MSG_FWD_Y6, Resource.String.FWDPGM_MSG_FWD_Y6 },
            {MSG_FWD_Y7, Resource.String.FWDPGM_MSG_FWD_Y7 },
            {MSG_FWD_Y8, Resource.String.FWDPGM_MSG_FWD_Y8 },
            {MSG_FWD_Y9, Resource.String.FWDPGM_MSG_FWD_Y9 },
            {MSG_FWD_Y10, Resource.String.FWDPGM_MSG_FWD_Y10 },
            {MSG_FWD_MIX_01, Resource.String.FWDPGM_MSG_FWD_MIX_01 },
            {MSG_FWD_MIX_02, Resource.String.FWDPGM_MSG_FWD_MIX_02 },
            {MSG_FWD_MIX_03, Resource.String.FWDPGM_MSG_FWD_MIX_03 },
            {MSG_FWD_MIX_04, Resource.String.FWDPGM_MSG_FWD_MIX_04 },
            {MSG_FWD_MIX_05, Resource.String.FWDPGM_MSG_FWD_MIX_05 },
            {MSG_FWD_MIX_06, Resource.String.FWDPGM_MSG_FWD_MIX_06 },
            {MSG_FWD_MIX_07, Resource.String.FWDPGM_MSG_FWD_MIX_07 },
            {MSG_FWD_MIX_08, Resource.String.FWDPGM_MSG_FWD_MIX_08 },
            {MSG_FWD_MIX_09, Resource.String.FWDPGM_MSG_FWD_MIX_09 },
            {MSG_FWD_MIX_10, Resource.String.FWDPGM_MSG_FWD_MIX_10 },
            {MSG_FWD_MIX_11, Resource.String.FWDPGM_MSG_FWD_MIX_11 },
            {MSG_FWD_MIX_12, Resource.String.FWDPGM_MSG_FWD_MIX_12 },
            {MSG_FWD_MIX_13, Resource.String.FWDPGM_MSG_FWD_MIX_13 },
            {MSG_FWD_MIX_14, Resource.String.FWDPGM_MSG_FWD_MIX_14 },
            {MSG_FWD_MIX_15, Resource.String.FWDPGM_MSG_FWD_MIX_15 },
            {MSG_FWD_MIX_16, Resource.String.FWDPGM_MSG_FWD_MIX_16 },
            {MSG_FWD_MIX_17, Resource.String.FWDPGM_MSG_FWD_MIX_17 },
            {MSG_FWD_MIX_18, Resource.String.FWDPGM_MSG_FWD_MIX_18 },
            {MSG_FWD_MIX_19, Resource.String.FWDPGM_MSG_FWD_MIX_19 },
            {MSG_FWD_MIX_20, Resource.String.FWDPGM_MSG_FWD_MIX_20 },
            {MSG_FWD_SAFE_SEL_CHAN, Resource.String.FWDPGM_MSG_FWD_SAFE_SEL_CHAN },
            {MSG_FWD_ADV_AS3X, Resource.String.FWDPGM_MSG_FWD_ADV_AS3X },
            {MSG_FWD_ADV_RATE, Resource.String.FWDPGM_MSG_FWD_ADV_RATE },
            {MSG_FWD_ADV_SAFE, Resource.String.FWDPGM_MSG_FWD_ADV_SAFE },
            {MSG_FWD_ADV_ATTITUDE, Resource.String.FWDPGM_MSG_FWD_ADV_ATTITUDE },
            {MSG_FWD_AS3X, Resource.String.FWDPGM_MSG_FWD_AS3X },
            {MSG_FWD_AS3X_SETTINGS, Resource.String.FWDPGM_MSG_FWD_AS3X_SETTINGS },
            {MSG_FWD_AS3X_GAINS, Resource.String.FWDPGM_MSG_FWD_AS3X_GAINS },
            {MSG_FWD_RATE_SETTINGS, Resource.String.FWDPGM_MSG_FWD_RATE_SETTINGS },
            {MSG_FWD_RATE_GAINS, Resource.String.FWDPGM_MSG_FWD_RATE_GAINS },
            {MSG_FWD_RFU, Resource.String.FWDPGM_MSG_FWD_NONE },
            {MSG_FWD_SAFE_SETTINGS, Resource.String.FWDPGM_MSG_FWD_SAFE_SETTINGS },
            {MSG_FWD_SAFE_GAINS, Resource.String.FWDPGM_MSG_FWD_SAFE_GAINS },
            {MSG_FWD_ATTITUDE_SETTINGS, Resource.String.FWDPGM_MSG_FWD_ATTITUDE_SETTINGS },
            {MSG_FWD_ATTITUDE_GAINS, Resource.String.FWDPGM_MSG_FWD_ATTITUDE_GAINS },
            {MSG_FWD_ATTITUDE_TRIM, Resource.String.FWDPGM_MSG_FWD_ATTITUDE_TRIM },
            {MSG_FWD_ENVELOPE, Resource.String.FWDPGM_MSG_FWD_ENVELOPE },
            {MSG_FWD_ENVELOPE_ANGLES, Resource.String.FWDPGM_MSG_FWD_ENVELOPE_ANGLES },
            {MSG_FWD_ROLL_RIGHT, Resource.String.FWDPGM_MSG_FWD_ROLL_RIGHT },
            {MSG_FWD_ROLL_LEFT, Resource.String.FWDPGM_MSG_FWD_ROLL_LEFT },
            {MSG_FWD_PITCH_DOWN, Resource.String.FWDPGM_MSG_FWD_PITCH_DOWN },
            {MSG_FWD_PITCH_UP, Resource.String.FWDPGM_MSG_FWD_PITCH_UP },
            {MSG_FWD_PANIC_YAW_COMP, Resource.String.FWDPGM_MSG_FWD_PANIC_YAW_COMP },
            {MSG_FWD_THR_TO_PITCH, Resource.String.FWDPGM_MSG_FWD_THR_TO_PITCH },
            {MSG_FWD_LOW_THR_TO_PITCH, Resource.String.FWDPGM_MSG_FWD_LOW_THR_TO_PITCH },
            {MSG_FWD_HIGH_THR_TO_PITCH, Resource.String.FWDPGM_MSG_FWD_HIGH_THR_TO_PITCH },
            {MSG_FWD_LOW_THROTTLE, Resource.String.FWDPGM_MSG_FWD_LOW_THROTTLE },
            {MSG_FWD_HIGH_THROTTLE, Resource.String.FWDPGM_MSG_FWD_HIGH_THROTTLE },
            {MSG_FWD_THRESHOLD, Resource.String.FWDPGM_MSG_FWD_THRESHOLD },
            {MSG_FWD_ANGLE, Resource.String.FWDPGM_MSG_FWD_ANGLE },
            {MSG_FWD_LINEAR, Resource.String.FWDPGM_MSG_FWD_LINEAR },
            {MSG_FWD_FAILSAFE_ANGLES, Resource.String.FWDPGM_MSG_FWD_FAILSAFE_ANGLES },
            {MSG_FWD_MOUNT_ANGLES, Resource.String.FWDPGM_MSG_FWD_MOUNT_ANGLES },
            {MSG_FWD_SAFE_MODE, Resource.String.FWDPGM_MSG_FWD_SAFE_MODE },
            {MSG_FWD_SAFE_SELECT, Resource.String.FWDPGM_MSG_FWD_SAFE_SELECT },
            {MSG_FWD_CHAN_PROC_MODE, Resource.String.FWDPGM_MSG_FWD_CHAN_PROC_MODE },
            {MSG_FWD_HEADING_DPS_LIMIT, Resource.String.FWDPGM_MSG_FWD_HEADING_DPS_LIMIT },
            {MSG_FWD_PANIC_FLIGHT_MODE, Resource.String.FWDPGM_MSG_FWD_PANIC_FLIGHT_MODE },
            {MSG_FWD_SAFE_FAILSAFE_FLIGHT_MODE, Resource.String.FWDPGM_MSG_FWD_SAFE_FAILSAFE_FLIGHT_MODE },
            {MSG_FWD_SAFE_SELECT_DEFAULT_FM, Resource.String.FWDPGM_MSG_FWD_SAFE_SELECT_DEFAULT_FM },
            {MSG_FWD_DEFAULT_FM, Resource.String.FWDPGM_MSG_FWD_DEFAULT_FM },
            {MSG_FWD_BIND_PLUG_SAFE_TOGGLE, Resource.String.FWDPGM_MSG_FWD_BIND_PLUG_SAFE_TOGGLE },
            {MSG_FWD_THROTTLE, Resource.String.FWDPGM_MSG_FWD_THROTTLE },
            {MSG_FWD_LOW, Resource.String.FWDPGM_MSG_FWD_LOW },
            {MSG_FWD_IDLE, Resource.String.FWDPGM_MSG_FWD_IDLE },
            {MSG_FWD_HOVER, Resource.String.FWDPGM_MSG_FWD_HOVER },
            {MSG_FWD_HIGH, Resource.String.FWDPGM_MSG_FWD_HIGH },
            {MSG_FWD_ACCEL, Resource.String.FWDPGM_MSG_FWD_ACCEL },
            {MSG_FWD_ESC, Resource.String.FWDPGM_MSG_FWD_ESC },
            {MSG_FWD_DECAY, Resource.String.FWDPGM_MSG_FWD_DECAY },
            {MSG_FWD_SAVE_TO_BACKUP, Resource.String.FWDPGM_MSG_FWD_SAVE_TO_BACKUP },
            {MSG_FWD_RESTORE_FROM_BACKUP, Resource.String.FWDPGM_MSG_FWD_RESTORE_FROM_BACKUP },
            {MSG_FWD_RELATIVE_ABSOLUTE_GAIN, Resource.String.FWDPGM_MSG_FWD_RELATIVE_ABSOLUTE_GAIN },
            {MSG_FWD_DEVELOPER_SETTINGS, Resource.String.FWDPGM_MSG_FWD_DEVELOPER_SETTINGS },
            {MSG_FWD_FIRST_TIME_SAFE_SETUP, Resource.String.FWDPGM_MSG_FWD_FIRST_TIME_SAFE_SETUP },
            {MSG_FWD_WARN_AS3X_TUNED_1, Resource.String.FWDPGM_MSG_FWD_WARN_AS3X_TUNED_1 },
            {MSG_FWD_WARN_AS3X_TUNED_2, Resource.String.FWDPGM_MSG_FWD_WARN_AS3X_TUNED_2 },
            {MSG_FWD_WARN_AS3X_TUNED_3, Resource.String.FWDPGM_MSG_FWD_WARN_AS3X_TUNED_3 },
            {MSG_FWD_WARN_AS3X_TUNED_4, Resource.String.FWDPGM_MSG_FWD_WARN_AS3X_TUNED_4 },
            {MSG_FWD_WARN_AS3X_TUNED_5, Resource.String.FWDPGM_MSG_FWD_WARN_AS3X_TUNED_5 },
            {MSG_FWD_WARN_AS3X_TUNED_6, Resource.String.FWDPGM_MSG_FWD_WARN_AS3X_TUNED_6 },
            {MSG_FWD_RFU_532, Resource.String.FWDPGM_MSG_FWD_NONE },
            {MSG_FWD_RFU_533, Resource.String.FWDPGM_MSG_FWD_NONE },
            {MSG_FWD_RFU_534, Resource.String.FWDPGM_MSG_FWD_NONE },
            {MSG_FWD_RFU_535, Resource.String.FWDPGM_MSG_FWD_NONE },
            {MSG_FWD_RFU_536, Resource.String.FWDPGM_MSG_FWD_NONE },
            {MSG_FWD_RFU_537, Resource.String.FWDPGM_MSG_FWD_NONE },
            {MSG_FWD_ORIENTATION_LEVEL_1, Resource.String.FWDPGM_MSG_FWD_ORIENTATION_LEVEL_1 },
            {MSG_FWD_ORIENTATION_LEVEL_2, Resource.String.FWDPGM_MSG_FWD_ORIENTATION_LEVEL_2 },
            {MSG_FWD_ORIENTATION_LEVEL_3, Resource.String.FWDPGM_MSG_FWD_ORIENTATION_LEVEL_3 },
            {MSG_FWD_ORIENTATION_LEVEL_4, Resource.String.FWDPGM_MSG_FWD_ORIENTATION_LEVEL_4 },
            {MSG_FWD_ORIENTATION_LEVEL_5, Resource.String.FWDPGM_MSG_FWD_ORIENTATION_LEVEL_5 },
            {MSG_FWD_ORIENTATION_NOSE_1, Resource.String.FWDPGM_MSG_FWD_ORIENTATION_NOSE_1 },
            {MSG_FWD_ORIENTATION_NOSE_2, Resource.String.FWDPGM_MSG_FWD_ORIENTATION_NOSE_2 },
            {MSG_FWD_ORIENTATION_NOSE_3, Resource.String.FWDPGM_MSG_FWD_ORIENTATION_NOSE_3 },
            {MSG_FWD_ORIENTATION_NOSE_4, Resource.String.FWDPGM_MSG_FWD_ORIENTATION_NOSE_4 },
            {MSG_FWD_ORIENTATION_NOSE_5, Resource.String.FWDPGM_MSG_FWD_ORIENTATION_NOSE_5 },
            {MSG_FWD_CONTINUE, Resource.String.FWDPGM_MSG_FWD_CONTINUE },
            {MSG_FWD_AIRCRAFT_SENSITIVITY, Resource.String.FWDPGM_MSG_FWD_AIRCRAFT_SENSITIVITY },
            {MSG_FWD_ANGLE_LIMITS, Resource.String.FWDPGM_MSG_FWD_ANGLE_LIMITS },
            {MSG_FWD_OTHER_SETTINGS, Resource.String.FWDPGM_MSG_FWD_OTHER_SETTINGS },
            {MSG_FWD_SKIP, Resource.String.FWDPGM_MSG_FWD_SKIP },
            {MSG_FWD_SET_ORIENT_MANUALLY, Resource.String.FWDPGM_MSG_FWD_SET_ORIENT_MANUALLY },
            {MSG_FWD_BLANK, Resource.String.FWDPGM_MSG_FWD_BLANK },
            {MSG_FWD_WARNING, Resource.String.FWDPGM_MSG_FWD_WARNING },
            {MSG_FWD_WARN_RESET_1, Resource.String.FWDPGM_MSG_FWD_WARN_RESET_1 },
            {MSG_FWD_WARN_RESET_2, Resource.String.FWDPGM_MSG_FWD_WARN_RESET_2 },
            {MSG_FWD_WARN_RESET_3, Resource.String.FWDPGM_MSG_FWD_WARN_RESET_3 },
            {MSG_FWD_WARN_RESET_4, Resource.String.FWDPGM_MSG_FWD_WARN_RESET_4 },
            {MSG_FWD_WARN_RESET_5, Resource.String.FWDPGM_MSG_FWD_WARN_RESET_5 },
            {MSG_FWD_WARN_BACKUP_1, Resource.String.FWDPGM_MSG_FWD_WARN_BACKUP_1 },
            {MSG_FWD_WARN_BACKUP_2, Resource.String.FWDPGM_MSG_FWD_WARN_BACKUP_2 },
            {MSG_FWD_WARN_BACKUP_3, Resource.String.FWDPGM_MSG_FWD_WARN_BACKUP_3 },
            {MSG_FWD_WARN_BACKUP_4, Resource.String.FWDPGM_MSG_FWD_WARN_BACKUP_4 },
            {MSG_FWD_WARN_BACKUP_5, Resource.String.FWDPGM_MSG_FWD_WARN_BACKUP_5 },
            {MSG_FWD_WARN_RESTORE_1, Resource.String.FWDPGM_MSG_FWD_WARN_RESTORE_1 },
            {MSG_FWD_WARN_RESTORE_2, Resource.String.FWDPGM_MSG_FWD_WARN_RESTORE_2 },
            {MSG_FWD_WARN_RESTORE_3, Resource.String.FWDPGM_MSG_FWD_WARN_RESTORE_3 },
            {MSG_FWD_WARN_RESTORE_4, Resource.String.FWDPGM_MSG_FWD_WARN_RESTORE_4 },
            {MSG_FWD_WARN_RESTORE_5, Resource.String.FWDPGM_MSG_FWD_WARN_RESTORE_5 },
            {MSG_FWD_PID, Resource.String.FWDPGM_MSG_FWD_PID },
            {MSG_FWD_MODE, Resource.String.FWDPGM_MSG_FWD_MODE },
            {MSG_FWD_COPY_FLIGHT_MODE_SETTINGS, Resource.String.FWDPGM_MSG_FWD_COPY_FLIGHT_MODE_SETTINGS },
            {MSG_FWD_SOURCE_FLIGHT_MODE, Resource.String.FWDPGM_MSG_FWD_SOURCE_FLIGHT_MODE },
            {MSG_FWD_TARGET_FLIGHT_MODE, Resource.String.FWDPGM_MSG_FWD_TARGET_FLIGHT_MODE },
            {MSG_FWD_UTILITIES, Resource.String.FWDPGM_MSG_FWD_UTILITIES },
            {MSG_FWD_ADVANCED_GAIN_CHANNELS, Resource.String.FWDPGM_MSG_FWD_ADVANCED_GAIN_CHANNELS },
            {MSG_FWD_GAIN_CHANNEL_1, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL_1 },
            {MSG_FWD_GAIN_CHANNEL_2, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL_2 },
            {MSG_FWD_GAIN_CHANNEL_3, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL_3 },
            {MSG_FWD_GAIN_CHANNEL_4, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL_4 },
            {MSG_FWD_GAIN_CHANNEL_5, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL_5 },
            {MSG_FWD_GAIN_CHANNEL_6, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL_6 },
            {MSG_FWD_GAIN_CHANNEL_7, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL_7 },
            {MSG_FWD_GAIN_CHANNEL_8, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL_8 },
            {MSG_FWD_GAIN_CHANNEL_9, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL_9 },
            {MSG_FWD_GAIN_CHANNEL_10, Resource.String.FWDPGM_MSG_FWD_GAIN_CHANNEL_10 },
            {MSG_FWD_GAIN_WILL_BE_CAPT_1, Resource.String.FWDPGM_MSG_FWD_GAIN_WILL_BE_CAPT_1 },
            {MSG_FWD_GAIN_WILL_BE_CAPT_2, Resource.String.FWDPGM_MSG_FWD_GAIN_WILL_BE_CAPT_2 },
            {MSG_FWD_GAINS_CAPT_1, Resource.String.FWDPGM_MSG_FWD_GAINS_CAPT_1 },
            {MSG_FWD_GAINS_CAPT_2, Resource.String.FWDPGM_MSG_FWD_GAINS_CAPT_2 },
            {MSG_FWD_GAINS_CAPT_3, Resource.String.FWDPGM_MSG_FWD_GAINS_CAPT_3 },
            {MSG_FWD_SURE_OVER_TARGET_1, Resource.String.FWDPGM_MSG_FWD_SURE_OVER_TARGET_1 },
            {MSG_FWD_SURE_OVER_TARGET_2, Resource.String.FWDPGM_MSG_FWD_SURE_OVER_TARGET_2 },
            {MSG_FWD_SURE_OVER_TARGET_3, Resource.String.FWDPGM_MSG_FWD_SURE_OVER_TARGET_3 },
            {MSG_FWD_POS_UP_NEG_DN, Resource.String.FWDPGM_MSG_FWD_POS_UP_NEG_DN },
            {MSG_FWD_BEFORE_SAFE_SETUP_1, Resource.String.FWDPGM_MSG_FWD_BEFORE_SAFE_SETUP_1 },
            {MSG_FWD_BEFORE_SAFE_SETUP_2, Resource.String.FWDPGM_MSG_FWD_BEFORE_SAFE_SETUP_2 },
            {MSG_FWD_BEFORE_SAFE_SETUP_3, Resource.String.FWDPGM_MSG_FWD_BEFORE_SAFE_SETUP_3 },
            {MSG_FWD_NO, Resource.String.FWDPGM_MSG_FWD_NO },
            {MSG_FWD_YES, Resource.String.FWDPGM_MSG_FWD_YES },
            {MSG_FWD_WHEN_FM_SEEN_1, Resource.String.FWDPGM_MSG_FWD_WHEN_FM_SEEN_1 },
            {MSG_FWD_WHEN_FM_SEEN_2, Resource.String.FWDPGM_MSG_FWD_WHEN_FM_SEEN_2 },
            {MSG_FWD_WHEN_FM_SEEN_3, Resource.String.FWDPGM_MSG_FWD_WHEN_FM_SEEN_3 },
            {MSG_FWD_WHEN_FM_SEEN_4, Resource.String.FWDPGM_MSG_FWD_WHEN_FM_SEEN_4 },
            {MSG_FWD_WHEN_FM_SEEN_5, Resource.String.FWDPGM_MSG_FWD_WHEN_FM_SEEN_5 },
            {MSG_FWD_RFU_607, Resource.String.FWDPGM_MSG_FWD_NONE },
            {MSG_FWD_WARN_COPY_FM_1, Resource.String.FWDPGM_MSG_FWD_WARN_COPY_FM_1 },
            {MSG_FWD_WARN_COPY_FM_2, Resource.String.FWDPGM_MSG_FWD_WARN_COPY_FM_2 },
            {MSG_FWD_WARN_COPY_FM_3, Resource.String.FWDPGM_MSG_FWD_WARN_COPY_FM_3 },
            {MSG_FWD_FIXED_ADJ_GAIN, Resource.String.FWDPGM_MSG_FWD_FIXED_ADJ_GAIN },
            {MSG_FWD_FIXED, Resource.String.FWDPGM_MSG_FWD_FIXED },
            {MSG_FWD_ADJUSTABLE, Resource.String.FWDPGM_MSG_FWD_ADJUSTABLE },
            {MSG_FWD_HEADING_GAIN, Resource.String.FWDPGM_MSG_FWD_HEADING_GAIN },
            {MSG_FWD_NOSE_UP_ROLL_RIGHT, Resource.String.FWDPGM_MSG_FWD_NOSE_UP_ROLL_RIGHT },
            {MSG_FWD_NOSE_DN_ROLL_LEFT, Resource.String.FWDPGM_MSG_FWD_NOSE_DN_ROLL_LEFT },
            {MSG_FWD_SAFE_THR_TO_PITCH, Resource.String.FWDPGM_MSG_FWD_SAFE_THR_TO_PITCH },
            {MSG_FWD_CAUTION_YAW, Resource.String.FWDPGM_MSG_FWD_CAUTION_YAW },
            {MSG_FWD_HEAD_SPEED, Resource.String.FWDPGM_MSG_FWD_HEAD_SPEED },
            {MSG_FWD_PINION, Resource.String.FWDPGM_MSG_FWD_PINION },
            {MSG_FWD_MAIN_GEAR, Resource.String.FWDPGM_MSG_FWD_MAIN_GEAR },
            {MSG_FWD_MOTOR_POLES, Resource.String.FWDPGM_MSG_FWD_MOTOR_POLES },
            {MSG_FWD_RPM_SENSOR, Resource.String.FWDPGM_MSG_FWD_RPM_SENSOR },
            {MSG_FWD_OVERV_THRESH, Resource.String.FWDPGM_MSG_FWD_OVERV_THRESH },
            {MSG_12V_SERVO_BUS, Resource.String.FWDPGM_MSG_12V_SERVO_BUS },
            {MSG_FWD_SHOW_ADVANCED_MENUS, Resource.String.FWDPGM_MSG_FWD_SHOW_ADVANCED_MENUS },
            {MSG_FWD_S_PERF_MODE, Resource.String.FWDPGM_MSG_FWD_S_PERF_MODE },
            {MSG_FWD_S_STAB_MODE, Resource.String.FWDPGM_MSG_FWD_S_STAB_MODE },
            {MSG_FWD_S_DRIVE_MODE, Resource.String.FWDPGM_MSG_FWD_S_DRIVE_MODE },
            {MSG_FWD_S_STEERING, Resource.String.FWDPGM_MSG_FWD_S_STEERING },
            {MSG_FWD_S_THROTTLE, Resource.String.FWDPGM_MSG_FWD_S_THROTTLE },
            {MSG_FWD_S_BRAKE, Resource.String.FWDPGM_MSG_FWD_S_BRAKE },
            {MSG_FWD_S_AUX1, Resource.String.FWDPGM_MSG_FWD_S_AUX1 },
            {MSG_FWD_S_AUX2, Resource.String.FWDPGM_MSG_FWD_S_AUX2 },
            {MSG_FWD_S_AUX3, Resource.String.FWDPGM_MSG_FWD_S_AUX3 },
            {MSG_FWD_S_AUX4, Resource.String.FWDPGM_MSG_FWD_S_AUX4 },
            {MSG_FWD_S_AUX5, Resource.String.FWDPGM_MSG_FWD_S_AUX5 },
            {MSG_FWD_S_FLYWHEEL, Resource.String.FWDPGM_MSG_FWD_S_FLYWHEEL },
            {MSG_FWD_S_GAIN, Resource.String.FWDPGM_MSG_FWD_S_GAIN }
        };
    }
}
