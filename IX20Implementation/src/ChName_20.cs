/*
 * Defines the numeric channel codes as Byte constants, and ChNameMap's table reads them and widens
 * them to uint. The codes run without gaps from 0 to 131, well inside the Byte range of 0 to 255.
 * Two groups break the pattern of one name per number: XP1 to XP8 reuse 13 to 20, which AX8 to
 * AX15 already hold, and several TBD entries hold numbers without a descriptive name.
 */
using System;

namespace IX20Implementation
{
    /// <summary>
    /// The class has no access modifier, so it is internal to this assembly. Because the members
    /// are const, each value is inlined where it is used, and ChNameMap picks up a changed number
    /// only when it is recompiled.
    /// </summary>
    class ChName_20
    {
        /// <summary>
        /// 0 is also what ChNameMap.ChName2Int returns for an unmapped name, so this code doubles
        /// as the miss value.
        /// </summary>
        public const Byte COMMON_CHNAME_INH = 0;
        public const Byte COMMON_CHNAME_THR = 1;
        public const Byte COMMON_CHNAME_AIL = 2;
        public const Byte COMMON_CHNAME_ELE = 3;
        public const Byte COMMON_CHNAME_RUD = 4;
        public const Byte COMMON_CHNAME_GER = 5;
        /// <summary>
        /// AX1 to AX27 run from 6 to 32 in step, so AXn = n + 5; for example, AX10 = 15.
        /// </summary>
        public const Byte COMMON_CHNAME_AX1 = 6;
        public const Byte COMMON_CHNAME_AX2 = 7;
        public const Byte COMMON_CHNAME_AX3 = 8;
        public const Byte COMMON_CHNAME_AX4 = 9;
        public const Byte COMMON_CHNAME_AX5 = 10;
        public const Byte COMMON_CHNAME_AX6 = 11;
        public const Byte COMMON_CHNAME_AX7 = 12;
        public const Byte COMMON_CHNAME_AX8 = 13;
        public const Byte COMMON_CHNAME_AX9 = 14;
        public const Byte COMMON_CHNAME_AX10 = 15;
        public const Byte COMMON_CHNAME_AX11 = 16;
        public const Byte COMMON_CHNAME_AX12 = 17;
        public const Byte COMMON_CHNAME_AX13 = 18;
        public const Byte COMMON_CHNAME_AX14 = 19;
        public const Byte COMMON_CHNAME_AX15 = 20;
        public const Byte COMMON_CHNAME_AX16 = 21;
        public const Byte COMMON_CHNAME_AX17 = 22;
        public const Byte COMMON_CHNAME_AX18 = 23;
        public const Byte COMMON_CHNAME_AX19 = 24;
        public const Byte COMMON_CHNAME_AX20 = 25;
        public const Byte COMMON_CHNAME_AX21 = 26;
        public const Byte COMMON_CHNAME_AX22 = 27;
        public const Byte COMMON_CHNAME_AX23 = 28;
        public const Byte COMMON_CHNAME_AX24 = 29;
        public const Byte COMMON_CHNAME_AX25 = 30;
        public const Byte COMMON_CHNAME_AX26 = 31;
        public const Byte COMMON_CHNAME_AX27 = 32;
        /// <summary>
        /// XP1 to XP8 repeat 13 to 20, the same values as AX8 to AX15, so XPn equals AX(n+7). No XP
        /// code appears in ChNameMap, so a reverse lookup of 13 to 20 yields the AX names.
        /// </summary>
        public const Byte COMMON_CHNAME_XP1 = 13;
        public const Byte COMMON_CHNAME_XP2 = 14;
        public const Byte COMMON_CHNAME_XP3 = 15;
        public const Byte COMMON_CHNAME_XP4 = 16;
        public const Byte COMMON_CHNAME_XP5 = 17;
        public const Byte COMMON_CHNAME_XP6 = 18;
        public const Byte COMMON_CHNAME_XP7 = 19;
        public const Byte COMMON_CHNAME_XP8 = 20;
        /// <summary>
        /// Numbering resumes at 33, directly after AX27.
        /// </summary>
        public const Byte COMMON_CHNAME_GY1 = 33;
        public const Byte COMMON_CHNAME_GY2 = 34;
        public const Byte COMMON_CHNAME_GY3 = 35;
        /// <summary>
        /// ChNameMap still pairs TBD36, TBD52 and TBD76 to TBD79 with named ChName entries (for
        /// example FloatGyro and BEARING), so the TBD label does not mean a code is unpaired.
        /// </summary>
        public const Byte COMMON_CHNAME_TBD36 = 36;
        public const Byte COMMON_CHNAME_FLP = 37;
        public const Byte COMMON_CHNAME_LAL = 38;
        public const Byte COMMON_CHNAME_RAL = 39;
        public const Byte COMMON_CHNAME_PIT = 40;
        public const Byte COMMON_CHNAME_GYR = 41;
        public const Byte COMMON_CHNAME_GOV = 42;
        public const Byte COMMON_CHNAME_LFL = 43;
        public const Byte COMMON_CHNAME_RFL = 44;
        public const Byte COMMON_CHNAME_MOT = 45;
        public const Byte COMMON_CHNAME_LEL = 46;
        public const Byte COMMON_CHNAME_REL = 47;
        public const Byte COMMON_CHNAME_AL1 = 48;
        public const Byte COMMON_CHNAME_AL2 = 49;
        public const Byte COMMON_CHNAME_AR1 = 50;
        public const Byte COMMON_CHNAME_AR2 = 51;
        public const Byte COMMON_CHNAME_TBD52 = 52;
        public const Byte COMMON_CHNAME_LRU = 53;
        public const Byte COMMON_CHNAME_RRU = 54;
        public const Byte COMMON_CHNAME_SPL = 55;
        public const Byte COMMON_CHNAME_LSP = 56;
        public const Byte COMMON_CHNAME_RSP = 57;
        public const Byte COMMON_CHNAME_LTP = 58;
        public const Byte COMMON_CHNAME_RTP = 59;
        public const Byte COMMON_CHNAME_LKN = 60;
        public const Byte COMMON_CHNAME_RKN = 61;
        public const Byte COMMON_CHNAME_ALWAYS = 62;
        public const Byte COMMON_CHNAME_P1 = 63;
        public const Byte COMMON_CHNAME_P2 = 64;
        public const Byte COMMON_CHNAME_P3 = 65;
        public const Byte COMMON_CHNAME_P4 = 66;
        public const Byte COMMON_CHNAME_P5 = 67;
        public const Byte COMMON_CHNAME_P6 = 68;
        public const Byte COMMON_CHNAME_FMODE = 69;
        public const Byte COMMON_CHNAME_AL3 = 70;
        public const Byte COMMON_CHNAME_AR3 = 71;
        public const Byte COMMON_CHNAME_LTRM = 72;
        public const Byte COMMON_CHNAME_RTRM = 73;
        public const Byte COMMON_CHNAME_LTRM2 = 74;
        public const Byte COMMON_CHNAME_RTRM2 = 75;
        public const Byte COMMON_CHNAME_TBD76 = 76;
        public const Byte COMMON_CHNAME_TBD77 = 77;
        public const Byte COMMON_CHNAME_TBD78 = 78;
        public const Byte COMMON_CHNAME_TBD79 = 79;
        /// <summary>
        /// TBD80 to TBD83 have no pair in ChNameMap, so looking up 80 to 83 there falls back to
        /// DB_ChName_INH.
        /// </summary>
        public const Byte COMMON_CHNAME_TBD80 = 80;
        public const Byte COMMON_CHNAME_TBD81 = 81;
        public const Byte COMMON_CHNAME_TBD82 = 82;
        public const Byte COMMON_CHNAME_TBD83 = 83;
        /// <summary>
        /// SW_A to SW_T take 84 to 103, one per letter, so a code is 84 plus the letter's index
        /// from A = 0; for example, SW_K = 94.
        /// </summary>
        public const Byte COMMON_CHNAME_SW_A = 84;
        public const Byte COMMON_CHNAME_SW_B = 85;
        public const Byte COMMON_CHNAME_SW_C = 86;
        public const Byte COMMON_CHNAME_SW_D = 87;
        public const Byte COMMON_CHNAME_SW_E = 88;
        public const Byte COMMON_CHNAME_SW_F = 89;
        public const Byte COMMON_CHNAME_SW_G = 90;
        public const Byte COMMON_CHNAME_SW_H = 91;
        public const Byte COMMON_CHNAME_SW_I = 92;
        public const Byte COMMON_CHNAME_SW_J = 93;
        public const Byte COMMON_CHNAME_SW_K = 94;
        public const Byte COMMON_CHNAME_SW_L = 95;
        public const Byte COMMON_CHNAME_SW_M = 96;
        public const Byte COMMON_CHNAME_SW_N = 97;
        public const Byte COMMON_CHNAME_SW_O = 98;
        public const Byte COMMON_CHNAME_SW_P = 99;
        public const Byte COMMON_CHNAME_SW_Q = 100;
        public const Byte COMMON_CHNAME_SW_R = 101;
        public const Byte COMMON_CHNAME_SW_S = 102;
        public const Byte COMMON_CHNAME_SW_T = 103;
        /// <summary>
        /// SW_LTIP to SW_ROL continue the switch block at 104 to 111, and ChNameMap pairs them with
        /// the DB_ChName_D_S_ entries and RUDDERBUTTON.
        /// </summary>
        public const Byte COMMON_CHNAME_SW_LTIP = 104;
        public const Byte COMMON_CHNAME_SW_RTIP = 105;
        public const Byte COMMON_CHNAME_SW_LSTK = 106;
        public const Byte COMMON_CHNAME_SW_RSTK = 107;
        public const Byte COMMON_CHNAME_SW_TRNR = 108;
        public const Byte COMMON_CHNAME_SW_CLR = 109;
        public const Byte COMMON_CHNAME_SW_BCK = 110;
        public const Byte COMMON_CHNAME_SW_ROL = 111;
        /// <summary>
        /// SQ codes come in A/B pairs per number: SnA = 110 + 2n and SnB = 111 + 2n. For example,
        /// S3A = 116 and S3B = 117, and the block ends with S8B at 127.
        /// </summary>
        public const Byte COMMON_CHNAME_SQ_S1A = 112;
        public const Byte COMMON_CHNAME_SQ_S1B = 113;
        public const Byte COMMON_CHNAME_SQ_S2A = 114;
        public const Byte COMMON_CHNAME_SQ_S2B = 115;
        public const Byte COMMON_CHNAME_SQ_S3A = 116;
        public const Byte COMMON_CHNAME_SQ_S3B = 117;
        public const Byte COMMON_CHNAME_SQ_S4A = 118;
        public const Byte COMMON_CHNAME_SQ_S4B = 119;
        public const Byte COMMON_CHNAME_SQ_S5A = 120;
        public const Byte COMMON_CHNAME_SQ_S5B = 121;
        public const Byte COMMON_CHNAME_SQ_S6A = 122;
        public const Byte COMMON_CHNAME_SQ_S6B = 123;
        public const Byte COMMON_CHNAME_SQ_S7A = 124;
        public const Byte COMMON_CHNAME_SQ_S7B = 125;
        public const Byte COMMON_CHNAME_SQ_S8A = 126;
        public const Byte COMMON_CHNAME_SQ_S8B = 127;
        /// <summary>
        /// TH1 to TH4 end the table at 131. Any new code must stay at or below 255 to fit Byte, and
        /// it needs a ChNameMap entry before either lookup can reach it.
        /// </summary>
        public const Byte COMMON_CHNAME_TH1 = 128;
        public const Byte COMMON_CHNAME_TH2 = 129;
        public const Byte COMMON_CHNAME_TH3 = 130;
        public const Byte COMMON_CHNAME_TH4 = 131;
    }
}
