/*
 * Translates between VSourceId values and their numeric ids in both directions using one static
 * table. The table pairs DevId0 through DevId205 with the numbers 0x00 through 0xcd, so each
 * DevIdN maps to N. VtoI looks up by key and ItoV searches by value; both fall back to the last
 * entry (0xcd and DevId205) when no match is found, so the two directions agree even for unknown
 * input. The table is private and only read, so every caller shares the same mapping.
 */
using IXInterface.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IX20Implementation
{
    /// <summary>
    /// Holds no instance state; both conversions are static and can be called without creating a
    /// VSourceMap.
    /// </summary>
    public class VSourceMap
    {
        /// <summary>
        /// 206 entries, one per DevId from 0 to 205, each value equal to the number in its name
        /// (DevId16 maps to 0x10, which is 16). Values are unique, which is what lets ItoV recover
        /// a single key from a value; an added entry reusing a value would make ItoV return
        /// whichever matching pair First meets during enumeration.
        /// </summary>
        private static Dictionary<VSourceId, uint> _map = new Dictionary<VSourceId, uint>()
        {
            { VSourceId.DevId0, 0x00 },
            { VSourceId.DevId1, 0x01 },
            { VSourceId.DevId2, 0x02 },
            { VSourceId.DevId3, 0x03 },
            { VSourceId.DevId4, 0x04 },
            { VSourceId.DevId5, 0x05 },
            { VSourceId.DevId6, 0x06 },
            { VSourceId.DevId7, 0x07 },
            { VSourceId.DevId8, 0x08 },
            { VSourceId.DevId9, 0x09 },
            { VSourceId.DevId10, 0x0a },
            { VSourceId.DevId11, 0x0b },
            { VSourceId.DevId12, 0x0c },
            { VSourceId.DevId13, 0x0d },
            { VSourceId.DevId14, 0x0e },
            { VSourceId.DevId15, 0x0f },
            { VSourceId.DevId16, 0x10 },
            { VSourceId.DevId17, 0x11 },
            { VSourceId.DevId18, 0x12 },
            { VSourceId.DevId19, 0x13 },
            { VSourceId.DevId20, 0x14 },
            { VSourceId.DevId21, 0x15 },
            { VSourceId.DevId22, 0x16 },
            { VSourceId.DevId23, 0x17 },
            { VSourceId.DevId24, 0x18 },
            { VSourceId.DevId25, 0x19 },
            { VSourceId.DevId26, 0x1a },
            { VSourceId.DevId27, 0x1b },
            { VSourceId.DevId28, 0x1c },
            { VSourceId.DevId29, 0x1d },
            { VSourceId.DevId30, 0x1e },
            { VSourceId.DevId31, 0x1f },
            { VSourceId.DevId32, 0x20 },
            { VSourceId.DevId33, 0x21 },
            { VSourceId.DevId34, 0x22 },
            { VSourceId.DevId35, 0x23 },
            { VSourceId.DevId36, 0x24 },
            { VSourceId.DevId37, 0x25 },
            { VSourceId.DevId38, 0x26 },
            { VSourceId.DevId39, 0x27 },
            { VSourceId.DevId40, 0x28 },
            { VSourceId.DevId41, 0x29 },
            { VSourceId.DevId42, 0x2a },
            { VSourceId.DevId43, 0x2b },
            { VSourceId.DevId44, 0x2c },
            { VSourceId.DevId45, 0x2d },
            { VSourceId.DevId46, 0x2e },
            { VSourceId.DevId47, 0x2f },
            { VSourceId.DevId48, 0x30 },
            { VSourceId.DevId49, 0x31 },
            { VSourceId.DevId50, 0x32 },
            { VSourceId.DevId51, 0x33 },
            { VSourceId.DevId52, 0x34 },
            { VSourceId.DevId53, 0x35 },
            { VSourceId.DevId54, 0x36 },
            { VSourceId.DevId55, 0x37 },
            { VSourceId.DevId56, 0x38 },
            { VSourceId.DevId57, 0x39 },
            { VSourceId.DevId58, 0x3a },
            { VSourceId.DevId59, 0x3b },
            { VSourceId.DevId60, 0x3c },
            { VSourceId.DevId61, 0x3d },
            { VSourceId.DevId62, 0x3e },
            { VSourceId.DevId63, 0x3f },
            { VSourceId.DevId64, 0x40 },
            { VSourceId.DevId65, 0x41 },
            { VSourceId.DevId66, 0x42 },
            { VSourceId.DevId67, 0x43 },
            { VSourceId.DevId68, 0x44 },
            { VSourceId.DevId69, 0x45 },
            { VSourceId.DevId70, 0x46 },
            { VSourceId.DevId71, 0x47 },
            { VSourceId.DevId72, 0x48 },
            { VSourceId.DevId73, 0x49 },
            { VSourceId.DevId74, 0x4a },
            { VSourceId.DevId75, 0x4b },
            { VSourceId.DevId76, 0x4c },
            { VSourceId.DevId77, 0x4d },
            { VSourceId.DevId78, 0x4e },
            { VSourceId.DevId79, 0x4f },
            { VSourceId.DevId80, 0x50 },
            { VSourceId.DevId81, 0x51 },
            { VSourceId.DevId82, 0x52 },
            { VSourceId.DevId83, 0x53 },
            { VSourceId.DevId84, 0x54 },
            { VSourceId.DevId85, 0x55 },
            { VSourceId.DevId86, 0x56 },
            { VSourceId.DevId87, 0x57 },
            { VSourceId.DevId88, 0x58 },
            { VSourceId.DevId89, 0x59 },
            { VSourceId.DevId90, 0x5a },
            { VSourceId.DevId91, 0x5b },
            { VSourceId.DevId92, 0x5c },
            { VSourceId.DevId93, 0x5d },
            { VSourceId.DevId94, 0x5e },
            { VSourceId.DevId95, 0x5f },
            { VSourceId.DevId96, 0x60 },
            { VSourceId.DevId97, 0x61 },
            { VSourceId.DevId98, 0x62 },
            { VSourceId.DevId99, 0x63 },
            { VSourceId.DevId100, 0x64 },
            { VSourceId.DevId101, 0x65 },
            { VSourceId.DevId102, 0x66 },
            { VSourceId.DevId103, 0x67 },
            { VSourceId.DevId104, 0x68 },
            { VSourceId.DevId105, 0x69 },
            { VSourceId.DevId106, 0x6a },
            { VSourceId.DevId107, 0x6b },
            { VSourceId.DevId108, 0x6c },
            { VSourceId.DevId109, 0x6d },
            { VSourceId.DevId110, 0x6e },
            { VSourceId.DevId111, 0x6f },
            { VSourceId.DevId112, 0x70 },
            { VSourceId.DevId113, 0x71 },
            { VSourceId.DevId114, 0x72 },
            { VSourceId.DevId115, 0x73 },
            { VSourceId.DevId116, 0x74 },
            { VSourceId.DevId117, 0x75 },
            { VSourceId.DevId118, 0x76 },
            { VSourceId.DevId119, 0x77 },
            { VSourceId.DevId120, 0x78 },
            { VSourceId.DevId121, 0x79 },
            { VSourceId.DevId122, 0x7a },
            { VSourceId.DevId123, 0x7b },
            { VSourceId.DevId124, 0x7c },
            { VSourceId.DevId125, 0x7d },
            { VSourceId.DevId126, 0x7e },
            { VSourceId.DevId127, 0x7f },
            { VSourceId.DevId128, 0x80 },
            { VSourceId.DevId129, 0x81 },
            { VSourceId.DevId130, 0x82 },
            { VSourceId.DevId131, 0x83 },
            { VSourceId.DevId132, 0x84 },
            { VSourceId.DevId133, 0x85 },
            { VSourceId.DevId134, 0x86 },
            { VSourceId.DevId135, 0x87 },
            { VSourceId.DevId136, 0x88 },
            { VSourceId.DevId137, 0x89 },
            { VSourceId.DevId138, 0x8a },
            { VSourceId.DevId139, 0x8b },
            { VSourceId.DevId140, 0x8c },
            { VSourceId.DevId141, 0x8d },
            { VSourceId.DevId142, 0x8e },
            { VSourceId.DevId143, 0x8f },
            { VSourceId.DevId144, 0x90 },
            { VSourceId.DevId145, 0x91 },
            { VSourceId.DevId146, 0x92 },
            { VSourceId.DevId147, 0x93 },
            { VSourceId.DevId148, 0x94 },
            { VSourceId.DevId149, 0x95 },
            { VSourceId.DevId150, 0x96 },
            { VSourceId.DevId151, 0x97 },
            { VSourceId.DevId152, 0x98 },
            { VSourceId.DevId153, 0x99 },
            { VSourceId.DevId154, 0x9a },
            { VSourceId.DevId155, 0x9b },
            { VSourceId.DevId156, 0x9c },
            { VSourceId.DevId157, 0x9d },
            { VSourceId.DevId158, 0x9e },
            { VSourceId.DevId159, 0x9f },
            { VSourceId.DevId160, 0xa0 },
            { VSourceId.DevId161, 0xa1 },
            { VSourceId.DevId162, 0xa2 },
            { VSourceId.DevId163, 0xa3 },
            { VSourceId.DevId164, 0xa4 },
            { VSourceId.DevId165, 0xa5 },
            { VSourceId.DevId166, 0xa6 },
            { VSourceId.DevId167, 0xa7 },
            { VSourceId.DevId168, 0xa8 },
            { VSourceId.DevId169, 0xa9 },
            { VSourceId.DevId170, 0xaa },
            { VSourceId.DevId171, 0xab },
            { VSourceId.DevId172, 0xac },
            { VSourceId.DevId173, 0xad },
            { VSourceId.DevId174, 0xae },
            { VSourceId.DevId175, 0xaf },
            { VSourceId.DevId176, 0xb0 },
            { VSourceId.DevId177, 0xb1 },
            { VSourceId.DevId178, 0xb2 },
            { VSourceId.DevId179, 0xb3 },
            { VSourceId.DevId180, 0xb4 },
            { VSourceId.DevId181, 0xb5 },
            { VSourceId.DevId182, 0xb6 },
            { VSourceId.DevId183, 0xb7 },
            { VSourceId.DevId184, 0xb8 },
            { VSourceId.DevId185, 0xb9 },
            { VSourceId.DevId186, 0xba },
            { VSourceId.DevId187, 0xbb },
            { VSourceId.DevId188, 0xbc },
            { VSourceId.DevId189, 0xbd },
            { VSourceId.DevId190, 0xbe },
            { VSourceId.DevId191, 0xbf },
            { VSourceId.DevId192, 0xc0 },
            { VSourceId.DevId193, 0xc1 },
            { VSourceId.DevId194, 0xc2 },
            { VSourceId.DevId195, 0xc3 },
            { VSourceId.DevId196, 0xc4 },
            { VSourceId.DevId197, 0xc5 },
            { VSourceId.DevId198, 0xc6 },
            { VSourceId.DevId199, 0xc7 },
            { VSourceId.DevId200, 0xc8 },
            { VSourceId.DevId201, 0xc9 },
            { VSourceId.DevId202, 0xca },
            { VSourceId.DevId203, 0xcb },
            { VSourceId.DevId204, 0xcc },
            { VSourceId.DevId205, 0xcd }
        };
        /// <summary>
        /// Maps a VSourceId to its number by direct key lookup; DevId10 gives 0x0a, which is 10.
        /// </summary>
        public static uint VtoI(VSourceId devid)
        {
            // Fallback for keys not in the table; it equals the number of DevId205, so an unknown
            // source read back through ItoV becomes DevId205.
            uint ID = 0xcd;

            // Any exception from the lookup is swallowed and the fallback 0xcd is returned, so no
            // exception leaves this method.
            try
            {
                // ContainsKey guards the indexer, which would otherwise throw KeyNotFoundException
                // for a missing key; the check plus the indexer make two hash lookups.
                if (_map.ContainsKey(devid))
                {
                    ID = _map[devid];
                }
            }
            catch (Exception)
            {

            }
            return ID;
        }
        /// <summary>
        /// Reverse lookup by number; unlike VtoI it scans the table, since the dictionary is keyed
        /// by VSourceId. For example 0x20 returns DevId32, while 206 or any larger number returns
        /// DevId205.
        /// </summary>
        public static VSourceId ItoV(uint id)
        {
            // Default result for numbers outside 0x00 to 0xcd; it matches VtoI's fallback, so
            // ItoV(VtoI(x)) gives DevId205 for any x missing from the table.
            VSourceId devId = VSourceId.DevId205;
            try
            {
                // ContainsValue walks the pairs to confirm a match exists, so the First call below
                // always finds one instead of throwing InvalidOperationException for no match.
                if (_map.ContainsValue(id))
                {
                    // A second linear pass returns the key of the matching pair; with unique
                    // values there is exactly one such pair.
                    devId = _map.First(pair => pair.Value == id).Key;
                }
            }
            catch (Exception)
            {

            }
            // Exceptions inside the try are swallowed, so the result is either the matched key or
            // DevId205.
            return devId;
        }
    }
}
