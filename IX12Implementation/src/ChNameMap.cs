/*
 * Translates between ChName enum values and unsigned integer codes through one static dictionary,
 * _map, which every instance shares. The instance methods CtoI and ItoC satisfy IChNameMap by
 * calling the static ChName2Int and Int2ChName, so both paths read the same table and no setup
 * call is needed first. Forward lookups fall back to 0 for an unknown name, and reverse lookups
 * fall back to CHNAME_INH for an unknown code. Several names share code 0, so the mapping is not
 * one-to-one and a name does not always come back unchanged from a round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXInterface;
using IXInterface.Constants;

namespace IX12Implementation
{
    public class ChNameMap : IChNameMap
    {
        /// <summary>
        /// Instance form of ChName2Int; the class holds no per-instance state, so every instance
        /// gives the same answer.
        /// </summary>
        public uint CtoI(ChName name)
        {
            return ChName2Int(name);
        }

        public ChName ItoC(uint val)
        {
            return Int2ChName(val);
        }

        /// <summary>
        /// Returns the code stored for name, or 0 when name has no entry or the lookup throws. Many
        /// names, such as CHNAME_RLWS and CHNAME_TBD24, are stored as 0. A result of 0 therefore
        /// cannot tell CHNAME_INH, those names and an unknown name apart.
        /// </summary>
        public static uint ChName2Int(ChName name)
        {
            uint value = 0u;
            try
            {
                // Checking ContainsKey first keeps the indexer from throwing KeyNotFoundException
                // on an absent name.
                if (_map.ContainsKey(name))
                {
                    value = _map[name];
                }
            }
            catch (Exception)
            {
            }

            return value;
        }

        /// <summary>
        /// Casts to uint before delegating. In the default unchecked context a negative argument
        /// such as -1 wraps to 4294967295, which no entry holds, so CHNAME_INH comes back.
        /// </summary>
        public static ChName Int2ChName(int val) { return Int2ChName((uint)val); }

        /// <summary>
        /// Finds a name by searching the values linearly: ContainsValue scans once, then First
        /// scans again for the matching pair. A code with no entry, such as 24, 40 or anything
        /// above 103, yields CHNAME_INH. For example, 5 matches only CHNAME_GER and returns it.
        /// </summary>
        public static ChName Int2ChName(uint val)
        {
            ChName result = ChName.CHNAME_INH;
            try
            {
                if (_map.ContainsValue(val))
                {
                    // When several names share the value, as with 0, this returns whichever
                    // matching pair the dictionary enumerates first, so at most one of those names
                    // maps back to itself.
                    result = _map.First(pair => pair.Value == val).Key;
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Keys must stay distinct, because the collection initializer calls Add, which throws on a
        /// repeated key and would make the class's static initialization fail. Values may repeat.
        /// The nonzero codes 1 to 23, 25 to 39 and 41 to 103 are each held by exactly one name.
        /// </summary>
        private static Dictionary<ChName, uint> _map = new Dictionary<ChName, uint>()
        {
            { ChName.CHNAME_INH, 0 },
            { ChName.CHNAME_THR, 1 },
            { ChName.CHNAME_AIL, 2 },
            { ChName.CHNAME_ELE, 3 },
            { ChName.CHNAME_RUD, 4 },
            { ChName.CHNAME_GER, 5 },
            { ChName.CHNAME_AX1, 6 },
            { ChName.CHNAME_AX2, 7 },
            { ChName.CHNAME_AX3, 8 },
            { ChName.CHNAME_AX4, 9 },
            { ChName.CHNAME_AX5, 10 },
            { ChName.CHNAME_AX6, 11 },
            { ChName.CHNAME_AX7, 12 },
            { ChName.CHNAME_XP1, 13 },
            { ChName.CHNAME_XP2, 14 },
            { ChName.CHNAME_XP3, 15 },
            { ChName.CHNAME_XP4, 16 },
            { ChName.CHNAME_XP5, 17 },
            { ChName.CHNAME_XP6, 18 },
            { ChName.CHNAME_XP7, 19 },
            { ChName.CHNAME_XP8, 20 },
            { ChName.CHNAME_RLWS, 0 },
            { ChName.CHNAME_LLWS, 0 },
            { ChName.CHNAME_RRWS, 0 },
            { ChName.CHNAME_RLFS, 0 },
            { ChName.CHNAME_LLFS, 0 },
            { ChName.CHNAME_RRFS, 0 },
            { ChName.CHNAME_FLAP, 0 },
            { ChName.CHNAME_LDG, 0 },
            { ChName.CHNAME_ENCHCLR, 0 },
            { ChName.CHNAME_ENCHBCK, 0 },
            { ChName.CHNAME_ENCHROL, 0 },
            { ChName.CHNAME_DREM, 0 },
            { ChName.CHNAME_GY1, 21 },
            { ChName.CHNAME_GY2, 22 },
            { ChName.CHNAME_GY3, 23 },
            { ChName.CHNAME_TBD24, 0 },
            { ChName.CHNAME_FLP, 25 },
            { ChName.CHNAME_LAL, 26 },
            { ChName.CHNAME_RAL, 27 },
            { ChName.CHNAME_PIT, 28 },
            { ChName.CHNAME_GYR, 29 },
            { ChName.CHNAME_GOV, 30 },
            { ChName.CHNAME_LFL, 31 },
            { ChName.CHNAME_RFL, 32 },
            { ChName.CHNAME_MOT, 33 },
            { ChName.CHNAME_LEL, 34 },
            { ChName.CHNAME_REL, 35 },
            { ChName.CHNAME_AL1, 36 },
            { ChName.CHNAME_AL2, 37 },
            { ChName.CHNAME_AR1, 38 },
            { ChName.CHNAME_AR2, 39 },
            { ChName.CHNAME_TBD40, 0 },
            { ChName.CHNAME_LRU, 41 },
            { ChName.CHNAME_RRU, 42 },
            { ChName.CHNAME_SPL, 43 },
            { ChName.CHNAME_LSP, 44 },
            { ChName.CHNAME_RSP, 45 },
            { ChName.CHNAME_LTP, 46 },
            { ChName.CHNAME_RTP, 47 },
            { ChName.CHNAME_LKN, 48 },
            { ChName.CHNAME_RKN, 49 },
            { ChName.CHNAME_ALWAYS, 50 },
            { ChName.CHNAME_P1, 51 },
            { ChName.CHNAME_P2, 52 },
            { ChName.CHNAME_P3, 53 },
            { ChName.CHNAME_P4, 54 },
            { ChName.CHNAME_P5, 55 },
            { ChName.CHNAME_P6, 56 },
            { ChName.CHNAME_FMODE, 57 },
            { ChName.CHNAME_AL3, 58 },
            { ChName.CHNAME_AR3, 59 },
            { ChName.CHNAME_LTRM, 60 },
            { ChName.CHNAME_RTRM, 61 },
            { ChName.CHNAME_SW_LPA, 0 },
            { ChName.CHNAME_SW_LPB, 0 },
            { ChName.CHNAME_SW_LPC, 0 },
            { ChName.CHNAME_SW_LPD, 0 },
            { ChName.CHNAME_FROV, 0 },
            { ChName.CHNAME_PBRK, 0 },
            { ChName.CHNAME_TH1, 100 },
            { ChName.CHNAME_TH2, 101 },
            { ChName.CHNAME_TH3, 102 },
            { ChName.CHNAME_TH4, 103 },
            { ChName.CHNAME_SW_A, 62 },
            { ChName.CHNAME_SW_B, 63 },
            { ChName.CHNAME_SW_C, 64 },
            { ChName.CHNAME_SW_D, 65 },
            { ChName.CHNAME_SW_E, 66 },
            { ChName.CHNAME_SW_F, 67 },
            { ChName.CHNAME_SW_G, 68 },
            { ChName.CHNAME_SW_H, 69 },
            { ChName.CHNAME_SW_I, 70 },
            { ChName.CHNAME_SW_J, 71 },
            { ChName.CHNAME_SW_K, 72 },
            { ChName.CHNAME_SW_L, 73 },
            { ChName.CHNAME_SW_M, 74 },
            { ChName.CHNAME_SW_N, 75 },
            { ChName.CHNAME_SW_O, 76 },
            { ChName.CHNAME_SW_P, 77 },
            { ChName.CHNAME_SW_Q, 78 },
            { ChName.CHNAME_SW_R, 79 },
            { ChName.CHNAME_SW_S, 80 },
            { ChName.CHNAME_SW_T, 81 },
            { ChName.CHNAME_SW_LTIP, 82 },
            { ChName.CHNAME_SW_RTIP, 83 },
            { ChName.CHNAME_SW_LSTK, 84 },
            { ChName.CHNAME_SW_RSTK, 85 },
            { ChName.CHNAME_SW_TRNR, 86 },
            { ChName.CHNAME_SW_CLR, 87 },
            { ChName.CHNAME_SW_BCK, 88 },
            { ChName.CHNAME_SW_ROL, 89 },
            { ChName.CHNAME_SQ_S1A, 90 },
            { ChName.CHNAME_SQ_S1B, 91 },
            { ChName.CHNAME_SQ_S2A, 92 },
            { ChName.CHNAME_SQ_S2B, 93 },
            { ChName.CHNAME_SQ_S3A, 94 },
            { ChName.CHNAME_SQ_S3B, 95 },
            { ChName.CHNAME_SQ_S4A, 96 },
            { ChName.CHNAME_SQ_S4B, 97 },
            { ChName.CHNAME_SQ_S5A, 98 },
            { ChName.CHNAME_SQ_S5B, 99 },
            { ChName.CHNAME_SQ_S6A, 0 },
            { ChName.CHNAME_SQ_S6B, 0 },
            { ChName.CHNAME_SQ_S7A, 0 },
            { ChName.CHNAME_SQ_S7B, 0 },
            { ChName.CHNAME_SQ_S8A, 0 },
            { ChName.CHNAME_SQ_S8B, 0 },
        };
    }
}
