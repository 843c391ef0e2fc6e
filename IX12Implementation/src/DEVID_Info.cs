/*
 * Holds named integer constants for index and count values; as public consts they are compiled
 * into each caller, so changing one means rebuilding the code that uses it.
 */
namespace IX12Implementation
{
    public class DEVID_Info
    {
        public const int ID_ANALOG_INDEX = 8;
        public const int ID_SWITCH_INDEX = 25;
        public const int ID_TRIM_INDEX = 10;
        public const int ID_SOFTSW_INDEX = 13;
        public const int ID_SPECIAL_ANALOG_CHANNELS = 2;
    }
}
