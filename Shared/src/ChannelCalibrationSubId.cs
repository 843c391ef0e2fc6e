/*
 * Byte sub-ids for channel calibration maximum, minimum, neutral and Record.
 */
using Shared;

namespace Shared
{
    public enum ChannelCalibrationSubId : byte
    {
        Max = 1,
        Min = 2,
        Neutral = 3,
        Record = 128
    }
}
