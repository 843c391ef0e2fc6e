/*
 * Translates between ChName values and the numeric channel codes in ChName_20, using one static
 * dictionary as the table for both directions. CtoI and ItoC are the instance methods required by
 * IChNameMap, and they forward to the static ChName2Int and Int2ChName, so every instance shares
 * the same table and gives the same answers. Lookups from name to code hash on the key, while
 * lookups from code to name scan the values. Unmapped input never throws: a name yields 0 and a
 * code yields DB_ChName_INH, which are paired with each other in the table, so a miss looks the
 * same as INH.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IXInterface;
using IX20Implementation;
using IXInterface.Constants;

namespace IX20Implementation
{
    /// <summary>
    /// Holds no state of its own; every lookup goes through the static _map, so any number of
    /// instances behave identically.
    /// </summary>
    public class ChNameMap : IChNameMap
    {
        /// <summary>
        /// Name to code; for example, DB_ChName_AX1 gives 6.
        /// </summary>
        public uint CtoI(ChName name)
        {
            return ChName2Int(name);
        }

        /// <summary>
        /// Code to name; for example, 7 gives DB_ChName_AX2, while a code with no entry, such as
        /// 80, gives DB_ChName_INH.
        /// </summary>
        public ChName ItoC(uint val)
        {
            return Int2ChName(val);
        }
        /// <summary>
        /// Hash lookup on the ChName key. A name absent from _map returns 0, the code DB_ChName_INH
        /// maps to, so the result alone cannot tell an unmapped name from INH.
        /// </summary>
        public static uint ChName2Int(ChName name)
        {
            // 0 is the fallback when the name is not a key.
            uint res = 0;
            // Any exception raised inside is swallowed, and the method returns whatever res holds
            // at that point.
            try
            {
                // Checking ContainsKey first keeps the indexer from throwing KeyNotFoundException
                // on a miss.
                if (_map.ContainsKey(name))
                {
                    res = _map[name];
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return res;
        }

        /// <summary>
        /// Reverse lookup by scanning all entries, because the dictionary is keyed by name.
        /// ContainsValue and First each walk the entries, so a hit costs two passes over the table.
        /// </summary>
        public static ChName Int2ChName(uint val)
        {
            // This is the default for a code with no entry, and it is also the real answer for 0.
            ChName res = ChName.DB_ChName_INH;
            try
            {
                // Guarding with ContainsValue keeps First from throwing InvalidOperationException
                // when nothing matches.
                if (_map.ContainsValue(val))
                {
                    // Every value in _map is distinct, so the first match is the only one, and
                    // ItoC(CtoI(n)) returns n for each mapped name n. ChName_20 codes that share a
                    // number, such as XP1 and AX8 at 13, resolve to the mapped name,
                    // DB_ChName_AX8.
                    res = _map.First(pair => pair.Value == val).Key;
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return res;
        }

        /// <summary>
        /// This is the only table for both directions, and each Byte constant widens to uint here.
        /// Key names and constant names do not always match (DB_ChName_Alt pairs with
        /// COMMON_CHNAME_PIT, DB_ChName_STK8 with COMMON_CHNAME_SPL), so read the pairs and not the
        /// names. A new pair must keep both keys and values unique. A duplicate key makes the
        /// initializer's Add throw while the type initializes. A duplicate value makes reverse
        /// lookup return only one of its keys. ChName_20 codes 80 to 83 have no pair and come back
        /// as INH.
        /// </summary>
        private static Dictionary<ChName, uint> _map = new Dictionary<ChName, uint>()
        {
            { ChName.DB_ChName_INH, ChName_20.COMMON_CHNAME_INH},
            {ChName.DB_ChName_THR, ChName_20.COMMON_CHNAME_THR },
            {ChName.DB_ChName_AIL, ChName_20.COMMON_CHNAME_AIL },
            {ChName.DB_ChName_ELE, ChName_20.COMMON_CHNAME_ELE },
            {ChName.DB_ChName_RUD, ChName_20.COMMON_CHNAME_RUD },
            {ChName.DB_ChName_GER, ChName_20.COMMON_CHNAME_GER },
            {ChName.DB_ChName_AX1, ChName_20.COMMON_CHNAME_AX1 },
            {ChName.DB_ChName_AX2, ChName_20.COMMON_CHNAME_AX2 },
            {ChName.DB_ChName_AX3, ChName_20.COMMON_CHNAME_AX3 },
            {ChName.DB_ChName_AX4, ChName_20.COMMON_CHNAME_AX4 },
            {ChName.DB_ChName_AX5, ChName_20.COMMON_CHNAME_AX5 },
            {ChName.DB_ChName_AX6, ChName_20.COMMON_CHNAME_AX6 },
            {ChName.DB_ChName_AX7, ChName_20.COMMON_CHNAME_AX7 },
            {ChName.DB_ChName_AX8, ChName_20.COMMON_CHNAME_AX8 },
            {ChName.DB_ChName_AX9, ChName_20.COMMON_CHNAME_AX9 },
            {ChName.DB_ChName_AX10, ChName_20.COMMON_CHNAME_AX10 },
            {ChName.DB_ChName_AX11, ChName_20.COMMON_CHNAME_AX11 },
            {ChName.DB_ChName_AX12, ChName_20.COMMON_CHNAME_AX12 },
            {ChName.DB_ChName_AX13, ChName_20.COMMON_CHNAME_AX13 },
            {ChName.DB_ChName_AX14, ChName_20.COMMON_CHNAME_AX14 },
            {ChName.DB_ChName_AX15, ChName_20.COMMON_CHNAME_AX15 },
            {ChName.DB_ChName_AX16, ChName_20.COMMON_CHNAME_AX16 },
            {ChName.DB_ChName_AX17, ChName_20.COMMON_CHNAME_AX17 },
            {ChName.DB_ChName_AX18, ChName_20.COMMON_CHNAME_AX18 },
            {ChName.DB_ChName_AX19, ChName_20.COMMON_CHNAME_AX19 },
            {ChName.DB_ChName_AX20, ChName_20.COMMON_CHNAME_AX20 },
            {ChName.DB_ChName_AX21, ChName_20.COMMON_CHNAME_AX21 },
            {ChName.DB_ChName_AX22, ChName_20.COMMON_CHNAME_AX22 },
            {ChName.DB_ChName_AX23, ChName_20.COMMON_CHNAME_AX23 },
            {ChName.DB_ChName_AX24, ChName_20.COMMON_CHNAME_AX24 },
            {ChName.DB_ChName_AX25, ChName_20.COMMON_CHNAME_AX25 },
            {ChName.DB_ChName_AX26, ChName_20.COMMON_CHNAME_AX26 },
            {ChName.DB_ChName_AX27, ChName_20.COMMON_CHNAME_AX27 },

            {ChName.DB_ChName_GY1, ChName_20.COMMON_CHNAME_GY1 },
            {ChName.DB_ChName_GY2, ChName_20.COMMON_CHNAME_GY2 },
            {ChName.DB_ChName_GY3, ChName_20.COMMON_CHNAME_GY3 },
            {ChName.DB_ChName_FloatGyro, ChName_20.COMMON_CHNAME_TBD36 },
            {ChName.DB_ChName_FBLMix, ChName_20.COMMON_CHNAME_FLP },
            {ChName.DB_ChName_LatAccel, ChName_20.COMMON_CHNAME_LAL },
            {ChName.DB_ChName_RightAccel, ChName_20.COMMON_CHNAME_RAL },
            {ChName.DB_ChName_Alt, ChName_20.COMMON_CHNAME_PIT },
            {ChName.DB_ChName_Yaw, ChName_20.COMMON_CHNAME_GYR },
            {ChName.DB_ChName_Speed, ChName_20.COMMON_CHNAME_GOV },
            {ChName.DB_ChName_LineFar, ChName_20.COMMON_CHNAME_LFL },
            {ChName.DB_ChName_RFL, ChName_20.COMMON_CHNAME_RFL },
            {ChName.DB_ChName_Motor, ChName_20.COMMON_CHNAME_MOT },
            {ChName.DB_ChName_LEL, ChName_20.COMMON_CHNAME_LEL },
            {ChName.DB_ChName_REL, ChName_20.COMMON_CHNAME_REL },
            {ChName.DB_ChName_AL1, ChName_20.COMMON_CHNAME_AL1 },
            {ChName.DB_ChName_AL2, ChName_20.COMMON_CHNAME_AL2 },
            {ChName.DB_ChName_AR1, ChName_20.COMMON_CHNAME_AR1 },
            {ChName.DB_ChName_AR2, ChName_20.COMMON_CHNAME_AR2 },
            {ChName.DB_ChName_FloatAlt, ChName_20.COMMON_CHNAME_TBD52 },
            {ChName.DB_ChName_LRU, ChName_20.COMMON_CHNAME_LRU },
            {ChName.DB_ChName_RRU, ChName_20.COMMON_CHNAME_RRU },
            {ChName.DB_ChName_STK8, ChName_20.COMMON_CHNAME_SPL },
            {ChName.DB_ChName_STK10, ChName_20.COMMON_CHNAME_LSP },
            {ChName.DB_ChName_STK7, ChName_20.COMMON_CHNAME_RSP },
            {ChName.DB_ChName_TIP3, ChName_20.COMMON_CHNAME_LTP },
            {ChName.DB_ChName_TIP4, ChName_20.COMMON_CHNAME_RTP },
            {ChName.DB_ChName_KNB3, ChName_20.COMMON_CHNAME_LKN },
            {ChName.DB_ChName_KNB1, ChName_20.COMMON_CHNAME_RKN },
            {ChName.DB_ChName_ALWAYSON, ChName_20.COMMON_CHNAME_ALWAYS },
            {ChName.DB_ChName_P1, ChName_20.COMMON_CHNAME_P1 },
            {ChName.DB_ChName_P2, ChName_20.COMMON_CHNAME_P2 },
            {ChName.DB_ChName_P3, ChName_20.COMMON_CHNAME_P3 },
            {ChName.DB_ChName_P4, ChName_20.COMMON_CHNAME_P4 },
            {ChName.DB_ChName_P5, ChName_20.COMMON_CHNAME_P5 },
            {ChName.DB_ChName_P6, ChName_20.COMMON_CHNAME_P6 },
            {ChName.DB_ChName_FMODE, ChName_20.COMMON_CHNAME_FMODE },
            {ChName.DB_ChName_AL3, ChName_20.COMMON_CHNAME_AL3 },
            {ChName.DB_ChName_AR3, ChName_20.COMMON_CHNAME_AR3 },
            {ChName.DB_ChName_LTRM, ChName_20.COMMON_CHNAME_LTRM },
            {ChName.DB_ChName_RTRM, ChName_20.COMMON_CHNAME_RTRM },
            {ChName.DB_ChName_LTRM2, ChName_20.COMMON_CHNAME_LTRM2 },
            {ChName.DB_ChName_RTRM2, ChName_20.COMMON_CHNAME_RTRM2 },
            {ChName.DB_ChName_LTRM3, ChName_20.COMMON_CHNAME_TBD76 },
            {ChName.DB_ChName_RTRM3, ChName_20.COMMON_CHNAME_TBD77 },
            {ChName.DB_ChName_BEARING, ChName_20.COMMON_CHNAME_TBD78 },
            {ChName.DB_ChName_RESRV1, ChName_20.COMMON_CHNAME_TBD79 },
            {ChName.DB_ChName_SW_A, ChName_20.COMMON_CHNAME_SW_A },
            {ChName.DB_ChName_SW_B, ChName_20.COMMON_CHNAME_SW_B },
            {ChName.DB_ChName_SW_C, ChName_20.COMMON_CHNAME_SW_C },
            {ChName.DB_ChName_SW_D, ChName_20.COMMON_CHNAME_SW_D },
            {ChName.DB_ChName_SW_E, ChName_20.COMMON_CHNAME_SW_E },
            {ChName.DB_ChName_SW_F, ChName_20.COMMON_CHNAME_SW_F },
            {ChName.DB_ChName_SW_G, ChName_20.COMMON_CHNAME_SW_G },
            {ChName.DB_ChName_SW_H, ChName_20.COMMON_CHNAME_SW_H },
            {ChName.DB_ChName_SW_I, ChName_20.COMMON_CHNAME_SW_I },
            {ChName.DB_ChName_SW_J, ChName_20.COMMON_CHNAME_SW_J },
            {ChName.DB_ChName_SW_K, ChName_20.COMMON_CHNAME_SW_K },
            {ChName.DB_ChName_SW_L, ChName_20.COMMON_CHNAME_SW_L },
            {ChName.DB_ChName_SW_M, ChName_20.COMMON_CHNAME_SW_M },
            {ChName.DB_ChName_SW_N, ChName_20.COMMON_CHNAME_SW_N },
            {ChName.DB_ChName_SW_O, ChName_20.COMMON_CHNAME_SW_O },
            {ChName.DB_ChName_SW_P, ChName_20.COMMON_CHNAME_SW_P },
            {ChName.DB_ChName_SW_Q, ChName_20.COMMON_CHNAME_SW_Q },
            {ChName.DB_ChName_SW_R, ChName_20.COMMON_CHNAME_SW_R },
            {ChName.DB_ChName_SW_S, ChName_20.COMMON_CHNAME_SW_S },
            {ChName.DB_ChName_SW_T, ChName_20.COMMON_CHNAME_SW_T },
            {ChName.DB_ChName_D_S_U_P, ChName_20.COMMON_CHNAME_SW_LTIP },
            {ChName.DB_ChName_D_S_L_L, ChName_20.COMMON_CHNAME_SW_RTIP },
            {ChName.DB_ChName_D_S_P_U, ChName_20.COMMON_CHNAME_SW_LSTK },
            {ChName.DB_ChName_D_S_R_D, ChName_20.COMMON_CHNAME_SW_RSTK },
            {ChName.DB_ChName_D_S_P_D, ChName_20.COMMON_CHNAME_SW_TRNR },
            {ChName.DB_ChName_D_S_L_R, ChName_20.COMMON_CHNAME_SW_CLR },
            {ChName.DB_ChName_D_S_R_U, ChName_20.COMMON_CHNAME_SW_BCK },
            {ChName.DB_ChName_RUDDERBUTTON, ChName_20.COMMON_CHNAME_SW_ROL },

            {ChName.DB_ChName_SW_S1A, ChName_20.COMMON_CHNAME_SQ_S1A },
            {ChName.DB_ChName_SW_S1B, ChName_20.COMMON_CHNAME_SQ_S1B },
            {ChName.DB_ChName_SW_S2A, ChName_20.COMMON_CHNAME_SQ_S2A },
            {ChName.DB_ChName_SW_S2B, ChName_20.COMMON_CHNAME_SQ_S2B },
            {ChName.DB_ChName_SW_S3A, ChName_20.COMMON_CHNAME_SQ_S3A },
            {ChName.DB_ChName_SW_S3B, ChName_20.COMMON_CHNAME_SQ_S3B },
            {ChName.DB_ChName_SW_S4A, ChName_20.COMMON_CHNAME_SQ_S4A },
            {ChName.DB_ChName_SW_S4B, ChName_20.COMMON_CHNAME_SQ_S4B },
            {ChName.DB_ChName_SW_S5A, ChName_20.COMMON_CHNAME_SQ_S5A },
            {ChName.DB_ChName_SW_S5B, ChName_20.COMMON_CHNAME_SQ_S5B },
            {ChName.DB_ChName_SW_S6A, ChName_20.COMMON_CHNAME_SQ_S6A },
            {ChName.DB_ChName_SW_S6B, ChName_20.COMMON_CHNAME_SQ_S6B },
            {ChName.DB_ChName_SW_S7A, ChName_20.COMMON_CHNAME_SQ_S7A },
            {ChName.DB_ChName_SW_S7B, ChName_20.COMMON_CHNAME_SQ_S7B },
            {ChName.DB_ChName_SW_S8A, ChName_20.COMMON_CHNAME_SQ_S8A },
            {ChName.DB_ChName_SW_S8B, ChName_20.COMMON_CHNAME_SQ_S8B },
            {ChName.DB_ChName_TH1, ChName_20.COMMON_CHNAME_TH1 },
            {ChName.DB_ChName_TH2, ChName_20.COMMON_CHNAME_TH2 },
            {ChName.DB_ChName_TH3, ChName_20.COMMON_CHNAME_TH3 },
            {ChName.DB_ChName_TH4, ChName_20.COMMON_CHNAME_TH4 },
        };
    }
}
