/*
 * Maps model image names to Android drawable resource ids through one static dictionary. FindImage
 * resolves a name to its id, or to -1 when the name is null, empty or not a key. The dictionary is
 * filled by its initializer before the class is first used, and FindImage only reads it.
 */
using System.Collections.Generic;

namespace AirWare.UI.Util
{
    /// <summary>
    /// Static class with no instances, so every caller shares the single ResourceLookup table.
    /// </summary>
    public static class ModelImageResourceNames
    {
            /// <summary>
            /// Returns the id stored for an exact key. For example, "Radian" gives
            /// Resource.Drawable.sail_Radian, while "Radian.png", "radian" and "" all give -1.
            /// Callers should treat -1 as a not-found marker rather than as a drawable id.
            /// </summary>
            public static int FindImage(string imageFileNameWithoutFormat)
            {

                // The null check has to come first. Dictionary.ContainsKey throws
                // ArgumentNullException for a null key, and || short-circuits, so ContainsKey is
                // never reached with null. No key in the table is empty, so an empty name would
                // fail either way. Keys use the default ordinal, case-sensitive comparer, so
                // "BLade_Trio_360" matches but "Blade_Trio_360" does not.
                if (string.IsNullOrEmpty(imageFileNameWithoutFormat) || ! ResourceLookup.ContainsKey(imageFileNameWithoutFormat))
                {
                    // Null, empty and unknown names all return this one value, so a caller cannot
                    // tell which case occurred.
                    return -1;
                }

                // The key was just confirmed present, so this indexer does not throw
                // KeyNotFoundException as long as the table is not changed between the ContainsKey
                // call and this read.
                return ResourceLookup[imageFileNameWithoutFormat];
            }

