using System;

// Generated autmatically by the IP7Core - All changes to this file will be lost !!



namespace IX20Implementation
{
   /**
    * Defines the ID of the various channels.
    * These id's contains the checking on the range
    */
    public class CPSIDS_20
   {
        /// <summary>
        /// Zero sits below ID_SERVO_BASE, so a servo ID of 0 lies outside the servo range 1..31.
        /// </summary>
        public const UInt16 ID_INHIBIT = 0;			// Input: Servo Inhibit
        /// <summary>
        /// Servo IDs equal the servo number, so servo n has ID n for n in 1..31.
        /// </summary>
        public const UInt16 ID_SERVO_BASE = 1;			// MAX: 31
        public const UInt16 ID_SERVO_1 = 1;			// Input: Servo 1
        public const UInt16 ID_SERVO_2 = 2;			// Input: Servo 2
        public const UInt16 ID_SERVO_3 = 3;			// Input: Servo 3
        public const UInt16 ID_SERVO_4 = 4;			// Input: Servo 4
        public const UInt16 ID_SERVO_5 = 5;			// Input: Servo 5
        public const UInt16 ID_SERVO_6 = 6;			// Input: Servo 6
        public const UInt16 ID_SERVO_7 = 7;			// Input: Servo 7
        public const UInt16 ID_SERVO_8 = 8;			// Input: Servo 8
        public const UInt16 ID_SERVO_9 = 9;			// Input: Servo 9
        public const UInt16 ID_SERVO_10 = 10;			// Input: Servo 10
        public const UInt16 ID_SERVO_11 = 11;			// Input: Servo 11
        public const UInt16 ID_SERVO_12 = 12;			// Input: Servo 12
        public const UInt16 ID_SERVO_13 = 13;			// Input: Servo 13
        public const UInt16 ID_SERVO_14 = 14;			// Input: Servo 14
        public const UInt16 ID_SERVO_15 = 15;			// Input: Servo 15
        public const UInt16 ID_SERVO_16 = 16;			// Input: Servo 16
        public const UInt16 ID_SERVO_17 = 17;			// Input: Servo 17
        public const UInt16 ID_SERVO_18 = 18;			// Input: Servo 18
        public const UInt16 ID_SERVO_19 = 19;			// Input: Servo 19
        public const UInt16 ID_SERVO_20 = 20;			// Input: Servo 20
        public const UInt16 ID_SERVO_21 = 21;			// Input: Servo 21
        public const UInt16 ID_SERVO_22 = 22;			// Input: Servo 22
        public const UInt16 ID_SERVO_23 = 23;			// Input: Servo 23
        public const UInt16 ID_SERVO_24 = 24;			// Input: Servo 24
        public const UInt16 ID_SERVO_25 = 25;			// Input: Servo 25
        public const UInt16 ID_SERVO_26 = 26;			// Input: Servo 26
        public const UInt16 ID_SERVO_27 = 27;			// Input: Servo 27
        public const UInt16 ID_SERVO_28 = 28;			// Input: Servo 28
        public const UInt16 ID_SERVO_29 = 29;			// Input: Servo 29
        public const UInt16 ID_SERVO_30 = 30;			// Input: Servo 30
        public const UInt16 ID_SERVO_31 = 31;			// Input: Servo 31
        /// <summary>
        /// The XPLUS IDs reuse servo IDs 13..20, so ID_XPLUS_1 and ID_SERVO_13 are the same number,
        /// 13. XPLUS n is servo n + 12.
        /// </summary>
        public const UInt16 ID_XPLUS_1 = 13;			// Input: Servo 1
        public const UInt16 ID_XPLUS_2 = 14;			// Input: Servo 2
        public const UInt16 ID_XPLUS_3 = 15;			// Input: Servo 3
        public const UInt16 ID_XPLUS_4 = 16;			// Input: Servo 4
        public const UInt16 ID_XPLUS_5 = 17;			// Input: Servo 5
        public const UInt16 ID_XPLUS_6 = 18;			// Input: Servo 6
        public const UInt16 ID_XPLUS_7 = 19;			// Input: Servo 7
        public const UInt16 ID_XPLUS_8 = 20;			// Input: Servo 8
        /// <summary>
        /// The SXNAME IDs count from 1 like the servo IDs, so the name slot for servo n is also n.
        /// THR through GER take 1..5, AUX1 takes 6, and AUX n takes n + 5, which makes AUX26 equal
        /// to 31.
        /// </summary>
        public const UInt16 ID_SXNAME_THR = 1;
        public const UInt16 ID_SXNAME_AIL = 2;
        public const UInt16 ID_SXNAME_ELE = 3;
        public const UInt16 ID_SXNAME_RUD = 4;
        public const UInt16 ID_SXNAME_GER = 5;
        public const UInt16 ID_SXNAME_AUX1 = 6;
        /// <summary>
        /// PIT shares 6 with AUX1. Only one of the two names can label slot 6 in any one model.
        /// </summary>
        public const UInt16 ID_SXNAME_PIT = 6;
        public const UInt16 ID_SXNAME_AUX2 = 7;
        public const UInt16 ID_SXNAME_AUX3 = 8;
        public const UInt16 ID_SXNAME_AUX4 = 9;
        public const UInt16 ID_SXNAME_AUX5 = 10;
        public const UInt16 ID_SXNAME_AUX6 = 11;
        public const UInt16 ID_SXNAME_AUX7 = 12;
        public const UInt16 ID_SXNAME_AUX8 = 13;
        public const UInt16 ID_SXNAME_AUX9 = 14;
        public const UInt16 ID_SXNAME_AUX10 = 15;
        public const UInt16 ID_SXNAME_AUX11 = 16;
        public const UInt16 ID_SXNAME_AUX12 = 17;
        public const UInt16 ID_SXNAME_AUX13 = 18;
        public const UInt16 ID_SXNAME_AUX14 = 19;
        public const UInt16 ID_SXNAME_AUX15 = 20;
        public const UInt16 ID_SXNAME_AUX16 = 21;
        public const UInt16 ID_SXNAME_AUX17 = 22;
        public const UInt16 ID_SXNAME_AUX18 = 23;
        public const UInt16 ID_SXNAME_AUX19 = 24;
        public const UInt16 ID_SXNAME_AUX20 = 25;
        public const UInt16 ID_SXNAME_AUX21 = 26;
        public const UInt16 ID_SXNAME_AUX22 = 27;
        public const UInt16 ID_SXNAME_AUX23 = 28;
        public const UInt16 ID_SXNAME_AUX24 = 29;
        public const UInt16 ID_SXNAME_AUX25 = 30;
        public const UInt16 ID_SXNAME_AUX26 = 31;
        /// <summary>
        /// XP1..XP8 reuse slots 13..20, the same numbers as AUX8..AUX15, and they line up with
        /// ID_XPLUS_1..8.
        /// </summary>
        public const UInt16 ID_SXNAME_XP1 = 13;			// Input: Servo 1
        public const UInt16 ID_SXNAME_XP2 = 14;			// Input: Servo 2
        public const UInt16 ID_SXNAME_XP3 = 15;			// Input: Servo 3
        public const UInt16 ID_SXNAME_XP4 = 16;			// Input: Servo 4
        public const UInt16 ID_SXNAME_XP5 = 17;			// Input: Servo 5
        public const UInt16 ID_SXNAME_XP6 = 18;			// Input: Servo 6
        public const UInt16 ID_SXNAME_XP7 = 19;			// Input: Servo 7
        public const UInt16 ID_SXNAME_XP8 = 20;			// Input: Servo 8
        /// <summary>
        /// This equals the value of ID_SERVO_31. The servo range 1..31 is inclusive at both ends.
        /// </summary>
        public const UInt16 ID_SERVO_LAST = 31;			// Input: Servo 31
        /// <summary>
        /// Spare IDs 32..47 hold their places, so ID_CHANOUT_MIXER_BASE stays at 48.
        /// </summary>
        public const UInt16 ID_SPARE_32 = 32;			// Reserved: 
        public const UInt16 ID_SPARE_33 = 33;			// Reserved: 
        public const UInt16 ID_SPARE_34 = 34;			// Reserved: 
        public const UInt16 ID_SPARE_35 = 35;			// Reserved: 
        public const UInt16 ID_SPARE_36 = 36;			// Reserved: 
        public const UInt16 ID_SPARE_37 = 37;			// Reserved: 
        public const UInt16 ID_SPARE_38 = 38;			// Reserved: 
        public const UInt16 ID_SPARE_39 = 39;			// Reserved: 
        public const UInt16 ID_SPARE_40 = 40;			// Reserved: 
        public const UInt16 ID_SPARE_41 = 41;			// Reserved: 
        public const UInt16 ID_SPARE_42 = 42;			// Reserved: 
        public const UInt16 ID_SPARE_43 = 43;			// Reserved: 
        public const UInt16 ID_SPARE_44 = 44;			// Reserved: 
        public const UInt16 ID_SPARE_45 = 45;			// Reserved: 
        public const UInt16 ID_SPARE_46 = 46;			// Reserved: 
        public const UInt16 ID_SPARE_47 = 47;			// Reserved: 
        /// <summary>
        /// Channel output n has ID 47 + n. For example, Ch 2 (AIL) is 49 and Ch 31 (AUX26) is 78.
        /// The offset from a servo ID to its channel output is 47.
        /// </summary>
        public const UInt16 ID_CHANOUT_MIXER_BASE = 48;
        public const UInt16 ID_CHANOUT_THR = 48;			// Channel Output: Throttle
        public const UInt16 ID_CHANOUT_AIL = 49;			// Output: Ch 2
        public const UInt16 ID_CHANOUT_ELE = 50;			// Output: Ch 3
        public const UInt16 ID_CHANOUT_RUD = 51;			// Output: Ch 4
        public const UInt16 ID_CHANOUT_GER = 52;			// Output: Ch 5
        public const UInt16 ID_CHANOUT_AUX1 = 53;			// Output: Ch 6
        public const UInt16 ID_CHANOUT_AUX2 = 54;			// Output: Ch 7
        public const UInt16 ID_CHANOUT_AUX3 = 55;			// Output: Ch 8
        public const UInt16 ID_CHANOUT_AUX4 = 56;			// Output: Ch 9
        public const UInt16 ID_CHANOUT_AUX5 = 57;			// Output: Ch 10
        public const UInt16 ID_CHANOUT_AUX6 = 58;			// Output: Ch 11
        public const UInt16 ID_CHANOUT_AUX7 = 59;			// Output: Ch 12
        public const UInt16 ID_CHANOUT_AUX8 = 60;			// Output: Ch 13
        public const UInt16 ID_CHANOUT_AUX9 = 61;			// Output: Ch 14
        public const UInt16 ID_CHANOUT_AUX10 = 62;			// Output: Ch 15
        public const UInt16 ID_CHANOUT_AUX11 = 63;			// Output: Ch 16
        public const UInt16 ID_CHANOUT_AUX12 = 64;			// Output: Ch 17
        public const UInt16 ID_CHANOUT_AUX13 = 65;			// Output: Ch 18
        public const UInt16 ID_CHANOUT_AUX14 = 66;			// Output: Ch 19
        public const UInt16 ID_CHANOUT_AUX15 = 67;			// Output: Ch 20
        public const UInt16 ID_CHANOUT_AUX16 = 68;			// Output: Ch 21
        public const UInt16 ID_CHANOUT_AUX17 = 69;			// Output: Ch 22
        public const UInt16 ID_CHANOUT_AUX18 = 70;			// Output: Ch 23
        public const UInt16 ID_CHANOUT_AUX19 = 71;			// Output: Ch 24
        public const UInt16 ID_CHANOUT_AUX20 = 72;			// Output: Ch 25
        public const UInt16 ID_CHANOUT_AUX21 = 73;			// Output: Ch 26
        public const UInt16 ID_CHANOUT_AUX22 = 74;			// Output: Ch 27
        public const UInt16 ID_CHANOUT_AUX23 = 75;			// Output: Ch 28
        public const UInt16 ID_CHANOUT_AUX24 = 76;			// Output: Ch 29
        public const UInt16 ID_CHANOUT_AUX25 = 77;			// Output: Ch 30
        public const UInt16 ID_CHANOUT_AUX26 = 78;			// Output: Ch 31
        /// <summary>
        /// Spare IDs 79..94 fill the gap up to the analog block at 96.
        /// </summary>
        public const UInt16 ID_SPARE_79 = 79;			// Reserved: 
        public const UInt16 ID_SPARE_80 = 80;			// Reserved: 
        public const UInt16 ID_SPARE_81 = 81;			// Reserved: 
        public const UInt16 ID_SPARE_82 = 82;			// Reserved: 
        public const UInt16 ID_SPARE_83 = 83;			// Reserved: 
        public const UInt16 ID_SPARE_84 = 84;			// Reserved: 
        public const UInt16 ID_SPARE_85 = 85;			// Reserved: 
        public const UInt16 ID_SPARE_86 = 86;			// Reserved: 
        public const UInt16 ID_SPARE_87 = 87;			// Reserved: 
        public const UInt16 ID_SPARE_88 = 88;			// Reserved: 
        public const UInt16 ID_SPARE_89 = 89;			// Reserved: 
        public const UInt16 ID_SPARE_90 = 90;			// Reserved: 
        public const UInt16 ID_SPARE_91 = 91;			// Reserved: 
        public const UInt16 ID_SPARE_92 = 92;			// Reserved: 
        public const UInt16 ID_SPARE_93 = 93;			// Reserved: 
        public const UInt16 ID_SPARE_94 = 94;			// Reserved: 
        public const UInt16 ID_CHANOUT_SPARE = 95;
        /// <summary>
        /// The XP channel outputs alias AUX8..AUX15 (60..67), and FLP aliases AUX16 (68). XP n is
        /// 59 + n, which matches Ch 12 + n in the trailing comments.
        /// </summary>
        public const UInt16 ID_CHANOUT_XP1 = 60;			// Channel Output: Ch 13
        public const UInt16 ID_CHANOUT_XP2 = 61;			// Output: Ch 14
        public const UInt16 ID_CHANOUT_XP3 = 62;			// Output: Ch 15
        public const UInt16 ID_CHANOUT_XP4 = 63;			// Output: Ch 16
        public const UInt16 ID_CHANOUT_XP5 = 64;			// Output: Ch 17
        public const UInt16 ID_CHANOUT_XP6 = 65;			// Output: Ch 18
        public const UInt16 ID_CHANOUT_XP7 = 66;			// Output: Ch 19
        public const UInt16 ID_CHANOUT_XP8 = 67;			// Output: Ch 20
        public const UInt16 ID_CHANOUT_FLP = 68;			// Output: Ch 21
        /// <summary>
        /// The physical analog inputs run from 96 to 111 inclusive, which is 16 IDs. Slot offset k
        /// from the base is input k + 1. For example, the spoiler stick is 108 - 96 = 12, the 13th
        /// input.
        /// </summary>
        public const UInt16 ID_ANALOG_BASE = 96;
        public const UInt16 ID_THROTTLE_STICK = 96;			// Input: Throttle
        public const UInt16 ID_AILERON_STICK = 97;			// Input: Aileron
        public const UInt16 ID_ELEVATOR_STICK = 98;			// Input: Elevator
        public const UInt16 ID_RUDDER_STICK = 99;			// Input: Rudder
        public const UInt16 ID_LEFT_KNOB = 100;			// Left Knob
        public const UInt16 ID_RIGHT_KNOB = 101;			// Input: Right Knob
        public const UInt16 ID_SLIDER_A = 102;			// Input: Slider A
        public const UInt16 ID_SLIDER_B = 103;			// Input: Slider B
        public const UInt16 ID_SLIDER_C = 104;			// Input: Slider C
        public const UInt16 ID_SLIDER_D = 105;			// Input: Slider D
        public const UInt16 ID_SLIDER_E = 106;			// Input: Slider E
        public const UInt16 ID_SLIDER_F = 107;			// Input: Slider F
        public const UInt16 ID_SPOILER_STICK = 108;			// Input: Spoiler Stick
        public const UInt16 ID_ANALOG_13 = 109;			// Input: Analog Input
        public const UInt16 ID_ANALOG_14 = 110;			// Input: Analog Input
        public const UInt16 ID_ANALOG_15 = 111;			// Input: Analog Input
        public const UInt16 ID_ANALOG_LAST = 111;			// MAX: 111
        /// <summary>
        /// The trim output channels 112..115 sit between the analog block and the switch block.
        /// They are not part of either range.
        /// </summary>
        public const UInt16 ID_LTRIM_CHANNEL = 112;			// Output: LTRIM
        public const UInt16 ID_RTRIM_CHANNEL = 113;			// Output: RTRIM
        public const UInt16 ID_LTRIM_HOR_CHANNEL = 114;			// Output: LTRIM HORIZONTAL
        public const UInt16 ID_RTRIM_HOR_CHANNEL = 115;			// Output: RTRIM HORIZONTAL
        public const UInt16 ID_SPARE_116 = 116;			// Reserved: 
        public const UInt16 ID_SPARE_117 = 117;			// Reserved: 
        public const UInt16 ID_SPARE_118 = 118;			// Reserved: 
        public const UInt16 ID_SPARE_119 = 119;			// Reserved: 
        /// <summary>
        /// The switch range is 120..149 inclusive, which is 30 IDs.
        /// </summary>
        public const UInt16 ID_SWITCH_BASE = 120;			// MAX: 149
        public const UInt16 ID_SWITCH_A = 120;			// Input: Sw A
        public const UInt16 ID_SWITCH_B = 121;			// Input: Sw B
        public const UInt16 ID_SWITCH_C = 122;			// Input: Sw C
        public const UInt16 ID_SWITCH_D = 123;			// Input: Sw D
        public const UInt16 ID_SWITCH_E = 124;			// Input: Sw E
        public const UInt16 ID_SWITCH_F = 125;			// Input: Sw F
        public const UInt16 ID_SWITCH_G = 126;			// Input: Switch G
        public const UInt16 ID_SWITCH_H = 127;			// Input: Sw H
        public const UInt16 ID_LEFT_LEVER_BUTTON = 128;			// Input: Left Lever Button 
        public const UInt16 ID_RIGHT_LEVER_BUTTON = 129;			// Input: Right Lever Button
        public const UInt16 ID_SWITCH_I = 130;			// Input: Sw I
        public const UInt16 ID_SWITCH_J = 131;			// Input: Sw J
        public const UInt16 ID_SWITCH_K = 132;			// Input: Sw K
        public const UInt16 ID_SWITCH_L = 133;			// Input: Sw L
        public const UInt16 ID_SWITCH_M = 134;			// Input: Sw M
        public const UInt16 ID_SWITCH_N = 135;			// Input: Sw N
        /// <summary>
        /// O shares 136 with S, and P shares 137 with T. In this physical block the two letters of
        /// each pair are one input. In the touch block they get four separate IDs, 404..407.
        /// </summary>
        public const UInt16 ID_SWITCH_O = 136;			// N: ID_SWITCH_S
        public const UInt16 ID_SWITCH_S = 136;			// Input: Sw O
        public const UInt16 ID_SWITCH_P = 137;			// N: ID_SWITCH_T
        public const UInt16 ID_SWITCH_T = 137;			// Input: Sw P
        public const UInt16 ID_SWITCH_L_TIP = 138;			// Input: Left Tip
        public const UInt16 ID_SWITCH_R_TIP = 139;			// Input: Right Tip
        public const UInt16 ID_SWITCH_L_STICK = 140;			// Input: Left Rotary Switch
        public const UInt16 ID_SWITCH_R_STICK = 141;			// Input: Right Rotary Switch
        public const UInt16 ID_SPARE_142 = 142;			// Reserved: 
        public const UInt16 ID_SPARE_143 = 143;			// Reserved: 
        public const UInt16 ID_SPARE_144 = 144;			// Reserved: 
        public const UInt16 ID_SPARE_145 = 145;			// Reserved: 
        public const UInt16 ID_SPARE_146 = 146;			// Reserved: 
        public const UInt16 ID_SPARE_147 = 147;			// Reserved: 
        /// <summary>
        /// Trainer (148) and always-on (149) sit at the top of the switch range. Spares 142..147
        /// keep them at fixed places.
        /// </summary>
        public const UInt16 ID_SWITCH_TRAINER = 148;			// Input: Trainer
        public const UInt16 ID_SWITCH_ALWAYS_P1 = 149;
        public const UInt16 ID_SWITCH_LAST = 149;			// Input: Switch Always ON
        /// <summary>
        /// This value is 29, which is ID_SWITCH_LAST - ID_SWITCH_BASE (149 - 120). That is one less
        /// than the number of switch IDs, 30.
        /// </summary>
        public const UInt16 ID_SWITCH_INDEX = 29;
        /// <summary>
        /// The trim range is 150..161 inclusive, which is 12 IDs.
        /// </summary>
        public const UInt16 ID_TRIM_BASE = 150;			// MAX: 161
        public const UInt16 ID_TRIM_THROTTLE = 150;			// Input: Throttle
        public const UInt16 ID_TRIM_AILERON = 151;			// Input: Aileron
        public const UInt16 ID_TRIM_ELEVATOR = 152;			// Input: Elevator
        public const UInt16 ID_TRIM_RUDDER = 153;			// Input: Rudder
        public const UInt16 ID_TRIM_LEFT = 154;			// Input: Left Trim
        public const UInt16 ID_TRIM_RIGHT = 155;			// Input: Right Trim
        public const UInt16 ID_TRIM_FLAP = 156;			// Input: Flap
        public const UInt16 ID_TRIM_PITCH = 157;			// Input: Pitch
        public const UInt16 ID_TRIM_GYRO = 158;			// Input: Gyro
        public const UInt16 ID_TRIM_GOVERNOR = 159;			// Input: Governor
        public const UInt16 ID_TRIM_LEFT_HOR = 160;			// Input: Left Trim Horizontal
        public const UInt16 ID_TRIM_RIGHT_HOR = 161;			// Input: Right Trim Horizontal
        public const UInt16 ID_TRIM_LAST = 161;			// Input: Right Trim Horizontal
        /// <summary>
        /// This value is 12, which is the count of trim IDs (161 - 150 + 1). It is not last minus
        /// base the way ID_SWITCH_INDEX is, so check which form a caller expects before reusing
        /// either one.
        /// </summary>
        public const UInt16 ID_TRIM_INDEX = 12;
        /// <summary>
        /// Analog trims take 162..169, one for each knob and slider. Each trim is 60 above its
        /// input: ID_LEFT_KNOB 100 becomes 160 + 2 = 162, and ID_SLIDER_F 107 becomes 169.
        /// </summary>
        public const UInt16 ID_TRIM_ANALOG_BASE = 162;			// MAX: 169
        public const UInt16 ID_TRIM_L_KNOB = 162;			// Input: Left Trim
        public const UInt16 ID_TRIM_R_KNOB = 163;			// Input: Right Trim
        public const UInt16 ID_TRIM_SLIDER_A = 164;			// Input: Rear R
        public const UInt16 ID_TRIM_SLIDER_B = 165;
        public const UInt16 ID_TRIM_SLIDER_C = 166;
        public const UInt16 ID_TRIM_SLIDER_D = 167;
        public const UInt16 ID_TRIM_SLIDER_E = 168;
        public const UInt16 ID_TRIM_SLIDER_F = 169;
        public const UInt16 ID_TRIM_MAX = 169;
        /// <summary>
        /// Spares 170..175 keep ID_DREXPO_BASE at 176.
        /// </summary>
        public const UInt16 ID_SPARE_170 = 170;			// Reserved: 
        public const UInt16 ID_SPARE_171 = 171;			// Reserved: 
        public const UInt16 ID_SPARE_172 = 172;			// Reserved: 
        public const UInt16 ID_SPARE_173 = 173;			// Reserved: 
        public const UInt16 ID_SPARE_174 = 174;			// Reserved: 
        public const UInt16 ID_SPARE_175 = 175;			// Reserved: 
        /// <summary>
        /// The dual-rate/expo range is 176..179, which is four IDs.
        /// </summary>
        public const UInt16 ID_DREXPO_BASE = 176;			// MAX: 179
        public const UInt16 ID_DREXPO_AILERON = 176;			// None
        public const UInt16 ID_DREXPO_ELEVATOR = 177;			// None
        public const UInt16 ID_DREXPO_RUDDER = 178;			// None
        public const UInt16 ID_DREXPO_USERDEF_1 = 179;			// None
        public const UInt16 ID_DREXPO_LAST = 179;			// None
        /// <summary>
        /// The soft-switch range ID_SOFTSW_BASE..ID_SOFTSW_LAST is 180..192. GEAR/HELIMIX,
        /// FLAP/GYRO and HOLD/MIX each share one ID, so 16 names cover 13 values.
        /// </summary>
        public const UInt16 ID_SOFTSW_BASE = 180;			// MAX: 192
        public const UInt16 ID_SOFTSW_KNOB_L = 180;			// None
        public const UInt16 ID_SOFTSW_KNOB_R = 181;			// None
        public const UInt16 ID_SOFTSW_LEVER_L = 182;			// None
        public const UInt16 ID_SOFTSW_LEVER_R = 183;			// None
        public const UInt16 ID_SOFTSW_TRIMMER_L = 184;			// None
        public const UInt16 ID_SOFTSW_TRIMMER_R = 185;			// None
        public const UInt16 ID_SOFTSW_TRAINER = 186;			// None
        public const UInt16 ID_SOFTSW_FMODE = 187;			// None
        public const UInt16 ID_SOFTSW_GEAR = 188;			// None
        public const UInt16 ID_SOFTSW_HELIMIX = 188;			// None
        public const UInt16 ID_SOFTSW_AUX2 = 189;			// None
        public const UInt16 ID_SOFTSW_FLAP = 190;			// None
        public const UInt16 ID_SOFTSW_GYRO = 190;			// None
        public const UInt16 ID_SOFTSW_GOV = 191;			// None
        public const UInt16 ID_SOFTSW_HOLD = 192;			// None
        public const UInt16 ID_SOFTSW_MIX = 192;			// None
        /// <summary>
        /// The top-only trimmer soft switches, 193 and 194, are above ID_SOFTSW_LAST. A range test
        /// from base to last does not include them.
        /// </summary>
        public const UInt16 ID_SOFTSW_TRIMMER_L_TOP = 193;			// Input: Left Trimmer Switch Top Only
        public const UInt16 ID_SOFTSW_TRIMMER_R_TOP = 194;			// Input: Right Trimmer Switch Top Only
        public const UInt16 ID_SOFTSW_LAST = 192;
        /// <summary>
        /// This value is 13, which is the count 192 - 180 + 1. Like ID_TRIM_INDEX, it is a count,
        /// not a difference.
        /// </summary>
        public const UInt16 ID_SOFTSW_INDEX = 13;
        /// <summary>
        /// The actual flight mode sits at 195, between the soft switches and the parameter mixes.
        /// </summary>
        public const UInt16 ID_ACTUAL_FLIGHT_MODE = 195;			// Input: Actual Flight Mode
        /// <summary>
        /// Parameter mix n has ID 195 + n for n in 1..24, so ID_PMIX_24 = 219. The sail and
        /// ELE/FLAP, AIL/RUD mixes at 220..225 are outside ID_PMIX_BASE..ID_PMIX_LAST.
        /// </summary>
        public const UInt16 ID_PMIX_BASE = 196;			// MAX: 219
        public const UInt16 ID_PMIX_1 = 196;			// Parameter Mix #1
        public const UInt16 ID_PMIX_2 = 197;			// Parameter Mix #2
        public const UInt16 ID_PMIX_3 = 198;			// Parameter Mix #3
        public const UInt16 ID_PMIX_4 = 199;			// Parameter Mix #4
        public const UInt16 ID_PMIX_5 = 200;			// Parameter Mix #5
        public const UInt16 ID_PMIX_6 = 201;			// Parameter Mix #6
        public const UInt16 ID_PMIX_7 = 202;			// Parameter Mix #7
        public const UInt16 ID_PMIX_8 = 203;			// Parameter Mix #8
        public const UInt16 ID_PMIX_9 = 204;			// Parameter Mix #9
        public const UInt16 ID_PMIX_10 = 205;			// Parameter Mix #10
        public const UInt16 ID_PMIX_11 = 206;			// Parameter Mix #11
        public const UInt16 ID_PMIX_12 = 207;			// Parameter Mix #12
        public const UInt16 ID_PMIX_13 = 208;			// Parameter Mix #13
        public const UInt16 ID_PMIX_14 = 209;			// Parameter Mix #14
        public const UInt16 ID_PMIX_15 = 210;			// Parameter Mix #15
        public const UInt16 ID_PMIX_16 = 211;			// Parameter Mix #16
        public const UInt16 ID_PMIX_17 = 212;			// Parameter Mix #17
        public const UInt16 ID_PMIX_18 = 213;			// Parameter Mix #18
        public const UInt16 ID_PMIX_19 = 214;			// Parameter Mix #19
        public const UInt16 ID_PMIX_20 = 215;			// Parameter Mix #20
        public const UInt16 ID_PMIX_21 = 216;			// Parameter Mix #21
        public const UInt16 ID_PMIX_22 = 217;			// Parameter Mix #22
        public const UInt16 ID_PMIX_23 = 218;			// Parameter Mix #23
        public const UInt16 ID_PMIX_24 = 219;			// Parameter Mix #24
        public const UInt16 ID_PMIX_LAST = 219;			// Parameter Mix #24
        public const UInt16 ID_PMIX_SAIL_AIL_FLAP = 220;			// Input: Sail Aileron Left/Right
        public const UInt16 ID_PMIX_SAIL_AIL_RUD = 221;			// Input: Sail Aileron Tip/Main
        public const UInt16 ID_PMIX_SAIL_ELE_FLAP = 222;			// Input: Sail Elevator Left/Right
        public const UInt16 ID_PMIX_SAIL_FLAP_ELE = 223;			// Input: Sail Flap Lower/Upper
        public const UInt16 ID_PMIX_ELE_FLAP = 224;			// Input: None
        public const UInt16 ID_PMIX_AIL_RUD = 225;			// Input: None
        /// <summary>
        /// The curve mixers take 226..228. 229 is spare, which closes the range marked MAX 229.
        /// </summary>
        public const UInt16 ID_CRVMIXER_THR = 226;			// MAX: 229
        public const UInt16 ID_CRVMIXER_PIT = 227;			// Input: Pitch Heli
        public const UInt16 ID_CRVMIXER_TAIL = 228;			// Input: Tail Heli
        public const UInt16 ID_SPARE_229 = 229;			// Reserved: 
        public const UInt16 ID_ACRO_RUDDERDIFF = 230;			// Input: Rudder diff
        public const UInt16 ID_SAIL_AILDIFF = 231;			// Input: SAIL Wings diff
        public const UInt16 ID_SAIL_FLAPDIFF = 232;			// Input: SAIL Flaps diff
        public const UInt16 ID_SAIL_TIPDIFF = 233;			// Input: SAIL Tip diff
        public const UInt16 ID_SAIL_CAMBER_MIX = 234;			// Input: SAIL Camber Master
        public const UInt16 ID_SAIL_CAMBER_PRESET = 235;			// Input: Camber Total
        public const UInt16 ID_CRACKROLL = 236;
        /// <summary>
        /// The mixer range runs from 237 to 258.
        /// </summary>
        public const UInt16 ID_MIXER_SWASH = 237;			// MAX: 258
        public const UInt16 ID_MIXER_CYCLIC = 238;			// Input: Cyclic
        public const UInt16 ID_MIXER_RAE_A = 239;			// Input: Rates Aileron
        public const UInt16 ID_MIXER_RAE_E = 240;			// Input: Rates Elevator
        public const UInt16 ID_MIXER_FLAP_SYSTEM_F = 241;			// Input: Flap/Spoiler of Flap System
        public const UInt16 ID_MIXER_FLAP_SYSTEM_E = 242;			// Input: Elevator of Flap System
        public const UInt16 ID_MIXER_ELEVON_R = 243;			// Input: Ailevons Right
        public const UInt16 ID_MIXER_ELEVON_L = 244;			// Input: Ailevons Left
        public const UInt16 ID_MIXER_VTAIL_R = 245;			// Input: V-Tail Right
        public const UInt16 ID_MIXER_VTAIL_L = 246;			// Input: V-Tail Left
        /// <summary>
        /// FLAPDIFF R/L share 243/244 with ELEVON R/L, so one ID stands for whichever of the two
        /// mixers the model uses.
        /// </summary>
        public const UInt16 ID_MIXER_FLAPDIFF_R = 243;			// Input: Flaps-Differential Flaps Right
        public const UInt16 ID_MIXER_FLAPDIFF_L = 244;			// Input: Flaps-Differential Flaps Left
        public const UInt16 ID_THRCUT = 247;			// Output: The throttle-cut computation
        public const UInt16 ID_FLAP_SYSTEM = 248;			// Output: Flap System
        public const UInt16 ID_DIFFERENTIAL = 249;			// Output: Differential
        public const UInt16 ID_GYRO = 250;			// Output: Gyro computation
        public const UInt16 ID_GOVERNOR = 251;			// Output: Governor computation
        public const UInt16 ID_SWASHPLATE = 252;			// Output: Swashplate computation
        public const UInt16 ID_CAMBER_SAIL_FR = 253;			// Output: SAIL Flap Right
        public const UInt16 ID_CAMBER_SAIL_FL = 254;			// Output: SAIL Flap Left
        public const UInt16 ID_CAMBER_SAIL_FLR = 255;			// Output: SAIL Flap Lower Right
        public const UInt16 ID_CAMBER_SAIL_FLL = 256;			// Output: SAIL Flap Lower Left
        public const UInt16 ID_CAMBER_SAIL_TL = 257;			// Output: SAIL Tip Left
        public const UInt16 ID_CAMBER_SAIL_TR = 258;			// Output: SAIL Tip Right
        /// <summary>
        /// SAIL elevator shares 242 with ID_MIXER_FLAP_SYSTEM_E, even though it sits among the
        /// 253..258 outputs.
        /// </summary>
        public const UInt16 ID_CAMBER_SAIL_ELE = 242;			// Output: SAIL Elevator
        /// <summary>
        /// Spares 259..267 keep ID_SPECIAL_INPUTS_BASE at 268.
        /// </summary>
        public const UInt16 ID_SPARE_259 = 259;			// Reserved: 
        public const UInt16 ID_SPARE_260 = 260;			// Reserved: 
        public const UInt16 ID_SPARE_261 = 261;			// Reserved: 
        public const UInt16 ID_SPARE_262 = 262;			// Reserved: 
        public const UInt16 ID_SPARE_263 = 263;			// Reserved: 
        public const UInt16 ID_SPARE_264 = 264;			// Reserved: 
        public const UInt16 ID_SPARE_265 = 265;			// Reserved: 
        public const UInt16 ID_SPARE_266 = 266;			// Reserved: 
        public const UInt16 ID_SPARE_267 = 267;			// Reserved: 
        /// <summary>
        /// The special inputs are 268 (flap) and 269 (gear). That is the two IDs counted by
        /// ID_SPECIAL_ANALOG_CHANNELS.
        /// </summary>
        public const UInt16 ID_SPECIAL_INPUTS_BASE = 268;			// MAX: 269, Channel ID 2 is either Thro or Pit
        public const UInt16 ID_FLAP_INPUT = 268;			// Input: The flap linear input
        public const UInt16 ID_GEAR_INPUT = 269;			// Input: The gear linear input
        /// <summary>
        /// This value is 2, which is ID_SPECIAL_LAST - ID_SPECIAL_INPUTS_BASE + 1 (269 - 268 + 1).
        /// </summary>
        public const UInt16 ID_SPECIAL_ANALOG_CHANNELS = 2;
        public const UInt16 ID_SPECIAL_LAST = 269;			// Input: The gear linear input
        public const UInt16 ID_SPARE_270 = 270;			// Reserved: 
        public const UInt16 ID_SPARE_271 = 271;			// Reserved: 
        /// <summary>
        /// The _EX stick trims are 122 above the stick trims: 150 + 122 = 272, up to 153 + 122 =
        /// 275.
        /// </summary>
        public const UInt16 ID_TRIM_THROTTLE_EX = 272;			// Input: Throttle
        public const UInt16 ID_TRIM_AILERON_EX = 273;			// Input: Aileron
        public const UInt16 ID_TRIM_ELEVATOR_EX = 274;			// Input: Elevator
        public const UInt16 ID_TRIM_RUDDER_EX = 275;			// Input: Rudder
        public const UInt16 ID_SPARE_276 = 276;			// Reserved: 
        public const UInt16 ID_SPARE_277 = 277;			// Reserved: 
        public const UInt16 ID_SPARE_278 = 278;			// Reserved: 
        public const UInt16 ID_SPARE_279 = 279;			// Reserved: 
        /// <summary>
        /// Clear and Back are internal keys, at 280 and 281. The roller is at 282.
        /// </summary>
        public const UInt16 ID_SW_CLEAR = 280;			// Internal: The Clear key
        public const UInt16 ID_SW_BACK = 281;			// Internal: The Back key
        public const UInt16 ID_SW_ROLLER = 282;			// Input: The roller button
        public const UInt16 ID_SPARE_283 = 283;			// Reserved: 
        /// <summary>
        /// Motor throttle n has ID 283 + n for n in 1..4.
        /// </summary>
        public const UInt16 ID_MTHR_BASE = 284;			// MAX: 287
        public const UInt16 ID_MTHR_1 = 284;			// The motor throttle 1
        public const UInt16 ID_MTHR_2 = 285;			// The motor throttle 2
        public const UInt16 ID_MTHR_3 = 286;			// The motor throttle 3
        public const UInt16 ID_MTHR_4 = 287;			// The motor throttle 4
        /// <summary>
        /// The sequencer range 288..303 holds two banks of eight. Sequencer n is 287 + n, and its
        /// _B entry is 8 higher, so ID_SEQUENCER_1_B = 296. ID_SEQUENCER_LAST, 295, closes only the
        /// first bank.
        /// </summary>
        public const UInt16 ID_SEQUENCER_BASE = 288;			// MAX: 303
        public const UInt16 ID_SEQUENCER_1 = 288;
        public const UInt16 ID_SEQUENCER_2 = 289;
        public const UInt16 ID_SEQUENCER_3 = 290;
        public const UInt16 ID_SEQUENCER_4 = 291;
        public const UInt16 ID_SEQUENCER_5 = 292;
        public const UInt16 ID_SEQUENCER_6 = 293;
        public const UInt16 ID_SEQUENCER_7 = 294;
        public const UInt16 ID_SEQUENCER_8 = 295;
        public const UInt16 ID_SEQUENCER_LAST = 295;
        public const UInt16 ID_SEQUENCER_1_B = 296;
        public const UInt16 ID_SEQUENCER_2_B = 297;
        public const UInt16 ID_SEQUENCER_3_B = 298;
        public const UInt16 ID_SEQUENCER_4_B = 299;
        public const UInt16 ID_SEQUENCER_5_B = 300;
        public const UInt16 ID_SEQUENCER_6_B = 301;
        public const UInt16 ID_SEQUENCER_7_B = 302;
        public const UInt16 ID_SEQUENCER_8_B = 303;
        /// <summary>
        /// The acro gyro inputs take 304..307. Spares 308..311 follow them.
        /// </summary>
        public const UInt16 ID_ACRO_GYRO_1 = 304;			// Input: Acro gyro 1
        public const UInt16 ID_ACRO_GYRO_2 = 305;			// Input: Acro gyro 2
        public const UInt16 ID_ACRO_GYRO_3 = 306;			// Input: Acro gyro 3
        public const UInt16 ID_ACRO_PITCHCURVE = 307;			// Input: Pitch-based gyro
        public const UInt16 ID_SPARE_308 = 308;			// Reserved: 
        public const UInt16 ID_SPARE_309 = 309;			// Reserved: 
        public const UInt16 ID_SPARE_310 = 310;			// Reserved: 
        public const UInt16 ID_SPARE_311 = 311;			// Reserved: 
        public const UInt16 ID_SW_COMBO = 312;			// Input: The combo switch
        public const UInt16 ID_SPARE_313 = 313;			// Reserved: 
        public const UInt16 ID_SPARE_314 = 314;			// Reserved: 
        public const UInt16 ID_SPARE_315 = 315;			// Reserved: 
        /// <summary>
        /// Logical switch n has ID 315 + n for n in 1..16, so ID_LOGSWITCH_16 = 331, which matches
        /// MAX 331.
        /// </summary>
        public const UInt16 ID_LOGSWITCH_BASE = 316;			// MAX: 331
        public const UInt16 ID_LOGSWITCH_1 = 316;			// Input: Logical Switch 1
        public const UInt16 ID_LOGSWITCH_2 = 317;			// Input: Logical Switch 2
        public const UInt16 ID_LOGSWITCH_3 = 318;			// Input: Logical Switch 3
        public const UInt16 ID_LOGSWITCH_4 = 319;			// Input: Logical Switch 4
        public const UInt16 ID_LOGSWITCH_5 = 320;			// Input: Logical Switch 5
        public const UInt16 ID_LOGSWITCH_6 = 321;			// Input: Logical Switch 6
        public const UInt16 ID_LOGSWITCH_7 = 322;			// Input: Logical Switch 7
        public const UInt16 ID_LOGSWITCH_8 = 323;			// Input: Logical Switch 8
        public const UInt16 ID_LOGSWITCH_9 = 324;			// Input: Logical Switch 9
        public const UInt16 ID_LOGSWITCH_10 = 325;			// Input: Logical Switch10
        public const UInt16 ID_LOGSWITCH_11 = 326;			// Input: Logical Switch 11
        public const UInt16 ID_LOGSWITCH_12 = 327;			// Input: Logical Switch 12
        public const UInt16 ID_LOGSWITCH_13 = 328;			// Input: Logical Switch 13
        public const UInt16 ID_LOGSWITCH_14 = 329;			// Input: Logical Switch 14
        public const UInt16 ID_LOGSWITCH_15 = 330;			// Input: Logical Switch 15
        public const UInt16 ID_LOGSWITCH_16 = 331;			// Input: Logical Switch 16
        public const UInt16 ID_LOGSWITCH_MAX = 331;
        /// <summary>
        /// Combo switch n has ID 331 + n for n in 1..16, ending at 347.
        /// </summary>
        public const UInt16 ID_COMBOSW_BASE = 332;			// MAX: 347
        public const UInt16 ID_COMBOSW_1 = 332;			// The combo switch 1
        public const UInt16 ID_COMBOSW_2 = 333;			// The combo switch 2
        public const UInt16 ID_COMBOSW_3 = 334;			// The combo switch 3
        public const UInt16 ID_COMBOSW_4 = 335;			// The combo switch 4
        public const UInt16 ID_COMBOSW_5 = 336;			// The combo switch 5
        public const UInt16 ID_COMBOSW_6 = 337;			// The combo switch 6
        public const UInt16 ID_COMBOSW_7 = 338;			// The combo switch 7
        public const UInt16 ID_COMBOSW_8 = 339;			// The combo switch 8
        public const UInt16 ID_COMBOSW_9 = 340;			// The combo switch 9
        public const UInt16 ID_COMBOSW_10 = 341;			// The combo switch 10
        public const UInt16 ID_COMBOSW_11 = 342;			// The combo switch 11
        public const UInt16 ID_COMBOSW_12 = 343;			// The combo switch 12
        public const UInt16 ID_COMBOSW_13 = 344;			// The combo switch 13
        public const UInt16 ID_COMBOSW_14 = 345;			// The combo switch 14
        public const UInt16 ID_COMBOSW_15 = 346;			// The combo switch 15
        public const UInt16 ID_COMBOSW_16 = 347;			// The combo switch 16
        public const UInt16 ID_COMBOSW_MAX = 347;
        /// <summary>
        /// Analog trim n has ID 347 + n for n in 1..8, ending at 355.
        /// </summary>
        public const UInt16 ID_ANTRIM_BASE = 348;			// MAX: 355
        public const UInt16 ID_ANTRIM_1 = 348;
        public const UInt16 ID_ANTRIM_2 = 349;
        public const UInt16 ID_ANTRIM_3 = 350;
        public const UInt16 ID_ANTRIM_4 = 351;
        public const UInt16 ID_ANTRIM_5 = 352;
        public const UInt16 ID_ANTRIM_6 = 353;
        public const UInt16 ID_ANTRIM_7 = 354;
        public const UInt16 ID_ANTRIM_8 = 355;
        public const UInt16 ID_ANTRIM_MAX = 355;
        /// <summary>
        /// Virtual switch n has ID 355 + n for n in 1..16, ending at 371.
        /// </summary>
        public const UInt16 ID_VIRTUALSW_BASE = 356;			// MAX: 371
        public const UInt16 ID_VIRTUALSW_1 = 356;
        public const UInt16 ID_VIRTUALSW_2 = 357;
        public const UInt16 ID_VIRTUALSW_3 = 358;
        public const UInt16 ID_VIRTUALSW_4 = 359;
        public const UInt16 ID_VIRTUALSW_5 = 360;
        public const UInt16 ID_VIRTUALSW_6 = 361;
        public const UInt16 ID_VIRTUALSW_7 = 362;
        public const UInt16 ID_VIRTUALSW_8 = 363;
        public const UInt16 ID_VIRTUALSW_9 = 364;
        public const UInt16 ID_VIRTUALSW_10 = 365;
        public const UInt16 ID_VIRTUALSW_11 = 366;
        public const UInt16 ID_VIRTUALSW_12 = 367;
        public const UInt16 ID_VIRTUALSW_13 = 368;
        public const UInt16 ID_VIRTUALSW_14 = 369;
        public const UInt16 ID_VIRTUALSW_15 = 370;
        public const UInt16 ID_VIRTUALSW_16 = 371;
        public const UInt16 ID_VIRTUALSW_MAX = 371;
        /// <summary>
        /// Generic curve n has ID 371 + n for n in 1..16, ending at 387.
        /// </summary>
        public const UInt16 ID_GENCURVE_BASE = 372;			// MAX: 387
        public const UInt16 ID_GENCURVE_1 = 372;
        public const UInt16 ID_GENCURVE_2 = 373;
        public const UInt16 ID_GENCURVE_3 = 374;
        public const UInt16 ID_GENCURVE_4 = 375;
        public const UInt16 ID_GENCURVE_5 = 376;
        public const UInt16 ID_GENCURVE_6 = 377;
        public const UInt16 ID_GENCURVE_7 = 378;
        public const UInt16 ID_GENCURVE_8 = 379;
        public const UInt16 ID_GENCURVE_9 = 380;
        public const UInt16 ID_GENCURVE_10 = 381;
        public const UInt16 ID_GENCURVE_11 = 382;
        public const UInt16 ID_GENCURVE_12 = 383;
        public const UInt16 ID_GENCURVE_13 = 384;
        public const UInt16 ID_GENCURVE_14 = 385;
        public const UInt16 ID_GENCURVE_15 = 386;
        public const UInt16 ID_GENCURVE_16 = 387;
        public const UInt16 ID_GENCURVE_MAX = 387;
        /// <summary>
        /// The touch block runs from 388 to 440 and ends at ID_MAX. It has sub-blocks for switches
        /// (388..411), analog inputs (412..423), trims (424..435) and reserved IDs (436..440).
        /// </summary>
        public const UInt16 ID_TOUCH_BASE = 388;			// MAX: 440
        /// <summary>
        /// Touch switch IDs are the physical switch ID + 268 through N: A 120 → 388 and N 135 →
        /// 403. After N the offset grows to 270, because O, S, P and T take four IDs here: L_TIP
        /// 138 → 408 and R_STICK 141 → 411.
        /// </summary>
        public const UInt16 ID_TOUCH_SWITCH_BASE = 388;			// MAX: 411, Input: Sw A
        public const UInt16 ID_TOUCH_SWITCH_A = 388;			// Input: Sw A
        public const UInt16 ID_TOUCH_SWITCH_B = 389;			// Input: Sw B
        public const UInt16 ID_TOUCH_SWITCH_C = 390;			// Input: Sw C
        public const UInt16 ID_TOUCH_SWITCH_D = 391;			// Input: Sw D
        public const UInt16 ID_TOUCH_SWITCH_E = 392;			// Input: Sw E
        public const UInt16 ID_TOUCH_SWITCH_F = 393;			// Input: Sw F
        public const UInt16 ID_TOUCH_SWITCH_G = 394;			// Input: Switch G
        public const UInt16 ID_TOUCH_SWITCH_H = 395;			// Input: Sw H
        public const UInt16 ID_TOUCH_LEFT_LEVER_BUTTON = 396;			// Input: Left Lever Button 
        public const UInt16 ID_TOUCH_RIGHT_LEVER_BUTTON = 397;			// Input: Right Lever Button
        public const UInt16 ID_TOUCH_SWITCH_I = 398;			// Input: Sw I
        public const UInt16 ID_TOUCH_SWITCH_J = 399;			// Input: Sw J
        public const UInt16 ID_TOUCH_SWITCH_K = 400;			// Input: Sw K
        public const UInt16 ID_TOUCH_SWITCH_L = 401;			// Input: Sw L
        public const UInt16 ID_TOUCH_SWITCH_M = 402;			// Input: Sw M
        public const UInt16 ID_TOUCH_SWITCH_N = 403;			// Input: Sw N
        public const UInt16 ID_TOUCH_SWITCH_O = 404;
        public const UInt16 ID_TOUCH_SWITCH_S = 405;
        public const UInt16 ID_TOUCH_SWITCH_P = 406;
        public const UInt16 ID_TOUCH_SWITCH_T = 407;
        public const UInt16 ID_TOUCH_SWITCH_L_TIP = 408;			// Input: Left Tip
        public const UInt16 ID_TOUCH_SWITCH_R_TIP = 409;			// Input: Right Tip
        public const UInt16 ID_TOUCH_SWITCH_L_STICK = 410;			// Input: Left Rotary Switch
        public const UInt16 ID_TOUCH_SWITCH_R_STICK = 411;			// Input: Right Rotary Switch
        public const UInt16 ID_TOUCH_SWITCH_LAST = 411;			// Input: Right Rotary Switch
        /// <summary>
        /// Touch analog IDs are the physical analog ID + 316: Slider A 102 → 418 and Slider F 107 →
        /// 423. The two sticks take 412 and 414, and the reserved entries 413 and 415 keep the
        /// knobs and sliders aligned.
        /// </summary>
        public const UInt16 ID_TOUCH_ANALOG_BASE = 412;
        public const UInt16 ID_TOUCH_LEFT_STICK = 412;			// Input: Throttle
        public const UInt16 ID_TOUCH_RSVD_STICK_1 = 413;			// Input: Reserved
        public const UInt16 ID_TOUCH_RIGHT_STICK = 414;			// Input: Aileron
        public const UInt16 ID_TOUCH_RSVD_STICK_2 = 415;			// Input: Reserved
        public const UInt16 ID_TOUCH_LEFT_KNOB = 416;			// Left Knob
        public const UInt16 ID_TOUCH_RIGHT_KNOB = 417;			// Input: Right Knob
        public const UInt16 ID_TOUCH_SLIDER_A = 418;			// Input: Slider A
        public const UInt16 ID_TOUCH_SLIDER_B = 419;			// Input: Slider B
        public const UInt16 ID_TOUCH_SLIDER_C = 420;			// Input: Slider C
        public const UInt16 ID_TOUCH_SLIDER_D = 421;			// Input: Slider D
        public const UInt16 ID_TOUCH_SLIDER_E = 422;			// Input: Slider E
        public const UInt16 ID_TOUCH_SLIDER_F = 423;			// Input: Slider F
        public const UInt16 ID_TOUCH_ANALOG_LAST = 423;			// Input: Slider F
        /// <summary>
        /// Touch trim IDs are the trim ID + 274 for all twelve: throttle 150 → 424 and right
        /// horizontal 161 → 435.
        /// </summary>
        public const UInt16 ID_TOUCH_TRIM_BASE = 424;			// MAX: 435
        public const UInt16 ID_TOUCH_TRIM_THROTTLE = 424;			// Input: Throttle
        public const UInt16 ID_TOUCH_TRIM_AILERON = 425;			// Input: Aileron
        public const UInt16 ID_TOUCH_TRIM_ELEVATOR = 426;			// Input: Elevator
        public const UInt16 ID_TOUCH_TRIM_RUDDER = 427;			// Input: Rudder
        public const UInt16 ID_TOUCH_TRIM_LEFT = 428;			// Input: Left Trim
        public const UInt16 ID_TOUCH_TRIM_RIGHT = 429;			// Input: Right Trim
        public const UInt16 ID_TOUCH_TRIM_FLAP = 430;			// Input: Flap
        public const UInt16 ID_TOUCH_TRIM_PITCH = 431;			// Input: Pitch
        public const UInt16 ID_TOUCH_TRIM_GYRO = 432;			// Input: Gyro
        public const UInt16 ID_TOUCH_TRIM_GOVERNOR = 433;			// Input: Governor
        public const UInt16 ID_TOUCH_TRIM_LEFT_HOR = 434;			// Input: Left Trim Horizontal
        public const UInt16 ID_TOUCH_TRIM_RIGHT_HOR = 435;			// Input: Right Trim Horizontal
        public const UInt16 ID_TOUCH_TRIM_LAST = 435;			// Input: Right Trim Horizontal
        /// <summary>
        /// Reserved IDs 436..440 fill the touch block up to ID_TOUCH_LAST.
        /// </summary>
        public const UInt16 ID_TOUCH_RESERVED_1 = 436;			// Input: Reserved
        public const UInt16 ID_TOUCH_RESERVED_2 = 437;			// Input: Reserved
        public const UInt16 ID_TOUCH_RESERVED_3 = 438;			// Input: Reserved
        public const UInt16 ID_TOUCH_RESERVED_4 = 439;			// Input: Reserved
        public const UInt16 ID_TOUCH_RESERVED_5 = 440;			// Reserved: 
        public const UInt16 ID_TOUCH_LAST = 440;			// Reserved: 
        /// <summary>
        /// ID_MAX equals ID_TOUCH_LAST, 440. A table indexed by ID needs 441 entries to include it.
        /// </summary>
        public const UInt16 ID_MAX = 440;			// Reserved: 
   }
}
