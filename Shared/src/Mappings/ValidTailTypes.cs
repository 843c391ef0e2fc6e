/*
 * Builds the table of tail types allowed for each wing type, keyed by WingType with an array of
 * TailType values. Nine wing types share the same ten-entry list. Elevon and ElevonB get a short
 * list whose content depends on the canardSupported flag. Callers get a new dictionary on each
 * call and read it by wing type. A wing type that was not added has no entry at all.
 */
using System.Collections.Generic;

namespace Shared.Mappings
{

    /// <summary>
    /// Holds no state; every result is built from scratch by GetValidTailTypes.
    /// </summary>
    public static class ValidTailTypes
    {
        /// <summary>
        /// canardSupported changes only the Elevon and ElevonB entries, and every other entry is
        /// the same for both values. Example: GetValidTailTypes(true)[WingType.Elevon] has four
        /// entries, while GetValidTailTypes(false)[WingType.Elevon] has two. The method takes no
        /// other input, so two calls with the same flag give equal contents in separate objects.
        /// </summary>
        public static Dictionary<WingType, TailType[]> GetValidTailTypes(bool canardSupported)
        {
            // A fresh dictionary and fresh arrays are created on every call, so a caller that
            // edits the result does not change what the next caller receives. Dictionary.Add
            // throws ArgumentException on a repeated key, so each wing type may be added only once
            // below. Adding a new wing type means one more Add call, or the lookup for it will
            // fail.
            Dictionary<WingType, TailType[]> GetTailTypes = new Dictionary<WingType, TailType[]>();
            // Conventional wing: all ten tail types, from Normal at index 0 to TaileronBTwoRud at
            // index 9. The same ten, in the same order, are repeated for every non-elevon wing
            // type below.
            GetTailTypes.Add(WingType.Normal, new TailType[] { TailType.Normal,
                                                               TailType.VTail,
                                                               TailType.VTailB,
                                                               TailType.DualEle,
                                                               TailType.DualRud,
                                                               TailType.DualRudEle,
                                                               TailType.Taileron,
                                                               TailType.TaileronB,
                                                               TailType.TaileronTwoRud,
                                                               TailType.TaileronBTwoRud
                                                                });
            // Same ten tail types as the Normal wing. Each wing type gets its own array, so
            // changing one entry's array leaves the others unchanged.
            GetTailTypes.Add(WingType.DualAil, new TailType[] { TailType.Normal,
                                                               TailType.VTail,
                                                               TailType.VTailB,
                                                               TailType.DualEle,
                                                               TailType.DualRud,
                                                               TailType.DualRudEle,
                                                               TailType.Taileron,
                                                               TailType.TaileronB,
                                                               TailType.TaileronTwoRud,
                                                               TailType.TaileronBTwoRud
                                                                });
            // Flaperon wing: same full ten-entry list, including the taileron types.
            GetTailTypes.Add(WingType.Flaperon, new TailType[] { TailType.Normal,
                                                               TailType.VTail,
                                                               TailType.VTailB,
                                                               TailType.DualEle,
                                                               TailType.DualRud,
                                                               TailType.DualRudEle,
                                                               TailType.Taileron,
                                                               TailType.TaileronB,
                                                               TailType.TaileronTwoRud,
                                                               TailType.TaileronBTwoRud
                                                                });
            // One aileron with one flap: same full ten-entry list.
            GetTailTypes.Add(WingType.OneAilOneFlap, new TailType[] { TailType.Normal,
                                                               TailType.VTail,
                                                               TailType.VTailB,
                                                               TailType.DualEle,
                                                               TailType.DualRud,
                                                               TailType.DualRudEle,
                                                               TailType.Taileron,
                                                               TailType.TaileronB,
                                                               TailType.TaileronTwoRud,
                                                               TailType.TaileronBTwoRud
                                                                });
            // One aileron with two flaps: same full ten-entry list.
            GetTailTypes.Add(WingType.OneAilTwoFlap, new TailType[] { TailType.Normal,
                                                               TailType.VTail,
                                                               TailType.VTailB,
                                                               TailType.DualEle,
                                                               TailType.DualRud,
                                                               TailType.DualRudEle,
                                                               TailType.Taileron,
                                                               TailType.TaileronB,
                                                               TailType.TaileronTwoRud,
                                                               TailType.TaileronBTwoRud
                                                                });
            // Two ailerons with one flap: same full ten-entry list.
            GetTailTypes.Add(WingType.TwoAilOneFlap, new TailType[] { TailType.Normal,
                                                               TailType.VTail,
                                                               TailType.VTailB,
                                                               TailType.DualEle,
                                                               TailType.DualRud,
                                                               TailType.DualRudEle,
                                                               TailType.Taileron,
                                                               TailType.TaileronB,
                                                               TailType.TaileronTwoRud,
                                                               TailType.TaileronBTwoRud
                                                                });
            // Two ailerons with two flaps: same full ten-entry list.
            GetTailTypes.Add(WingType.TwoAilTwoFlap, new TailType[] { TailType.Normal,
                                                               TailType.VTail,
                                                               TailType.VTailB,
                                                               TailType.DualEle,
                                                               TailType.DualRud,
                                                               TailType.DualRudEle,
                                                               TailType.Taileron,
                                                               TailType.TaileronB,
                                                               TailType.TaileronTwoRud,
                                                               TailType.TaileronBTwoRud
                                                                });
            // Elevon wings get a reduced list. It always holds Normal and DualRud, and adds the
            // two canard types only when canardSupported is true. VTail, VTailB, DualEle,
            // DualRudEle and the four taileron types are never offered for them, whichever branch
            // runs.
            if (canardSupported)
            {
                // The canard types EleCanard1R and EleCanard2R come after the two base types.
                // Indexes 0 and 1 therefore hold Normal and DualRud, the same values as in the
                // else branch.
                GetTailTypes.Add(WingType.Elevon,             new TailType[] { TailType.Normal,
                                                                               TailType.DualRud,
                                                                               TailType.EleCanard1R,
                                                                               TailType.EleCanard2R
                                                               });
                // ElevonB gets exactly the same four tail types as Elevon, in a separate array.
                GetTailTypes.Add(WingType.ElevonB,            new TailType[] { TailType.Normal,
                                                                               TailType.DualRud,
                                                                               TailType.EleCanard1R,
                                                                               TailType.EleCanard2R
                                                               });
            }
            else
            {
                // Without canard support, only the two base types remain: Normal at index 0 and
                // DualRud at index 1.
                GetTailTypes.Add(WingType.Elevon, new TailType[] { TailType.Normal,
                                                                TailType.DualRud
                                                });
                // ElevonB again mirrors Elevon, with its own two-entry array.
                GetTailTypes.Add(WingType.ElevonB, new TailType[] { TailType.Normal,
                                                               TailType.DualRud
                                                });
            }
            // Four-aileron wing: back to the full ten-entry list, because the elevon restriction
            // applies only to the two elevon wing types.
            GetTailTypes.Add(WingType.FourAil, new TailType[] { TailType.Normal,
                                                               TailType.VTail,
                                                               TailType.VTailB,
                                                               TailType.DualEle,
                                                               TailType.DualRud,
                                                               TailType.DualRudEle,
                                                               TailType.Taileron,
                                                               TailType.TaileronB,
                                                               TailType.TaileronTwoRud,
                                                               TailType.TaileronBTwoRud
                                                                });
            // Last entry added. The dictionary ends up with eleven keys whichever canard branch
            // ran.
            GetTailTypes.Add(WingType.SixAil, new TailType[] { TailType.Normal,
                                                               TailType.VTail,
                                                               TailType.VTailB,
                                                               TailType.DualEle,
                                                               TailType.DualRud,
                                                               TailType.DualRudEle,
                                                               TailType.Taileron,
                                                               TailType.TaileronB,
                                                               TailType.TaileronTwoRud,
                                                               TailType.TaileronBTwoRud
                                                                });
            // Looking up a wing type outside these eleven keys with the indexer throws
            // KeyNotFoundException. TryGetValue or ContainsKey avoid that.
            return GetTailTypes;
        }
    }
}