            /// <summary>
            /// The readonly modifier only stops the field from being reassigned. The Dictionary
            /// itself stays mutable, so any code can add or remove entries and change what
            /// FindImage returns for every caller. The collection initializer calls Add for each
            /// pair, so a repeated key would throw ArgumentException during type initialization,
            /// and every later use of the class would then fail with TypeInitializationException.
            /// Keys need not match drawable names: "model_heli" maps to heli, "Switch" to
            /// acro_Switch_hover, and "CZ_Cessna_150T" to acro_cessna_150T.
            /// </summary>
            public static readonly Dictionary<string , int> ResourceLookup =
                new Dictionary<string , int>
                {
                    {"model_1" , Resource.Drawable.model_1},
                    {"model_heli" , Resource.Drawable.heli},
                    {"model_sail" , Resource.Drawable.sailplane_0},
                    {"model_multi" , Resource.Drawable.Multirotor},
                    {"A10" , Resource.Drawable.acro_A10},
                    {"Aero_Commander" , Resource.Drawable.acro_Aero_Commander},
                    {"AT6" , Resource.Drawable.acro_AT6},
                    {"Beast" , Resource.Drawable.acro_Beast},
                    {"Carbon_Cub" , Resource.Drawable.acro_Carbon_Cub},
                    {"Carbon_Cub_Safe" , Resource.Drawable.acro_Carbon_Cub_Safe},
                    {"Cirrus_SR22T" , Resource.Drawable.acro_Cirrus_SR22T},
                    {"Commander_mPd" , Resource.Drawable.acro_Commander_mPd},
                    {"Convergence" , Resource.Drawable.acro_Convergence},
                    {"Corsair" , Resource.Drawable.acro_Corsair},
                    {"CZ_Carbon_Cub" , Resource.Drawable.acro_CZ_Carbon_Cub},
                    {"CZ_Cessna" , Resource.Drawable.acro_CZ_Cessna},
                    {"Indoor_3D" , Resource.Drawable.acro_Indoor_3D},
                    {"J3_Cub" , Resource.Drawable.acro_J3_Cub},
                    {"Mustang" , Resource.Drawable.acro_Mustang},
                    {"Opterra" , Resource.Drawable.acro_Opterra},
                    {"P3" , Resource.Drawable.acro_P3},
                    {"Scorpion" , Resource.Drawable.acro_Scorpion},
                    {"Slick" , Resource.Drawable.acro_Slick},
                    {"Spitfire" , Resource.Drawable.acro_Spitfire},
                    {"Sukhoi" , Resource.Drawable.acro_Sukhoi},
                    {"T_28" , Resource.Drawable.acro_T_28},
                    {"T_28_Safe" , Resource.Drawable.acro_T_28_Safe},
                    {"Timber" , Resource.Drawable.acro_Timber},
                    {"UM_P47" , Resource.Drawable.acro_UM_P47},
                    {"UMX_27" , Resource.Drawable.acro_UMX_27},
                    {"Valiant" , Resource.Drawable.acro_Valiant},
                    {"Vapor" , Resource.Drawable.acro_Vapor},
                    {"Viking" , Resource.Drawable.acro_Viking},
                    {"Blade_180_Trio" , Resource.Drawable.heli_Blade_180_Trio},
                    {"Blade_330X" , Resource.Drawable.heli_Blade_330X},
                    {"BLade_Trio_360" , Resource.Drawable.heli_BLade_Trio_360},
                    {"Inductrix_Plus" , Resource.Drawable.multi_Inductrix_Plus},
                    {"Inductrix_Pro" , Resource.Drawable.multi_Inductrix_Pro},
                    {"Theory_XL" , Resource.Drawable.multi_Theory_XL},
                    {"Torrent" , Resource.Drawable.multi_Torrent},
                    {"Vortex_150" , Resource.Drawable.multi_Vortex_150},
                    {"Vortex_230" , Resource.Drawable.multi_Vortex_230},
                    {"Mystique" , Resource.Drawable.sail_Mystique},
                    {"Radian" , Resource.Drawable.sail_Radian},
                    {"V_Tail_Glider" , Resource.Drawable.sail_V_Tail_Glider},
                    {"Clipped_Cub" , Resource.Drawable.acro_Clipped_Cub},
                    {"F27" , Resource.Drawable.acro_F27},
                    {"Maule" , Resource.Drawable.acro_Maule},
                    {"PT_17" , Resource.Drawable.acro_PT_17},
                    {"Valiant2" , Resource.Drawable.acro_Valiant2},
                    {"Waco" , Resource.Drawable.acro_Waco},
                    {"Wildcat" , Resource.Drawable.acro_Wildcat},
                    {"XVert" , Resource.Drawable.acro_XVert},
                    {"Heli_120_S" , Resource.Drawable.Heli_120_S},
                    {"Heli_130_S" , Resource.Drawable.Heli_130_S},
                    {"Heli_200_S" , Resource.Drawable.Heli_200_S},
                    {"Heli_230S_Night" , Resource.Drawable.Heli_230S_Night},
                    {"Heli_360CFX" , Resource.Drawable.Heli_360CFX},
                    {"Fusion_270" , Resource.Drawable.heli_Fusion_270},
                    {"MCPS" , Resource.Drawable.heli_MCPS},
                    {"Nano_CPS" , Resource.Drawable.heli_Nano_CPS},
                    {"Multi_350QX" , Resource.Drawable.Multi_350QX},
                    {"Chroma" , Resource.Drawable.multi_Chroma},
                    {"Inductrix" , Resource.Drawable.multi_Inductrix},
                    {"Mach_25" , Resource.Drawable.multi_Mach_25},
                    {"Nano_QX_2" , Resource.Drawable.multi_Nano_QX_2},
                    {"Nano_QX_3D" , Resource.Drawable.multi_Nano_QX_3D},
                    {"Zeyrok" , Resource.Drawable.multi_Zeyrok},
                    {"Big_Fokker" , Resource.Drawable.acro_Big_Fokker},
                    {"Cessna" , Resource.Drawable.acro_Cessna},
                    {"Cherokee" , Resource.Drawable.acro_Cherokee},
                    {"Eluna" , Resource.Drawable.acro_Eluna},
                    {"Extra_300" , Resource.Drawable.acro_Extra_300},
                    {"F15" , Resource.Drawable.acro_F15},
                    {"F_16" , Resource.Drawable.acro_F_16},
                    {"Geebee" , Resource.Drawable.acro_Geebee},
                    {"Jug" , Resource.Drawable.acro_Jug},
                    {"Osprey" , Resource.Drawable.acro_Osprey},
                    {"Phantom_F4" , Resource.Drawable.acro_Phantom_F4},
                    {"Pitt_S1" , Resource.Drawable.acro_Pitt_S1},
                    {"Red_SR10" , Resource.Drawable.acro_Red_SR10},
                    {"Shoestring" , Resource.Drawable.acro_Shoestring},
                    {"Suhkoi_prop" , Resource.Drawable.acro_Suhkoi_prop},
                    {"Switch" , Resource.Drawable.acro_Switch_hover},
                    {"Switch_Air" , Resource.Drawable.acro_Switch_Air},
                    {"Timber_X" , Resource.Drawable.acro_Timber_X},
                    {"Turbo_Timber" , Resource.Drawable.acro_Turbo_Timber},
                    {"Fusion_360" , Resource.Drawable.heli_Fusion_360},
                    {"Fusion_480" , Resource.Drawable.heli_Fusion_480},
                    {"Nano_s2" , Resource.Drawable.heli_Nano_s2},
                    {"IDX_BL" , Resource.Drawable.multi_IDX_BL},
                    {"LRX" , Resource.Drawable.multi_LRX},
                    {"Scimitar_110" , Resource.Drawable.multi_Scimitar_110},
                    {"Scimitar_170" , Resource.Drawable.multi_Scimitar_170},
                    {"Scimitar_215" , Resource.Drawable.multi_Scimitar_215},
                    {"AeroScout" , Resource.Drawable.acro_AeroScout},
                    {"Beaver" , Resource.Drawable.acro_Beaver},
                    {"Christen_Eagle" , Resource.Drawable.acro_Christen_Eagle},
                    {"CZ_Cub" , Resource.Drawable.acro_CZ_Cub},
                    {"Delta_Ray_One" , Resource.Drawable.acro_Delta_Ray_One},
                    {"EC1500" , Resource.Drawable.acro_EC1500},
                    {"EFL_Valiant" , Resource.Drawable.acro_EFL_Valiant},
                    {"EFL_Viper" , Resource.Drawable.acro_EFL_Viper},
                    {"F_18" , Resource.Drawable.acro_F_18},
                    {"F_4_Phantom" , Resource.Drawable.acro_F_4_Phantom},
                    {"F6F" , Resource.Drawable.acro_F6F},
                    {"Havoc" , Resource.Drawable.acro_Havoc},
                    {"Oscar" , Resource.Drawable.acro_Oscar},
                    {"RV4" , Resource.Drawable.acro_RV4},
                    {"SU_30" , Resource.Drawable.acro_SU_30},
                    {"Tiger" , Resource.Drawable.acro_Tiger},
                    {"Twin_Otter" , Resource.Drawable.acro_Twin_Otter},
                    {"Ultra_Stick" , Resource.Drawable.acro_Ultra_Stick},
                    {"V900" , Resource.Drawable.acro_V900},
                    {"X_Cub" , Resource.Drawable.acro_X_Cub},
                    {"Zero" , Resource.Drawable.acro_Zero},
                    {"Fusion_330S" , Resource.Drawable.heli_Fusion_330S},
                    {"Fusion_180" , Resource.Drawable.heli_Fusion_180},
                    {"MCPX_BL2" , Resource.Drawable.heli_MCPX_BL2},
                    {"ASH" , Resource.Drawable.sail_ASH},
                    {"Conscendo" , Resource.Drawable.sail_Conscendo},
                    {"FMS_Fox" , Resource.Drawable.sail_FMS_Fox},
                    {"Night_Radian" , Resource.Drawable.sail_Night_Radian},
                    {"Whip_it" , Resource.Drawable.sail_Whip_it},
                    {"Air_Tractor" , Resource.Drawable.acro_Air_Tractor},
                    {"Citation" , Resource.Drawable.acro_Citation},
                    {"Conscendo_Evo" , Resource.Drawable.acro_Conscendo_Evo},
                    {"CubCrafters" , Resource.Drawable.acro_CubCrafters},
                    {"DRACO" , Resource.Drawable.acro_DRACO},
                    {"F_16_Blue_Angels" , Resource.Drawable.acro_F_16_Blue_Angels},
                    {"FW109" , Resource.Drawable.acro_FW109},
                    {"Habu_STS" , Resource.Drawable.acro_Habu_STS},
                    {"HAN_Pitts" , Resource.Drawable.acro_HAN_Pitts},
                    {"New_Vapor" , Resource.Drawable.acro_New_Vapor},
                    {"OV_10_Bronco" , Resource.Drawable.acro_OV_10_Bronco},
                    {"P_39" , Resource.Drawable.acro_P_39},
                    {"T_28_yellow" , Resource.Drawable.acro_T_28_yellow},
                    {"Ultimate_3D" , Resource.Drawable.acro_Ultimate_3D},
                    {"UMX_A_10_Desert" , Resource.Drawable.acro_UMX_A_10_Desert},
                    {"UMX_Ultrix" , Resource.Drawable.acro_UMX_Ultrix},
                    {"V1200" , Resource.Drawable.acro_V1200},
                    {"Viper" , Resource.Drawable.acro_Viper},
                    {"CZ_Cessna_150T" , Resource.Drawable.acro_cessna_150T},
                    {"F16_80mm" , Resource.Drawable.acro_F16_80mm},
                    {"Fun_P47" , Resource.Drawable.acro_Fun_P47},
                    {"RV7" , Resource.Drawable.acro_RV7},
                    {"TimberEvo" , Resource.Drawable.acro_TimberEvo},
                    {"UltraStickPNP" , Resource.Drawable.acro_UltraStickPNP},
                    {"Ultrix600mm" , Resource.Drawable.acro_Ultrix600mm},
                    {"viper90mm" , Resource.Drawable.acro_viper90mm},
                };
    }
}
