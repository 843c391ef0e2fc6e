/*
 * Byte sub-id, Record at 128, for swash plate data.
 */
using Shared;

namespace Shared
{
    public enum SwashPlateSubId : byte
    {
        Record = 128
    }
}
