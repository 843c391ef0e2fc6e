/*
 * Byte sub-id, Record at 128, for cyclic mixing data.
 */
using Shared;

namespace Shared
{
    public enum CyclicMixingSubId : byte
    {
        Record = 128
    }
}
