/*
 * Translates between the shared DEVID enum and the one-byte device IDs inside record layouts. The
 * mix and throttle/pitch curve records cast DevId2Int's result to byte in ToBytes, and in
 * FromBytes they pass raw bytes back to Int2DevId. All data lives in one static dictionary, built
 * once when the type is first used and only read after that. DtoI and ItoD forward to the static
 * methods, so every instance sees the same table. Forward lookups go by key and reverse lookups
 * search the values. Many device types share the value 0, so only nonzero, unshared IDs map back
 * to the type they came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXInterface;
using IXInterface.Constants;

namespace IX12Implementation
{
    /// <summary>
    /// This class converts between the shared DEVID type and this controller's numeric device ID in
    /// both directions, using one static table. Neither direction throws, and anything it cannot
    /// resolve comes back as zero.
    /// </summary>
    public class DevIdMap : IDevIdMap
    {
        /// <summary>
        /// Gets the channel processor device ID for the given DevId.
        /// </summary>
        /// <param name="devid">The device type to look up.</param>
        public uint DtoI(DEVID devid)
        {
            // Unknown or unsupported device types give 0 rather than an error.
            return DevId2Int(devid);
        }

        /// <summary>
        /// Gets the DEVID for a channel processor device ID, or the zero DEVID value if the ID is
        /// not in the table.
        /// </summary>
        public DEVID ItoD(uint id)
        {
            // The reverse scan runs on every call. Example: ItoD(0x12) finds the pair whose value
            // is 0x12 and returns DEV_AMC335_PTYPE. ItoD(0xff) finds no row holding that value and
            // returns the zero DEVID. ItoD(0) returns whichever zero-valued key the dictionary
            // enumerates first, which need not be DEV_NONE. Callers therefore cannot use this
            // method to tell "no device" apart from a type whose row maps to 0.
            return Int2DevId(id);
        }

        /// <summary>
        /// Looks up the key, then indexes into the table. Any type missing from the table, or
        /// mapped there to 0, returns 0.
        /// </summary>
        public static uint DevId2Int(DEVID devid)
        {
            // Starting at 0 makes three cases give the same answer: the not-found path, the
            // exception path, and a type mapped to 0. A caller that receives 0 cannot tell which
            // of them happened. Example: DevId2Int(DEV_MCP_NTYPE) gives 2.
            // DevId2Int(DEV_IX2000P43_NTYPE), whose row holds 0x00, gives 0, and so does any DEVID
            // with no row.
            uint retVal = 0;
            // Any exception is swallowed and the method falls back to 0, so callers never see a
            // failure from this lookup.
            try
            {
                // Checking ContainsKey first keeps the indexer below from throwing
                // KeyNotFoundException for a type without a row. A DEVID member with no matching
                // row in the table takes this branch and comes back as 0, with no warning to the
                // caller.
                if (_map.ContainsKey(devid))
                {
                    // The value is read straight from the table. Every value there is at most
                    // 0xfd, so it fits the single byte the record classes cast it to. A row with a
                    // value above 0xff would be truncated by those casts. The byte read back would
                    // then resolve to a different type or to the zero DEVID.
                    retVal = _map[devid];
                }
            }
            catch (Exception)
            {
            }
            // Returns the mapped value, or 0 for an absent type or a swallowed exception. Because
            // 0 is also a real table value, a round trip through a record's bytes loses the type
            // for every key mapped to 0. Example: a mix whose AnalogId is DEV_ID_IXP4 packs that
            // field as byte 0. After Copy, its AnalogId is whichever zero-valued key Int2DevId
            // finds first.
            return retVal;
        }

        /// <summary>
        /// The record FromBytes methods pass a byte, which converts implicitly to both int and
        /// uint. Overload resolution prefers the signed target, so those calls come through here
        /// and are widened unchanged. The cast to uint is unchecked in the default context. A
        /// negative argument such as -1 therefore becomes 4294967295, which no row holds, so it
        /// yields the zero DEVID rather than an exception.
        /// </summary>
        public static DEVID Int2DevId(int id) { return Int2DevId((uint)id); }

        /// <summary>
        /// This is a reverse lookup, so it scans the whole table twice (ContainsValue and then
        /// First) and is linear in the table size, unlike the keyed lookup in DevId2Int.
        /// </summary>
        public static DEVID Int2DevId(uint id)
        {
            // The enum's zero value is returned for any ID that does not appear in the table.
            DEVID retVal = 0;
            // The lambda passed to First gets each key/value pair in the dictionary's enumeration
            // order and tests only the value. For a shared value, the key chosen depends on that
            // order, not on the key's name or enum value. Example: Int2DevId(0x4e) matches the
            // single row holding 0x4e and returns DEV_IXHP1KV5_PTYPE. It does so even though that
            // row sits far below the rows around 0x4c in the table.
            try
            {
                // This guard makes First always find a match, so it cannot throw for a missing
                // value.
                if (_map.ContainsValue(id))
                {
                    // For an ID of 0, many keys match and only the first pair found is returned.
                    // The round trip from DEVID to ID and back is therefore lossless only for
                    // types with a nonzero value that no other key shares.
                    retVal = _map.First((pair) => { return (pair.Value == id); }).Key;
                }
            }
            catch (Exception)
            {
            }
            // Returns the matching key, the zero DEVID for an ID with no row, or a zero-valued key
            // for ID 0. The record FromBytes methods store this result without further checks. An
            // unrecognized byte from the device is therefore replaced by the zero DEVID, and the
            // original byte cannot be recovered from the record afterward.
            return retVal;
        }

        #region member variables
        /// <summary>
        /// Each key may appear only once, because the collection initializer calls Add and a
        /// repeated key throws while the static field is built. That failure makes every member of
        /// DevIdMap unusable for the life of the process, so check for duplicates before adding a
        /// row.
        /// </summary>
        private static Dictionary<DEVID, uint> _map = new Dictionary<DEVID, uint>()
        {
            {DEVID.DEV_NONE,0}, //#0
            {DEVID.DEV_MCP_PTYPE,1}, //#1
            {DEVID.DEV_MCP_NTYPE,2}, //#2
            {DEVID.DEV_MCP_CAP_I_INSENSE_PTYPE,3}, //#3
            {DEVID.DEV_MCP_FEEDBACK_PTYPE,4}, //#4
            {DEVID.DEV_MCP_FEEDBACK_NTYPE,5}, //#5
            {DEVID.DEV_MCP_I_INSENSE_PTYPE,6}, //#6
            {DEVID.DEV_MCP_I_INSENSE_NTYPE,7}, //#7
            {DEVID.DEV_MCP_LAST_I_INSENSE_PTYPE,8}, //#8
            {DEVID.DEV_MCP_LAST_I_INSENSE_NTYPE,9}, //#9
            {DEVID.DEV_MCP_POSCAP_PTYPE,0xa},   //#10
            {DEVID.DEV_MCP_POSCAP_NTYPE,0xb},   //#11
            {DEVID.DEV_MCP_LAST_POSCAP_PTYPE,0xc},  //#12
            {DEVID.DEV_MCP_LAST_POSCAP_NTYPE,0xd},  //#13
            {DEVID.DEV_MCP_FS_PTYPE,0xe},   //#14
            {DEVID.DEV_MCP_FS_NTYPE,0xf},   //#15
            {DEVID.DEV_MCP_ECOLOG_PTYPE,0x10},  //#16
            {DEVID.DEV_MCP_ECOLOG_NTYPE,0x11},  //#17
            {DEVID.DEV_AMC335_PTYPE,0x12},  //#18
            {DEVID.DEV_AMC335_NTYPE,0x13},  //#19
            {DEVID.DEV_AMC95_PTYPE,0x14},   //#20
            {DEVID.DEV_AMC95_NTYPE,0x15},   //#21
            {DEVID.DEV_MCPS4_PTYPE,0x16},   //#22
            {DEVID.DEV_MCPS4_NTYPE,0x17},   //#23
            {DEVID.DEV_MCPS4_I_INSENSE_PTYPE,0x18}, //#24
            {DEVID.DEV_MCPS4_I_INSENSE_NTYPE,0x19}, //#25
            {DEVID.DEV_MCPS4_LAST_I_INSENSE_PTYPE,0x1a},    //#26
            {DEVID.DEV_MCPS4_LAST_I_INSENSE_NTYPE,0x1b},    //#27
            {DEVID.DEV_MCPS4_POSCAP_PTYPE,0x1c},    //#28
            {DEVID.DEV_MCPS4_POSCAP_NTYPE,0x1d},    //#29
            {DEVID.DEV_MCPS4_LAST_POSCAP_PTYPE,0x1e},   //#30
            {DEVID.DEV_MCPS4_LAST_POSCAP_NTYPE,0x1f},   //#31
            {DEVID.DEV_IX1_PTYPE,0x20}, //#48
            {DEVID.DEV_IX1_NTYPE,0x21}, //#49
            {DEVID.DEV_IX5_PTYPE,0x22}, //#50
            {DEVID.DEV_IX5_NTYPE,0x23}, //#51
            {DEVID.DEV_IX10_PTYPE,0x24},    //#52
            {DEVID.DEV_IX10_NTYPE,0x25},    //#53
            {DEVID.DEV_IX25_PTYPE,0x26},    //#54
            {DEVID.DEV_IX25_NTYPE,0x27},    //#55
            {DEVID.DEV_IX40_PTYPE,0x28},    //#56
            {DEVID.DEV_IX40_NTYPE,0x29},    //#57
            {DEVID.DEV_CLAMP_PTYPE,0x2a},   //#58
            {DEVID.DEV_CLAMP_NTYPE,0x2b},   //#59
            {DEVID.DEV_AUX_PTYPE,0x2c}, //#60
            {DEVID.DEV_AUX_NTYPE,0x2d}, //#61
            {DEVID.DEV_IX3_PTYPE,0x2e}, //#62
            {DEVID.DEV_IX3_NTYPE,0x2f}, //#63
            {DEVID.DEV_IX2_PTYPE,0x30}, //#64
            {DEVID.DEV_IX2_NTYPE,0x31}, //#65
            {DEVID.DEV_IX50_PTYPE,0x32},    //#66
            {DEVID.DEV_IX50_NTYPE,0x33},    //#67
            {DEVID.DEV_IX75_PTYPE,0x34},    //#68
            {DEVID.DEV_IX75_NTYPE,0x35},    //#69
            {DEVID.DEV_IX100_PTYPE,0x36},   //#70
            {DEVID.DEV_IX100_NTYPE,0x37},   //#71
            {DEVID.DEV_IX200_PTYPE,0x38},   //#72
            {DEVID.DEV_IX200_NTYPE,0x39},   //#73
            {DEVID.DEV_IX300_PTYPE,0x3a},   //#74
            {DEVID.DEV_IX300_NTYPE,0x3b},   //#75
            {DEVID.DEV_IX400_PTYPE,0x3c},   //#76
            {DEVID.DEV_IX400_NTYPE,0x3d},   //#77
            {DEVID.DEV_IX6000P20_PTYPE,0x3e},   //#78
            {DEVID.DEV_IX6000P20_NTYPE,0x00},   //#95
            {DEVID.DEV_IX7000P20_PTYPE,0x40},   //#96
            {DEVID.DEV_IX7000P20_NTYPE,0x41},   //#97
            {DEVID.DEV_IXHP8000P20_PTYPE,0x42}, //#98
            {DEVID.DEV_IXHP8000P20_NTYPE,0x43}, //#99
            {DEVID.DEV_IX8000P20_PTYPE,0x44},   //#100
            {DEVID.DEV_IX8000P20_NTYPE,0x45},   //#101
            {DEVID.DEV_IX600P43_PTYPE,0x46},    //#102
            {DEVID.DEV_IX600P43_NTYPE,0x47},    //#103
            {DEVID.DEV_IX1000P43_PTYPE,0x48},   //#104
            {DEVID.DEV_IX1000P43_NTYPE,0x49},   //#105
            {DEVID.DEV_IX1500P43_PTYPE,0x4a},   //#106
            {DEVID.DEV_IX1500P43_NTYPE,0x4b},   //#107
            {DEVID.DEV_IX2000P43_PTYPE,0x4c},   //#108
            {DEVID.DEV_IX2000P43_NTYPE,0x00},   //#109
            {DEVID.DEV_IX3000P43_PTYPE,0x00},   //#110
            {DEVID.DEV_IX3000P43_NTYPE,0x00},   //#111
            {DEVID.DEV_IX2500_PTYPE,0x50},  //#112
            {DEVID.DEV_IX2500_NTYPE,0x51},  //#113
            {DEVID.DEV_IX4000P43_PTYPE,0x00},   //#114
            {DEVID.DEV_IX4000P43_NTYPE,0x00},   //#115
            {DEVID.DEV_IX7P5_PTYPE,0x52},   //#120
            {DEVID.DEV_IX7P5_NTYPE,0x53},   //#121
            {DEVID.DEV_IX15_PTYPE,0x54},    //#122
            {DEVID.DEV_IX15_NTYPE,0x55},    //#123
            {DEVID.DEV_IX60K_PTYPE,0x56},   //#124
            {DEVID.DEV_IX60K_NTYPE,0x57},   //#125
            {DEVID.DEV_IX125P15_PTYPE,0x58},    //#126
            {DEVID.DEV_IX125P15_NTYPE,0x59},    //#127
            {DEVID.DEV_IX250P15_PTYPE,0x5a},    //#128
            {DEVID.DEV_IX250P15_NTYPE,0x5b},    //#129
            {DEVID.DEV_IX500P15_PTYPE,0x5c},    //#130
            {DEVID.DEV_IX500P15_NTYPE,0x5d},    //#131
            {DEVID.DEV_IX1000P20_PTYPE,0x5e},   //#132
            {DEVID.DEV_IX1000P20_NTYPE,0x5f},   //#133
            {DEVID.DEV_IX2000P20_PTYPE,0x60},   //#134
            {DEVID.DEV_IX2000P20_NTYPE,0x61},   //#135
            {DEVID.DEV_IX3000P20_PTYPE,0x62},   //#136
            {DEVID.DEV_IX3000P20_NTYPE,0x63},   //#137
            {DEVID.DEV_IX4000P20_PTYPE,0x64},   //#138
            {DEVID.DEV_IX4000P20_NTYPE,0x65},   //#139
            {DEVID.DEV_IX5000P20_PTYPE,0x66},   //#140
            {DEVID.DEV_IX5000P20_NTYPE,0x67},   //#141
            {DEVID.DEV_IXHP1KP108_PTYPE,0x6a},  //#148
            {DEVID.DEV_IXHP1KP108_NTYPE,0x6b},  //#149
            {DEVID.DEV_IXHP2KP108_PTYPE,0x6c},  //#150
            {DEVID.DEV_IXHP2KP108_NTYPE,0x6d},  //#151
            {DEVID.DEV_IXHP3KP108_PTYPE,0x6e},  //#152
            {DEVID.DEV_IXHP3KP108_NTYPE,0x6f},  //#153
            {DEVID.DEV_IXHP5KP108_PTYPE,0x70},  //#154
            {DEVID.DEV_IXHP5KP108_NTYPE,0x71},  //#155
            {DEVID.DEV_IXHP7KP108_PTYPE,0x72},  //#156
            {DEVID.DEV_IXHP7KP108_NTYPE,0x73},  //#157
            {DEVID.DEV_IXHP10KP108_PTYPE,0x74}, //#158
            {DEVID.DEV_IXHP10KP108_NTYPE,0x75}, //#159
            {DEVID.DEV_IX6000P43_PTYPE,0x00},   //#160
            {DEVID.DEV_IX6000P43_NTYPE,0x00},   //#161
            {DEVID.DEV_IXP12KV15_PTYPE,0x76},   //#162
            {DEVID.DEV_IXP12KV15_NTYPE,0x77},   //#163
            {DEVID.DEV_IXP30KV15_PTYPE,0x78},   //#164
            {DEVID.DEV_IXP30KV15_NTYPE,0x79},   //#165
            {DEVID.DEV_IXP40KV15_PTYPE,0x7a},   //#166
            {DEVID.DEV_IXP40KV15_NTYPE,0x7b},   //#167
            {DEVID.DEV_IXP100KV15_PTYPE,0x7c},  //#168
            {DEVID.DEV_IXP100KV15_NTYPE,0x7d},  //#169
            {DEVID.DEV_IXP1KV5P15_PTYPE,0x80},  //#176
            {DEVID.DEV_IXP1KV5P15_NTYPE,0x81},  //#177
            {DEVID.DEV_IXP2KV5P15_PTYPE,0x82},  //#178
            {DEVID.DEV_IXP2KV5P15_NTYPE,0x83},  //#179
            {DEVID.DEV_IXP5KV5P15_PTYPE,0x84},  //#180
            {DEVID.DEV_IXP5KV5P15_NTYPE,0x85},  //#181
            {DEVID.DEV_IXP10KV5P15_PTYPE,0x86}, //#182
            {DEVID.DEV_IXP10KV5P15_NTYPE,0x87}, //#183
            {DEVID.DEV_IXP12KV5P15_PTYPE,0x88}, //#184
            {DEVID.DEV_IXP12KV5P15_NTYPE,0x89}, //#185
            {DEVID.DEV_IXP17KV5P15_PTYPE,0x8a}, //#186
            {DEVID.DEV_IXP17KV5P15_NTYPE,0x8b}, //#187
            {DEVID.DEV_IXP2KV5P20_PTYPE,0x8c},  //#188
            {DEVID.DEV_IXP2KV5P20_NTYPE,0x8d},  //#189
            {DEVID.DEV_IXP5KV5P20_PTYPE,0x8e},  //#190
            {DEVID.DEV_IXP5KV5P20_NTYPE,0x8f},  //#191
            {DEVID.DEV_IXP10KV5P20_PTYPE,0x90}, //#192
            {DEVID.DEV_IXP10KV5P20_NTYPE,0x00}, //#193
            {DEVID.DEV_IXP1KV60_PTYPE,0x00},    //#194
            {DEVID.DEV_IXP1KV60_NTYPE,0x91},    //#195
            {DEVID.DEV_IXP5KV6_PTYPE,0x92},     //#196
            {DEVID.DEV_IXP5KV6_NTYPE,0x93},     //#197
            {DEVID.DEV_IXP1KV5_PTYPE,0x94},     //#198
            {DEVID.DEV_IXP1KV5_NTYPE,0x95},     //#199
            {DEVID.DEV_IXP2KV3P5_PTYPE,0x96},   //#200
            {DEVID.DEV_IXP2KV3P5_NTYPE,0x97},   //#201
            {DEVID.DEV_IXP10K_PTYPE,0x98},      //#202
            {DEVID.DEV_IXP10K_NTYPE,0x99},      //#203
            {DEVID.DEV_IXP20K_PTYPE,0x9a},      //#204
            {DEVID.DEV_IXP20K_NTYPE,0x9b},      //#205
            {DEVID.DEV_IXP30K_PTYPE,0x9c},      //#206
            {DEVID.DEV_IXP30K_NTYPE,0x9d},      //#207
            {DEVID.DEV_IXP40K_PTYPE,0x9e},      //#208
            {DEVID.DEV_IXP40K_NTYPE,0x9f},      //#209
            {DEVID.DEV_IMON_PTYPE,0xa0},        //#210
            {DEVID.DEV_IMON_NTYPE,0xa1},        //#211
            {DEVID.DEV_IXV5K_PTYPE,0xa2},       //#212
            {DEVID.DEV_IXV5K_NTYPE,0xa3},       //#213
            {DEVID.DEV_IXV30K_PTYPE,0xa4},      //#214
            {DEVID.DEV_IXV30K_NTYPE,0xa5},      //#215
            {DEVID.DEV_IX15KP15_PTYPE,0xa6},    //#216
            {DEVID.DEV_IX15KP15_NTYPE,0xa7},    //#217
            {DEVID.DEV_IX9KP26_PTYPE,0xa8},     //#218
            {DEVID.DEV_IX9KP26_NTYPE,0xa9},     //#219
            {DEVID.DEV_IX15KP26_PTYPE,0xaa},    //#220
            {DEVID.DEV_IX15KP26_NTYPE,0xab},    //#221
            {DEVID.DEV_MCP_HVG_VEE_PTYPE,0xac}, //#222
            {DEVID.DEV_MCP_HVG_VEE_NTYPE,0xad}, //#223
            {DEVID.DEV_MCP_HVG_VEE_IFB_PTYPE,0xae}, //#224
            {DEVID.DEV_MCP_HVG_VEE_IFB_NTYPE,0xaf}, //#225
            {DEVID.DEV_MCP_HVG_PTYPE,0xb0}, //#226
            {DEVID.DEV_MCP_HVG_NTYPE,0xb1}, //#227
            {DEVID.DEV_IFB_PTYPE,0xb2}, //#228
            {DEVID.DEV_EBBIAS_PTYPE,0xb4},  //#230
            {DEVID.DEV_EBBIAS_NTYPE,0xb5},  //#231
            {DEVID.DEV_SG_SW_DRAIN_PTYPE,0xb6}, //#232
            {DEVID.DEV_SG_SW_DRAIN_NTYPE,0xb7}, //#233
            {DEVID.DEV_AG_SW_D1_PTYPE,0xb8},    //#234
            {DEVID.DEV_AG_SW_D1_NTYPE,0xb9},    //#235
            {DEVID.DEV_AG_SW_D2_PTYPE,0xba},    //#236
            {DEVID.DEV_AG_SW_D2_NTYPE,0xbb},    //#237
            {DEVID.DEV_AG_SW_D3_PTYPE,0xbc},    //#238
            {DEVID.DEV_AG_SW_D3_NTYPE,0xbd},    //#239
            {DEVID.DEV_AG_SW_D4_PTYPE,0xbe},    //#240
            {DEVID.DEV_AG_SW_D4_NTYPE,0xbf},    //#241
            {DEVID.DEV_SMAR_PTYPE,0xc0},    //#242
            {DEVID.DEV_SMAR_NTYPE,0xc1},    //#243
            {DEVID.DEV_IFB15_PTYPE,0xc2},   //#244
            {DEVID.DEV_IFB15_NTYPE,0xc3},   //#245
            {DEVID.DEV_MUX_HE_RELAY_CONTROL,0xc4},  //#246
            {DEVID.DEV_MUX_DRAIN_SWITCH_CONTROL,0xc5},  //#247
            {DEVID.DEV_MUX_DRAIN_RELAY_CONTROL,0xc6},   //#248
            {DEVID.DEV_MUX_RIPPLE_CONTROL,0xc7},    //#249
            {DEVID.DEV_ID_IX1500,0xc8},         //#250
            {DEVID.DEV_ID_IX3300,0xc9},         //#251
            {DEVID.DEV_ID_IX30K,0xca},          //#252
            {DEVID.DEV_ID_MUX_HE_1,0xcb},       //#253
            {DEVID.DEV_ID_ANALOG_MAX_CHANNELS,0xcc},    //#254
            {DEVID.DEV_IX7000P43_PTYPE,0xcd},   //#255
            {DEVID.DEV_IX7000P43_NTYPE,0xce},   //#256
            {DEVID.DEV_IX9000P43_PTYPE,0xd0},   //#257
            {DEVID.DEV_IX9000P43_NTYPE,0xcf},   //#258
            {DEVID.DEV_IXHP1KV5_PTYPE,0x4e},    //#268
            {DEVID.DEV_IXHP1KV5_NTYPE,0x4f},    //#269
            {DEVID.DEV_IX12KP43_PTYPE,0xdc},    //#272
            {DEVID.DEV_IX12KP43_NTYPE,0xdd},    //#273
            {DEVID.DEV_IX15KP43_PTYPE,0xde},    //#274
            {DEVID.DEV_IX15KP43_NTYPE,0xdf},    //#275
            {DEVID.DEV_IXLP20KP43_PTYPE,0xe0},  //#280
            {DEVID.DEV_IXLP20KP43_NTYPE,0xe1},  //#281
            {DEVID.DEV_IXLP30KP43_PTYPE,0xe2},  //#282
            {DEVID.DEV_IXLP30KP43_NTYPE,0xe3},  //#284
            {DEVID.DEV_IXLP40KP43_PTYPE,0xe4},  //#285
            {DEVID.DEV_IXLP40KP43_NTYPE,0xe5},  //#286
            {DEVID.DEV_IXLP50KP43_PTYPE,0xe6},  //#287
            {DEVID.DEV_BTN_B,0xe7},  // the bind button, this project's number: the one the run leaves free
            {DEVID.DEV_IXLP50KP43_NTYPE,0xe8},  //#288
            {DEVID.DEV_IFB_NTYPE,0xe9}, //#289
            {DEVID.DEV_ID_IX4K5,0xea},    //#290
            {DEVID.DEV_ID_IX6K5,0xeb},    //#291
            {DEVID.DEV_ID_IX12K,0xec},    //#292
            {DEVID.DEV_ID_IX2K5,0x00},    //#293
            {DEVID.DEV_ID_IX5K,0x00},    //#294
            {DEVID.DEV_ID_IX7K5,0x00},    //#295
            {DEVID.DEV_ID_IX10K,0xf0},    //#296
            {DEVID.DEV_ID_IX15K,0xf1},    //#297
            {DEVID.DEV_ID_IX30K_70,0xf2},    //#298
            {DEVID.DEV_ID_IX45K_70,0xf3},    //#299
            {DEVID.DEV_ID_IX60K_70,0xf4},    //#300
            {DEVID.DEV_ID_IX90K_70,0x00},    //#301
            {DEVID.DEV_ID_IX125K_70,0x00},    //#302
            {DEVID.DEV_ID_IX150K_70,0x00},    //#303
            {DEVID.DEV_ID_IX180K_70,0xf6},    //#304
            {DEVID.DEV_ID_IX250K_70,0xf7},    //#305
            {DEVID.DEV_ID_IX500K_70,0xf8},    //#306
            {DEVID.DEV_ID_IX750K_70,0xf9},    //#307
            {DEVID.DEV_ID_IX1000K_70,0xfd},    //#312

            {DEVID.DEV_ID_IXHP5KV35,0x00}, //#316
            {DEVID.DEV_ID_IXHP10KV35,0x00}, //#317
            {DEVID.DEV_ID_IXHP15KV35,0x00}, //#318
            {DEVID.DEV_ID_IXHP25KV35,0x00}, //#319

            {DEVID.DEV_ID_IXP4,0x00}, //#320
            {DEVID.DEV_ID_IXP8,0x00}, //#321
            {DEVID.DEV_ID_IXP16,0x00}, //#322
            {DEVID.DEV_ID_IXP16D,0x00}, //#323
            {DEVID.DEV_ID_IXP24,0x00}, //#324
            {DEVID.DEV_ID_IXP10K,0x00}, //#325

            {DEVID.DEV_ID_IXP5K7_PTYPE,0x00}, //#326
            {DEVID.DEV_ID_IXP5K7_NTYPE,0x00}, //#327

            {DEVID.DEV_ID_IXP5KV6,0x00}, //#328
            {DEVID.DEV_ID_IXP5KV6_NTYPE,0x00}, //#329

            {DEVID.DEV_ID_IXP10KV6,0x00}, //#330
            {DEVID.DEV_ID_IXP60K,0x00}, //#331
            {DEVID.DEV_ID_IXP75K,0x00}, //#332
            {DEVID.DEV_ID_IXP90K,0x00}, //#333
            {DEVID.DEV_ID_IXP12K,0x00}, //#334

            {DEVID.DEV_ID_IXP5K5_7,0x00}, //#335

            {DEVID.DEV_ID_IXP20K,0x00}, //#336
            {DEVID.DEV_ID_IXP30K,0x00}, //#337
            {DEVID.DEV_ID_IXP40K,0x00}, //#338
            {DEVID.DEV_ID_IMON,0x00}, //#339

            {DEVID.DEV_ID_IXV5K,0x00}, //#340
            {DEVID.DEV_ID_IXV30K,0x00}, //#341

            {DEVID.DEV_ID_IX15KP15,0x00}, //#342
            {DEVID.DEV_ID_IX15KP26,0x00}, //#343
            {DEVID.DEV_ID_IX9KP26,0x00}, //#344

            {DEVID.DEV_ID_IFB,0x00}, //#345
            {DEVID.DEV_ID_IFB15,0x00}, //#346
            {DEVID.DEV_ID_SMAR,0x00}, //#347

            {DEVID.DEV_ID_IXP633,0x00}, //#348
            {DEVID.DEV_ID_IXP5K5,0x00}, //#349
            {DEVID.DEV_ID_IXP15K,0x00}, //#350
            {DEVID.DEV_ID_IXP20KV633,0x00}, //#351
            {DEVID.DEV_ID_IXP25K35,0x00}, //#352
            {DEVID.DEV_ID_IXP25K,0x00}, //#353
            {DEVID.DEV_ID_IXP31K,0x00}, //#354
            {DEVID.DEV_ID_IXP30K100,0x00}, //#355
            {DEVID.DEV_ID_IXP40K100,0x00}, //#356
            {DEVID.DEV_ID_IXP60K100,0x00}, //#357

            {DEVID.DEV_ID_IXP5KV15,0x00}, //#358
            {DEVID.DEV_ID_IXP7KV15,0x00}, //#359
            {DEVID.DEV_ID_IXP15KV15,0x00}, //#360
            {DEVID.DEV_ID_IXP20KV15,0x00}, //#361
            {DEVID.DEV_ID_IXP30KV15,0x00}, //#362
            {DEVID.DEV_ID_IXP40KV15,0x00}, //#363
            {DEVID.DEV_ID_IXP60KV15,0x00}, //#364
            {DEVID.DEV_ID_IXP100KV15,0x00}, //#365

            {DEVID.DEV_ID_IXP140KV5,0x00}, //#366
            {DEVID.DEV_ID_IXP120KV5,0x00}, //#367

            {DEVID.DEV_ID_ANALOG_10,0x00},      //#368
            {DEVID.DEV_ID_ANALOG_11,0x00},      //#369
            {DEVID.DEV_ID_ANALOG_28,0x00},      //#370
            {DEVID.DEV_ID_ANALOG_29,0x00},      //#371
            {DEVID.DEV_ID_ANALOG_30,0x00},      //#372
            {DEVID.DEV_ID_ANALOG_31,0x00},      //#373
            {DEVID.DEV_ID_ANALOG_60,0x00},      //#374
            {DEVID.DEV_ID_ANALOG_61,0x00},      //#375
            {DEVID.DEV_ID_ANALOG_83,0x00},      //#376
            {DEVID.DEV_ID_ANALOG_85,0x00},      //#377
            {DEVID.DEV_ID_ANALOG_86,0x00},      //#378
            {DEVID.DEV_ID_ANALOG_87,0x00},      //#379
            {DEVID.DEV_ID_ANALOG_88,0x00},      //#380
            {DEVID.DEV_ID_ANALOG_105,0x00},     //#381
            {DEVID.DEV_ID_ANALOG_106,0x00},     //#382
            {DEVID.DEV_ID_ANALOG_109,0x00},     //#383
            {DEVID.DEV_ID_ANALOG_110,0x00},     //#384
            {DEVID.DEV_ID_ANALOG_111,0x00},     //#385
            {DEVID.DEV_ID_ANALOG_112,0x00},     //#386
            {DEVID.DEV_ID_ANALOG_113,0x00},     //#387
            {DEVID.DEV_ID_ANALOG_114,0x00},     //#388
            {DEVID.DEV_ID_ANALOG_115,0x00},     //#389
            {DEVID.DEV_ID_ANALOG_116,0x00},     //#390
            {DEVID.DEV_ID_ANALOG_117,0x00},     //#391
            {DEVID.DEV_ID_ANALOG_118,0x00},     //#392
            {DEVID.DEV_ID_ANALOG_119,0x00},     //#393
            {DEVID.DEV_ID_ANALOG_120,0x00},     //#394
            {DEVID.DEV_ID_ANALOG_121,0x00},     //#395
            {DEVID.DEV_ID_ANALOG_122,0x00},     //#396
            {DEVID.DEV_ID_ANALOG_123,0x00},     //#397
            {DEVID.DEV_ID_ANALOG_124,0x00},     //#398
            {DEVID.DEV_ID_ANALOG_125,0x00},     //#399
            {DEVID.DEV_ID_ANALOG_126,0x00},     //#400
            {DEVID.DEV_ID_ANALOG_127,0x00},     //#401
            {DEVID.DEV_ID_ANALOG_128,0x00},     //#402
            {DEVID.DEV_ID_ANALOG_129,0x00},     //#403
            {DEVID.DEV_ID_ANALOG_130,0x00},     //#404
            {DEVID.DEV_ID_ANALOG_131,0x00},     //#405
            {DEVID.DEV_ID_ANALOG_132,0x00},     //#406
            {DEVID.DEV_ID_ANALOG_133,0x00},     //#407
            {DEVID.DEV_ID_ANALOG_134,0x00},     //#408
            {DEVID.DEV_ID_ANALOG_135,0x00},     //#409
            {DEVID.DEV_ID_ANALOG_136,0x00},     //#410
            {DEVID.DEV_ID_ANALOG_137,0x00},     //#411
            {DEVID.DEV_ID_ANALOG_138,0x00},     //#412
            {DEVID.DEV_ID_ANALOG_139,0x00},     //#413
            {DEVID.DEV_ID_ANALOG_140,0x00},     //#414
            {DEVID.DEV_ID_ANALOG_141,0x00},     //#415
            {DEVID.DEV_ID_ANALOG_142,0x00},     //#416
            {DEVID.DEV_ID_ANALOG_143,0x00},     //#417
            {DEVID.DEV_ID_ANALOG_144,0x00},     //#418
            {DEVID.DEV_ID_ANALOG_145,0x00},     //#419
            {DEVID.DEV_ID_ANALOG_146,0x00},     //#420
            {DEVID.DEV_ID_ANALOG_147,0x00},     //#421
            {DEVID.DEV_ID_ANALOG_148,0x00},     //#422
            {DEVID.DEV_ID_ANALOG_149,0x00},     //#423
            {DEVID.DEV_ID_ANALOG_150,0x00},     //#424
            {DEVID.DEV_ID_ANALOG_151,0x00},     //#425
            {DEVID.DEV_ID_ANALOG_154,0x00},     //#426
            {DEVID.DEV_ID_ANALOG_156,0x00},     //#427
            {DEVID.DEV_ID_ANALOG_157,0x00},     //#428
            {DEVID.DEV_ID_ANALOG_164,0x00},     //#429
            {DEVID.DEV_ID_ANALOG_165,0x00},     //#430
            {DEVID.DEV_ID_ANALOG_166,0x00},     //#431
            {DEVID.DEV_ID_ANALOG_167,0x00},     //#432
            {DEVID.DEV_ID_ANALOG_168,0x00},     //#433
            {DEVID.DEV_ID_ANALOG_169,0x00},     //#434
            {DEVID.DEV_ID_ANALOG_170,0x00},     //#435
            {DEVID.DEV_ID_ANALOG_171,0x00},     //#436
            {DEVID.DEV_ID_ANALOG_172,0x00},     //#437
            {DEVID.DEV_ID_ANALOG_173,0x00},     //#438
            {DEVID.DEV_ID_ANALOG_174,0x00},     //#439
            {DEVID.DEV_ID_ANALOG_177,0x00},     //#440

        };

        #endregion member variables
    }
}
