/*
 * Byte sub-id, Record at 128, for flap differential data.
 */
using Shared;

namespace Shared
{
    public enum FlapDifferentialSubId : byte
    {
        Record = 128
    }
}
