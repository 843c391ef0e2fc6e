/*
 * Translates between DEVID enum values and the unsigned device numbers the widgets use, through
 * one static table of pairs. The IDevIdMap instance methods pass straight through to two static
 * lookups, so every instance and every static caller reads the same table and no instance holds
 * state of its own. DevId2Int finds a key directly, while Int2DevId searches the table for a
 * matching number. Neither lookup throws: a missing entry yields 0 in one direction and
 * default(DEVID) in the other, so callers cannot treat those results alone as proof of a match.
 */
using IXInterface;
using IXInterface.Constants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IX20Implementation
{
    /// <summary>
    /// Has no instance fields, so instances are interchangeable. Creating several costs nothing
    /// beyond the object itself, because the table below is static and is built once when the type
    /// initializes rather than once per instance.
    /// </summary>
    public class DevIdMap : IDevIdMap
    {
        /// <summary>
        /// Converts an enum value to its device number by delegating to DevId2Int. For example,
        /// DtoI(DEVID.TRIM3) returns 0x42 (66), and DtoI(DEVID.CPS29) returns 0x94 (148). Any enum
        /// value with no table entry returns 0.
        /// </summary>
        public uint DtoI(DEVID devid)
        {
            // No extra checks happen here, so the zero-on-miss rule of DevId2Int reaches interface
            // callers unchanged. Callers that need to tell a miss from VTR1 must check for that
            // themselves.
            return DevId2Int(devid);
        }

        /// <summary>
        /// Converts a device number back to its enum value through Int2DevId. For example,
        /// ItoD(0x81) returns DEVID.CPS10. ItoD(0x20), which falls in the gap between the VTR and
        /// VTR_EX ranges, returns default(DEVID), because no pair holds that number.
        /// </summary>
        public DEVID ItoD(uint id)
        {
            // Every number in the table appears only once, so ItoD(DtoI(d)) gives back d for each
            // listed d. DtoI(ItoD(n)) likewise gives back n for each listed n. Outside the table
            // neither direction round-trips.
            return Int2DevId(id);
        }

        /// <summary>
        /// Pairs each known enum value with its device number. The numbers ascend in listing order
        /// and none repeats, which lets Int2DevId search by value and still get a single answer.
        /// The ranges have gaps, such as 0x20 to 0x2F and 0x74 to 0x77, and numbers in a gap map to
        /// nothing. Entries written as (DEVID)0x64 use the raw number as the enum value itself, so
        /// those ids round-trip even without a named member. Keys must stay distinct, because the
        /// collection initializer calls Add, which throws on a duplicate and stops the type from
        /// initializing.
        /// </summary>
        static Dictionary<DEVID, UInt32> _map = new Dictionary<DEVID, uint>()
        {
            {DEVID.VTR1,      0x00000000},
            {DEVID.VTR2,      0x00000001},
            {DEVID.VTR3,      0x00000002},
            {DEVID.VTR4,      0x00000003},
            {DEVID.VTR5,      0x00000004},
            {DEVID.VTR6,      0x00000005},
            {DEVID.VTR7,      0x00000006},
            {DEVID.VTR8,      0x00000007},
            {DEVID.VTR9,      0x00000008},
            {DEVID.VTR10,     0x00000009},
            {DEVID.VTR11,     0x0000000a},
            {DEVID.VTR12,     0x0000000b},
            {DEVID.VTR13,     0x0000000c},
            {DEVID.VTR14,     0x0000000d},
            {DEVID.VTR15,     0x0000000e},
            {DEVID.VTR16,     0x0000000f},
            {DEVID.VTR17,     0x00000010},
            {DEVID.VTR18,     0x00000011},
            {DEVID.VTR19,     0x00000012},
            {DEVID.VTR20,     0x00000013},
            {DEVID.VTR21,     0x00000014},
            {DEVID.VTR22,     0x00000015},
            {DEVID.VTR23,     0x00000016},
            {DEVID.VTR24,     0x00000017},
            {DEVID.VTR25,     0x00000018},
            {DEVID.VTR26,     0x00000019},
            {DEVID.VTR27,     0x0000001a},
            {DEVID.VTR28,     0x0000001b},
            {DEVID.VTR29,     0x0000001c},
            {DEVID.VTR30,     0x0000001d},
            {DEVID.VTR31,     0x0000001e},
            {DEVID.VTR32,     0x0000001f},
            {DEVID.VTR_EX1,   0x00000030},
            {DEVID.VTR_EX2,   0x00000031},
            {DEVID.VTR_EX3,   0x00000032},
            {DEVID.VTR_EX4,   0x00000033},
            {DEVID.VTR_EX5,   0x00000034},
            {DEVID.VTR_EX6,   0x00000035},
            {DEVID.VTR_EX7,   0x00000036},
            {DEVID.VTR_EX8,   0x00000037},
            {DEVID.VTR_EX9,   0x00000038},
            {DEVID.VTR_EX10,  0x00000039},
            {DEVID.VTR_EX11,  0x0000003a},
            {DEVID.VTR_EX12,  0x0000003b},
            {DEVID.VTR_EX13,  0x0000003c},
            {DEVID.VTR_EX14,  0x0000003d},
            {DEVID.VTR_EX15,  0x0000003e},
            {DEVID.VTR_EX16,  0x0000003f},

            // X_DEVICES outputs TRIM devices
            {DEVID.TRIM1,      0x00000040},
            {DEVID.TRIM2,      0x00000041},
            {DEVID.TRIM3,      0x00000042},
            {DEVID.TRIM4,      0x00000043},
            {DEVID.TRIM5,      0x00000044},
            {DEVID.TRIM6,      0x00000045},
            {DEVID.TRIM7,      0x00000046},
            {DEVID.TRIM8,      0x00000047},
            {DEVID.TRIM9,      0x00000048},
            {DEVID.TRIM10,     0x00000049},
            {DEVID.TRIM11,     0x0000004a},
            {DEVID.TRIM12,     0x0000004b},
            {DEVID.TRIM13,     0x0000004c},
            {DEVID.TRIM14,     0x0000004d},
            {DEVID.TRIM15,     0x0000004e},
            {DEVID.TRIM32,     0x0000005f},

            {DEVID.SYNCGEN1,  0x00000060},
            {DEVID.SYNCGEN2,  0x00000061},
            {DEVID.SYNCGEN3,  0x00000062},
            {DEVID.SYNCGEN4,  0x00000063},
            {(DEVID)0x00000064,  0x00000064},
            {(DEVID)0x00000065,  0x00000065},
            {(DEVID)0x00000066,  0x00000066},
            {(DEVID)0x00000067,  0x00000067},
            {(DEVID)0x00000068,  0x00000068},
            {(DEVID)0x00000069,  0x00000069},
            {(DEVID)0x0000006a,  0x0000006a},
            {(DEVID)0x0000006b,  0x0000006b},
            {(DEVID)0x0000006c,  0x0000006c},
            {(DEVID)0x0000006d,  0x0000006d},
            {(DEVID)0x0000006e,  0x0000006e},
            {(DEVID)0x0000006f,  0x0000006f},
            {(DEVID)0x00000070,  0x00000070},
            {(DEVID)0x00000071,  0x00000071},
            {(DEVID)0x00000072,  0x00000072},
            {(DEVID)0x00000073,  0x00000073},

            {DEVID.CPS1,   0x00000078},
            {DEVID.CPS2,   0x00000079},
            {DEVID.CPS3,   0x0000007a},
            {DEVID.CPS4,   0x0000007b},
            {DEVID.CPS5,   0x0000007c},
            {DEVID.CPS6,   0x0000007d},
            {DEVID.CPS7,   0x0000007e},
            {DEVID.CPS8,   0x0000007f},
            {DEVID.CPS9,   0x00000080},
            {DEVID.CPS10,  0x00000081},
            {DEVID.CPS11,  0x00000082},
            {DEVID.CPS12,  0x00000083},
            {DEVID.CPS13,  0x00000084},
            {DEVID.CPS14,  0x00000085},
            {DEVID.CPS15,  0x00000086},
            {DEVID.CPS16,  0x00000087},
            {DEVID.CPS17,  0x00000088},
            {DEVID.CPS18,  0x00000089},
            {DEVID.CPS19,  0x0000008a},
            {DEVID.CPS20,  0x0000008b},
            {DEVID.CPS21,  0x0000008c},
            {DEVID.CPS22,  0x0000008d},
            {DEVID.CPS29,  0x00000094},
            {DEVID.CPS30,  0x00000095},
            {DEVID.CPS31,  0x00000096},
            {DEVID.CPS32,  0x00000097},
            {(DEVID)0x00000098,  0x00000098},
            {(DEVID)0x00000099,  0x00000099},
            {(DEVID)0x0000009a,  0x0000009a},
            {(DEVID)0x0000009b,  0x0000009b},
            {(DEVID)0x0000009c,  0x0000009c},
            {(DEVID)0x0000009d,  0x0000009d},
            {(DEVID)0x0000009e,  0x0000009e},
            {(DEVID)0x0000009f,  0x0000009f},

            {DEVID.CPSREF1,      0x000000A0},
            {DEVID.CPSREF2,      0x000000A1},
            {DEVID.CPSREF3,      0x000000A2},
            {DEVID.CPSREF4,      0x000000A3},
            {DEVID.CPSREF5,      0x000000A4},
            {DEVID.CPSREF6,      0x000000A5},
            {(DEVID)0x000000A6,  0x000000A6},
            {(DEVID)0x000000A7,  0x000000A7},
            {(DEVID)0x000000A8,  0x000000A8},
            {(DEVID)0x000000A9,  0x000000A9},

            {(DEVID)0x000000B0,  0x000000B0},
            {(DEVID)0x000000B1,  0x000000B1},
            {(DEVID)0x000000B2,  0x000000B2},
            {(DEVID)0x000000B3,  0x000000B3},
            {(DEVID)0x000000B4,  0x000000B4},
            {(DEVID)0x000000B5,  0x000000B5},
            {(DEVID)0x000000B6,  0x000000B6},
            {(DEVID)0x000000B7,  0x000000B7},
            {DEVID.EXTESCPOWERA,  0x000000B8},
            {DEVID.EXTESCPOWERB,  0x000000B9},
            {DEVID.INTESCPOWER,   0x000000BA},
            {DEVID.RU1PWRSPLY,    0x000000BB},
            {DEVID.RU2PWRSPLY,    0x000000BC},
            {DEVID.INTINVPWRSUPP, 0x000000BD},
            {DEVID.EXTINVPWRSUPP, 0x000000BE},
            {DEVID.INTAUXPOWERSUPP,0x000000BF},
            {DEVID.INTAUXIPUT,    0x000000C0},
            {DEVID.TSA,           0x000000C1},
            {DEVID.TSB,           0x000000C2},
            {(DEVID)0x000000C3,   0x000000C3},
            {DEVID.TSC,           0x000000C4},
            {DEVID.TRANSPCD,      0x000000C5},
            {DEVID.EXTTP1,        0x000000C6},
            {DEVID.EXTTP2,        0x000000C7},
            {DEVID.WFG1,          0x000000C8},
            {DEVID.WFG2,          0x000000C9},
            {DEVID.FLTWHEELTRANS, 0x000000CA},
            {DEVID.CONFIGURATION, 0x000000CB},
            {DEVID.RUTYPE,        0x000000CC},
            {DEVID.POWERSUPPTYPE, 0x000000CD},
            {DEVID.OPTION,        0x000000CE},
            {DEVID.VDIMTYPE1,     0x000000CF}, // acutally PSPS_T type
            {DEVID.VDIMTYPE2,     0x000000D0}, // acutally AUX power type for PSPS_T
            {DEVID.TFUNC_P1,      0x000000D1},
            {DEVID.TFUNC_P2,      0x000000D2},
            {DEVID.PCD_FILTWHEEL, 0x000000D3},
            {DEVID.SOFTWAREVER,   0x000000D4},
            {DEVID.HARDWAREVER,   0x000000D5},
            {DEVID.FACTPROGVER,   0x000000D6},
            {(DEVID)0x000000D7,   0x000000D7},
            {(DEVID)0x000000D8,   0x000000D8},
            {(DEVID)0x000000D9,   0x000000D9},
            {(DEVID)0x000000DA,   0x000000DA},
            {(DEVID)0x000000DB,   0x000000DB},

            {DEVID.CAL_BUS,         0x000000DC},
            {DEVID.CAL_FCAL,        0x000000DD},
            {DEVID.CAL_INTREF,      0x000000DE},
            {DEVID.CAL_EXTREF,      0x000000DF},
            {DEVID.CAL_BACKGROUND,  0x000000E0},
            {DEVID.CAL_FOREGROUND,  0x000000E1},
            {DEVID.CAL_LINES,       0x000000E2},
            {DEVID.CAL_BARS,        0x000000E3},
            {(DEVID)0x000000E4,     0x000000E4},

            {(DEVID)0x000000E6,  0x000000E6},
            {(DEVID)0x000000E7,  0x000000E7},
            {(DEVID)0x000000E8,  0x000000E8},
            {(DEVID)0x000000E9,  0x000000E9},
            {(DEVID)0x000000EA,  0x000000EA},
            {(DEVID)0x000000EB,  0x000000EB},
            {(DEVID)0x000000EC,  0x000000EC},
            {(DEVID)0x000000ED,  0x000000ED},
            {(DEVID)0x000000EE,  0x000000EE},
            {(DEVID)0x000000EF,  0x000000EF},
            {(DEVID)0x000000F0,  0x000000F0},
            {(DEVID)0x000000F1,  0x000000F1},
            {(DEVID)0x000000F2,  0x000000F2},
            {(DEVID)0x000000F3,  0x000000F3},
            {(DEVID)0x000000F4,  0x000000F4},
            {(DEVID)0x000000F5,  0x000000F5},
            {(DEVID)0x000000F6,  0x000000F6},
            {(DEVID)0x000000F7,  0x000000F7},
            {(DEVID)0x000000F8,  0x000000F8},
            {(DEVID)0x000000F9,  0x000000F9},
            {(DEVID)0x000000FA,  0x000000FA},
            {(DEVID)0x000000FB,  0x000000FB},
            {(DEVID)0x000000FC,  0x000000FC},
            {(DEVID)0x000000FD,  0x000000FD},
            {(DEVID)0x000000FE,  0x000000FE},
            {(DEVID)0x000000FF,  0x000000FF},
            {(DEVID)0x00000100,  0x00000100},
            {(DEVID)0x00000101,  0x00000101},
            {(DEVID)0x00000102,  0x00000102},

            {(DEVID)0x0000010C,  0x0000010C},
            {(DEVID)0x0000010D,  0x0000010D},
            {DEVID.TSB_P1,        0x00000110},
            {DEVID.TSB_P2,        0x00000111},
            {(DEVID)0x00000112,   0x00000112},
            {(DEVID)0x00000113,   0x00000113},
            {(DEVID)0x00000118,   0x00000118},
            {(DEVID)0x00000119,   0x00000119},
            {(DEVID)0x0000011A,   0x0000011A},
            {DEVID.DEV_BTN_B,     0x0000011B}, // the bind button, this project's number: the one the run leaves free
            {(DEVID)0x0000011C,   0x0000011C},
            {(DEVID)0x0000011D,   0x0000011D},
            {(DEVID)0x0000011E,   0x0000011E},
            {(DEVID)0x0000011F,   0x0000011F},
            {DEVID.WFGA_P1,       0x00000120},
            {DEVID.WFGA_P2,       0x00000121},
            {DEVID.WFGA_P3,       0x00000122},
            {DEVID.WFGA_P4,       0x00000123},
            {DEVID.WFGA_P5,       0x00000124},
            {DEVID.WFGA_P6,       0x00000125},
            {DEVID.WFGA_P7,       0x00000126},
            {DEVID.WFGA_P8,       0x00000127},
            {DEVID.WFGA_P9,       0x00000128},
            {DEVID.WFGA_P10,      0x00000129},
            {DEVID.WFGA_P11,      0x0000012A},
            {DEVID.WFGA_P12,      0x0000012B},
            {DEVID.WFGA_P13,      0x0000012C},
            {DEVID.WFGA_P14,      0x0000012D},
            {DEVID.WFGA_P15,      0x0000012E},
            {DEVID.WFGA_P16,      0x0000012F},
            {(DEVID)0x00000130,   0x00000130},
            {(DEVID)0x00000131,   0x00000131},
            {(DEVID)0x00000132,   0x00000132},
            {(DEVID)0x00000133,   0x00000133},
            {(DEVID)0x00000138,   0x00000138},
            {(DEVID)0x0000013C,   0x0000013C},
            {(DEVID)0x0000013D,   0x0000013D},
            {(DEVID)0x0000013E,   0x0000013E},
            {(DEVID)0x0000013F,   0x0000013F},

            {DEVID.WFGB_P1,      0x00000140},
            {DEVID.WFGB_P2,      0x00000141},
            {DEVID.WFGB_P3,      0x00000142},
            {DEVID.WFGB_P4,      0x00000143},
            {DEVID.WFGB_P5,      0x00000144},
            {DEVID.WFGB_P6,      0x00000145},
            {DEVID.WFGB_P7,      0x00000146},
            {DEVID.WFGB_P8,      0x00000147},
            {DEVID.WFGB_P9,      0x00000148},
            {DEVID.WFGB_P10,      0x00000149},
            {DEVID.WFGB_P11,      0x0000014A},
            {DEVID.WFGB_P12,      0x0000014B},
            {DEVID.WFGB_P13,      0x0000014C},
            {DEVID.WFGB_P14,      0x0000014D},
            {DEVID.WFGB_P15,      0x0000014E},
            {DEVID.WFGB_P16,      0x0000014F},
            {(DEVID)0x00000150,   0x00000150},
            {(DEVID)0x00000151,   0x00000151},
            {(DEVID)0x00000152,   0x00000152},
            {(DEVID)0x00000153,   0x00000153},
            {(DEVID)0x00000154,   0x00000154},
            {(DEVID)0x00000155,   0x00000155},
            {(DEVID)0x00000156,   0x00000156},
            {(DEVID)0x00000157,   0x00000157},
            {(DEVID)0x00000158,   0x00000158},
            {(DEVID)0x00000159,   0x00000159},
            {(DEVID)0x0000015A,   0x0000015A},
            {(DEVID)0x0000015B,   0x0000015B},
            {(DEVID)0x0000015C,   0x0000015C},
            {(DEVID)0x0000015D,   0x0000015D},
            {(DEVID)0x0000015E,   0x0000015E},
            {(DEVID)0x0000015F,   0x0000015F},
            {(DEVID)0x00000160,   0x00000160},
            {(DEVID)0x00000161,   0x00000161},
            {(DEVID)0x00000162,   0x00000162},
            {(DEVID)0x00000163,   0x00000163},
            {(DEVID)0x00000164,   0x00000164},
            {(DEVID)0x00000165,   0x00000165},
            {(DEVID)0x00000166,   0x00000166},
            {(DEVID)0x00000167,   0x00000167},
            {(DEVID)0x00000168,   0x00000168},
            {(DEVID)0x00000169,   0x00000169},
            {(DEVID)0x0000016A,   0x0000016A},
            {(DEVID)0x0000016B,   0x0000016B},
            {(DEVID)0x0000016C,   0x0000016C},
            {(DEVID)0x0000016D,   0x0000016D},
            {(DEVID)0x0000016E,   0x0000016E},
            {(DEVID)0x0000016F,   0x0000016F},
            {(DEVID)0x00000170,   0x00000170},
            {(DEVID)0x00000171,   0x00000171},
            {(DEVID)0x00000172,   0x00000172},
            {(DEVID)0x00000173,   0x00000173},
            {(DEVID)0x00000174,   0x00000174},
            {(DEVID)0x00000175,   0x00000175},
            {(DEVID)0x00000176,   0x00000176},
            {(DEVID)0x00000177,   0x00000177},
            {(DEVID)0x00000178,   0x00000178},
            {(DEVID)0x00000179,   0x00000179},
            {(DEVID)0x0000017A,   0x0000017A},
            {(DEVID)0x0000017B,   0x0000017B},
            {(DEVID)0x0000017C,   0x0000017C},
            {(DEVID)0x0000017D,   0x0000017D},
            {(DEVID)0x0000017E,   0x0000017E},
            {(DEVID)0x0000017F,   0x0000017F},
            {DEVID.LV1A_P1,      0x00000180},
            {DEVID.LV1A_P2,      0x00000181},
            {DEVID.LV1A_P3,      0x00000182},
            {DEVID.LV1A_P4,      0x00000183},
            {DEVID.LV1A_P5,      0x00000184},
            {DEVID.LV1A_P6,      0x00000185},
            {DEVID.LV1A_P7,      0x00000186},
            {DEVID.LV1A_P8,      0x00000187},
            {DEVID.LV1A_P9,      0x00000188},
            {DEVID.LV1A_P10,      0x00000189},
            {DEVID.LV1A_P11,      0x0000018A},
            {DEVID.LV1A_P12,      0x0000018B},
            {DEVID.LV1A_P13,      0x0000018C},
            {DEVID.LV1A_P14,      0x0000018D},
            {DEVID.LV1A_P15,      0x0000018E},
            {DEVID.LV1A_P16,      0x0000018F},
            {DEVID.LV1A_P17,      0x00000190},
            {DEVID.LV1A_P18,      0x00000191},
            {DEVID.LV1A_P19,      0x00000192},
            {DEVID.LV1A_P20,      0x00000193},
            {DEVID.LV1A_P21,      0x00000194},
            {DEVID.LV1A_P22,      0x00000195},
            {DEVID.LV1A_P23,      0x00000196},
            {DEVID.LV1A_P24,      0x00000197},
            {DEVID.LV1A_P25,      0x00000198},
            {DEVID.LV1A_P26,      0x00000199},
            {DEVID.LV1A_P27,      0x0000019A},
            {DEVID.LV1A_P28,      0x0000019B},
            {DEVID.LV1A_P29,      0x0000019C},
            {DEVID.LV1A_P30,      0x0000019D},
            {DEVID.LV1A_P31,      0x0000019E},
            {DEVID.LV1A_P32,      0x0000019F},

            {DEVID.LV1A_P33,      0x000001A0},
            {DEVID.LV1A_P34,      0x000001A1},
            {DEVID.LV1A_P35,      0x000001A2},
            {DEVID.LV1A_P36,      0x000001A3},
            {DEVID.LV1A_P37,      0x000001A4},
            {DEVID.LV1A_P38,      0x000001A5},
            {DEVID.LV1A_P39,      0x000001A6},
            {DEVID.LV1A_P40,      0x000001A7},
            {DEVID.LV1A_P41,      0x000001A8},
            {DEVID.LV1A_P42,      0x000001A9},
            {DEVID.LV1A_P43,      0x000001AA},
            {DEVID.LV1A_P44,      0x000001AB},
            {DEVID.LV1A_P45,      0x000001AC},
            {DEVID.LV1A_P46,      0x000001AD},
            {DEVID.LV1A_P47,      0x000001AE},
            {DEVID.LV1A_P48,      0x000001AF},
            {DEVID.LV1A_P49,      0x000001B0},
            {DEVID.LV1A_P50,      0x000001B1},
            {DEVID.LV1A_P51,      0x000001B2},
            {DEVID.LV1A_P52,      0x000001B3},
            {DEVID.LV1A_P53,      0x000001B4},
            {DEVID.LV1A_P54,      0x000001B5},
            {DEVID.LV1A_P55,      0x000001B6},
            {DEVID.LV1A_P56,      0x000001B7},
            {DEVID.LV1A_P57,      0x000001B8},
        };
        #region SUPPORT

        /// <summary>
        /// General method to translate from the UI Device ID enum values to the WINAXE DEVID values. Some
        /// enum values are set specificly to map into WINAXE-defined values, and some are unknown.
        /// </summary>
        /// <param name="devid">The devId to translate</param>
        /// <returns>the corresponding WINAXE number</returns>
        public static UInt32 DevId2Int(DEVID devid)
        {
            // Starts at 0, so both a miss and a swallowed exception return 0. Because 0 is also
            // the number DEVID.VTR1 maps to, DtoI on an unmapped value and DtoI on VTR1 give
            // identical results.
            UInt32 rval = 0;
            // Any exception raised during the lookup is caught and discarded below. rval then
            // keeps its starting value of 0 and the exception never reaches the caller.
            try
            {
                // Checking first avoids the KeyNotFoundException that the dictionary indexer
                // throws for a missing key. An unmapped value therefore falls through with rval
                // still 0 instead of relying on the catch block. This costs a second hash lookup
                // for every hit.
                if (_map.ContainsKey(devid))
                {
                    // Direct hash lookup. For example, DEVID.WFGA_P1 gives 0x120 (288), and
                    // DEVID.CAL_BARS gives 0xE3 (227).
                    rval = _map[devid];
                }
            }
            catch (Exception ex)
            { }
            // The result always lies between 0 and 0x1B8 (440), the smallest and largest numbers
            // in the table, with 0 doubling as the miss value.
            return rval;
        }

        /// <summary>
        /// return a device id value based on the integer value the widgets understand
        /// this converts back from the DevId2Int lookup
        /// </summary>
        /// <param name="id">a widget's device id</param>
        /// <returns>a device id value</returns>
        public static DEVID Int2DevId(UInt32 id)
        {
            // default(DEVID) is the enum value whose underlying number is zero. Callers get it
            // back for any id the table lacks, such as 0x20, 0xE5, or anything above 0x1B8.
            DEVID rval = default(DEVID);
            // Exceptions from the search are swallowed below, so a failure looks the same to
            // callers as an id that is not in the table, and both return default(DEVID).
            try
            {
                // Walks the table's values one by one, so the cost grows with the number of
                // entries rather than being a hash lookup. The check guarantees that the First
                // call below finds a match and never throws InvalidOperationException for an empty
                // sequence.
                if (_map.ContainsValue(id))
                {
                    // A second linear scan that returns the key of the first pair whose value
                    // equals id. Since no number repeats in the table, exactly one pair matches.
                    // For example, 0x1A0 yields DEVID.LV1A_P33 and 0x64 yields (DEVID)0x64.
                    rval = _map.First(pair => pair.Value == id).Key;
                }
            }
            catch (Exception ex)
            { }

            // Passing 0 here returns DEVID.VTR1, the key paired with 0x00000000. An unmapped enum
            // value sent through DtoI and then ItoD therefore comes back as VTR1, not as itself.
            return rval;
        }
         #endregion
    }
}
