/*
 * Byte sub-id, Record at 128, for acro RAE mixing data.
 */
using Shared;

namespace Shared
{
    public enum AcroRaeMixSubIds : byte
    {
        Record = 128
    }
}
