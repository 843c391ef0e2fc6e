/*
 * Does for channels what the analog slot helper does for slots: static counts are set once at
 * startup, then used to reject channel numbers the device does not have.
 */
using UseCase.Boundary.Exceptions;
using UseCases.Initialization;

namespace UseCases.Collaborators
{
    static class ChannelUtils
    {
        private static byte _maxChannels;
        private static byte _actualNumChannels;

        internal static void SetMaxChannels(byte numChannels)
        {
           _maxChannels = numChannels;
        }

        internal static void SetActualChannels(byte numChannels)
        {
            _actualNumChannels = numChannels;
        }

        internal static void ValidateChannelNumber(byte? channelNumber)
        {
            // With 16 channels, 0 to 15 pass and 16 or null throws; while the count is still its
            // default of 0, every channel throws.
            if (channelNumber == null || ((channelNumber < 0) || (channelNumber >= _actualNumChannels)))
            {
                throw new InvalidChannelNumberException();
            }
        }

        public static byte GetNumChannels()
        {
            return _maxChannels;
        }

        public static byte GetActualNumChannels()
        {
            return _actualNumChannels;
        }
    }
}
