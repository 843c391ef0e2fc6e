/*
 * Byte sub-id, Record at 128, for tiperon differential data.
 */
using Shared;

namespace Shared
{
    public enum TiperonDifferentialSubId : byte
    {
        Record = 128
    }
}
