/*
 * Byte sub-id, Record at 128, for mixing swash plate data.
 */
using Shared;

namespace Shared
{
    public enum MixingSwashPlateSubId : byte
    {
        Record = 128
    }
}
