/*
 * Byte sub-id, Record at 128, for multi-channel set data.
 */
using Shared;

namespace Shared
{
    public enum MultiChannelSetSubId : byte
    {
        Record = 128
    }
}
