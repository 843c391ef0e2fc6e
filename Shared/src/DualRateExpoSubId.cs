/*
 * Byte sub-id, Record at 128, for dual rate and expo data.
 */
using Shared;

namespace Shared
{
    public enum DualRateExpoSubId : byte
    {
        Record = 128
    }
}
