/*
 * Byte sub-id, Record at 128, for aileron differential data.
 */
using Shared;

namespace Shared
{
    public enum AileronDifferentialSubId : byte
    {
        Record = 128
    }
}
