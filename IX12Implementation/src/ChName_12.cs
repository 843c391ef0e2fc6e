/*
 * Declares byte constants that give each channel name a numeric code, running without gaps from 0
 * to 103 in ascending order. For every name that both files declare, the values agree with the
 * codes in ChNameMap's dictionary. The exceptions are CHNAME_TBD24 and CHNAME_TBD40, which the
 * dictionary stores as 0 while here they hold 24 and 40. Names that the dictionary maps to 0 and
 * that have no place in this sequence, such as CHNAME_RLWS or the SW_LP switches, get no constant
 * here.
 */
namespace IX12Implementation
{
    /// <summary>
    /// Each field is a compile-time byte constant, so every code must stay within 0 to 255; the
    /// largest in use is 103.
    /// </summary>
    internal class ChName_12
    {
        /// <summary>
        /// Code 0 is also what ChNameMap returns for an unknown name, so there it stands both for
        /// this name and for no mapping.
        /// </summary>
        public const byte COMMON_CHNAME_INH = 0;
        public const byte COMMON_CHNAME_THR = 1;
        public const byte COMMON_CHNAME_AIL = 2;
        public const byte COMMON_CHNAME_ELE = 3;
        public const byte COMMON_CHNAME_RUD = 4;
        public const byte COMMON_CHNAME_GER = 5;
        public const byte COMMON_CHNAME_AX1 = 6;
        public const byte COMMON_CHNAME_AX2 = 7;
        public const byte COMMON_CHNAME_AX3 = 8;
        public const byte COMMON_CHNAME_AX4 = 9;
        public const byte COMMON_CHNAME_AX5 = 10;
        public const byte COMMON_CHNAME_AX6 = 11;
        public const byte COMMON_CHNAME_AX7 = 12;
        public const byte COMMON_CHNAME_XP1 = 13;
        public const byte COMMON_CHNAME_XP2 = 14;
        public const byte COMMON_CHNAME_XP3 = 15;
        public const byte COMMON_CHNAME_XP4 = 16;
        public const byte COMMON_CHNAME_XP5 = 17;
        public const byte COMMON_CHNAME_XP6 = 18;
        public const byte COMMON_CHNAME_XP7 = 19;
        public const byte COMMON_CHNAME_XP8 = 20;
        public const byte COMMON_CHNAME_GY1 = 21;
        public const byte COMMON_CHNAME_GY2 = 22;
        public const byte COMMON_CHNAME_GY3 = 23;
        /// <summary>
        /// Here 24 keeps the sequence unbroken. ChNameMap, however, stores CHNAME_TBD24 as 0 and
        /// gives no name the code 24, so Int2ChName(24) yields CHNAME_INH.
        /// </summary>
        public const byte COMMON_CHNAME_TBD24 = 24;
        public const byte COMMON_CHNAME_FLP = 25;
        public const byte COMMON_CHNAME_LAL = 26;
        public const byte COMMON_CHNAME_RAL = 27;
        public const byte COMMON_CHNAME_PIT = 28;
        public const byte COMMON_CHNAME_GYR = 29;
        public const byte COMMON_CHNAME_GOV = 30;
        public const byte COMMON_CHNAME_LFL = 31;
        public const byte COMMON_CHNAME_RFL = 32;
        public const byte COMMON_CHNAME_MOT = 33;
        public const byte COMMON_CHNAME_LEL = 34;
        public const byte COMMON_CHNAME_REL = 35;
        public const byte COMMON_CHNAME_AL1 = 36;
        public const byte COMMON_CHNAME_AL2 = 37;
        public const byte COMMON_CHNAME_AR1 = 38;
        public const byte COMMON_CHNAME_AR2 = 39;
        /// <summary>
        /// Same case as 24: ChNameMap stores this name as 0, and the code 40 maps back to
        /// CHNAME_INH.
        /// </summary>
        public const byte COMMON_CHNAME_TBD40 = 40;
        public const byte COMMON_CHNAME_LRU = 41;
        public const byte COMMON_CHNAME_RRU = 42;
        public const byte COMMON_CHNAME_SPL = 43;
        public const byte COMMON_CHNAME_LSP = 44;
        public const byte COMMON_CHNAME_RSP = 45;
        public const byte COMMON_CHNAME_LTP = 46;
        public const byte COMMON_CHNAME_RTP = 47;
        public const byte COMMON_CHNAME_LKN = 48;
        public const byte COMMON_CHNAME_RKN = 49;
        public const byte COMMON_CHNAME_ALWAYS = 50;
        public const byte COMMON_CHNAME_P1 = 51;
        public const byte COMMON_CHNAME_P2 = 52;
        public const byte COMMON_CHNAME_P3 = 53;
        public const byte COMMON_CHNAME_P4 = 54;
        public const byte COMMON_CHNAME_P5 = 55;
        public const byte COMMON_CHNAME_P6 = 56;
        public const byte COMMON_CHNAME_FMODE = 57;
        public const byte COMMON_CHNAME_AL3 = 58;
        public const byte COMMON_CHNAME_AR3 = 59;
        public const byte COMMON_CHNAME_LTRM = 60;
        public const byte COMMON_CHNAME_RTRM = 61;
        /// <summary>
        /// Switch codes SW_A to SW_ROL fill 62 to 89, in the same order and with the same numbers
        /// as the ChNameMap entries.
        /// </summary>
        public const byte COMMON_CHNAME_SW_A = 62;
        public const byte COMMON_CHNAME_SW_B = 63;
        public const byte COMMON_CHNAME_SW_C = 64;
        public const byte COMMON_CHNAME_SW_D = 65;
        public const byte COMMON_CHNAME_SW_E = 66;
        public const byte COMMON_CHNAME_SW_F = 67;
        public const byte COMMON_CHNAME_SW_G = 68;
        public const byte COMMON_CHNAME_SW_H = 69;
        public const byte COMMON_CHNAME_SW_I = 70;
        public const byte COMMON_CHNAME_SW_J = 71;
        public const byte COMMON_CHNAME_SW_K = 72;
        public const byte COMMON_CHNAME_SW_L = 73;
        public const byte COMMON_CHNAME_SW_M = 74;
        public const byte COMMON_CHNAME_SW_N = 75;
        public const byte COMMON_CHNAME_SW_O = 76;
        public const byte COMMON_CHNAME_SW_P = 77;
        public const byte COMMON_CHNAME_SW_Q = 78;
        public const byte COMMON_CHNAME_SW_R = 79;
        public const byte COMMON_CHNAME_SW_S = 80;
        public const byte COMMON_CHNAME_SW_T = 81;
        public const byte COMMON_CHNAME_SW_LTIP = 82;
        public const byte COMMON_CHNAME_SW_RTIP = 83;
        public const byte COMMON_CHNAME_SW_LSTK = 84;
        public const byte COMMON_CHNAME_SW_RSTK = 85;
        public const byte COMMON_CHNAME_SW_TRNR = 86;
        public const byte COMMON_CHNAME_SW_CLR = 87;
        public const byte COMMON_CHNAME_SW_BCK = 88;
        public const byte COMMON_CHNAME_SW_ROL = 89;
        /// <summary>
        /// Only the pairs S1 to S5 have codes, 90 to 99. ChNameMap maps the S6 to S8 pairs to 0,
        /// and they have no constant here.
        /// </summary>
        public const byte COMMON_CHNAME_SQ_S1A = 90;
        public const byte COMMON_CHNAME_SQ_S1B = 91;
        public const byte COMMON_CHNAME_SQ_S2A = 92;
        public const byte COMMON_CHNAME_SQ_S2B = 93;
        public const byte COMMON_CHNAME_SQ_S3A = 94;
        public const byte COMMON_CHNAME_SQ_S3B = 95;
        public const byte COMMON_CHNAME_SQ_S4A = 96;
        public const byte COMMON_CHNAME_SQ_S4B = 97;
        public const byte COMMON_CHNAME_SQ_S5A = 98;
        public const byte COMMON_CHNAME_SQ_S5B = 99;
        /// <summary>
        /// TH1 to TH4 come last, at 100 to 103. ChNameMap lists them before the switch names but
        /// gives them these same four numbers.
        /// </summary>
        public const byte COMMON_CHNAME_TH1 = 100;
        public const byte COMMON_CHNAME_TH2 = 101;
        public const byte COMMON_CHNAME_TH3 = 102;
        public const byte COMMON_CHNAME_TH4 = 103;
    }
}
