/*
 * Integer constants with no behaviour that give the target's fixed counts for inputs, mixers,
 * switches, sequencers and RF channels. Several of them equal the literal array lengths hard-coded
 * in IX12_CHANPROC: 12 analog inputs, 3 DrExpo, 24 PMix, 4 Tweak, 5 Sequencer, 13 CenterReport, 4
 * logical, 2 combo and 4 virtual switches.
 */
using IXInterface;
using IXInterface.CPComms;

namespace IX12Implementation.CpStructs
{
    public class IX12Target
    {
        /// <summary>
        /// IX12_CHANPROC sizes its arrays and serialization loops with literals, not with these
        /// constants, so changing a value here leaves the byte layout there unchanged.
        /// </summary>
        public const int SOLLAZA_TARGET_HW_INPUT_ANALOG_CHANNELS = 12;

        public const int SOLLAZA_TARGET_MIX_NAME_INDEX = 16;

        public const int SOLLAZA_TARGET_MIXER_DREXPO_INDEX = 3;

        public const int SOLLAZA_TARGET_FMODES_MULTI_MAX = 5;

        public const int SOLLAZA_TARGET_CENTER_REPORT_COUNT = 13;

        public const int SOLLAZA_TARGET_MULTI_THROTTLES = 4;

        public const int SOLLAZA_TARGET_ENGINE_NAME_INDEX = 16;

        public const int SOLLAZA_TARGET_TWEAKERS = 4;

        public const int SOLLAZA_TARGET_RF_OUTPUT_CHANNELS = 12;

        public const int SOLLAZA_TARGET_RF_MAX_CHANNELS = 12;

        public const int SOLLAZA_TARGET_RF_MAX_XPLUS = 8;

        public const int SOLLAZA_TARGET_MIXER_PMIXES = 24;

        public const int SOLLAZA_TARGET_SEQUENCER_INDEX = 5;

        public const int SOLLAZA_TARGET_SEQUENCER_NAME_INDEX = 12;

        public const int SOLLAZA_TARGET_SEQUENCER_STEPS = 8;

        public const int SOLLAZA_TARGET_FMODES_SAIL = 10;

        public const int SOLLAZA_TARGET_LOG_SWITCHES = 4;

        public const int SOLLAZA_TARGET_COMBO_SWITCHES = 2;

        public const int SOLLAZA_TARGET_VIRTUAL_SWITCHES = 4;
    }
}
