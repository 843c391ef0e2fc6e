/*
 * Byte sub-ids for trim data: Record and an input data record.
 */
using Shared;

namespace Shared
{
    public enum TrimSubId : byte
    {
        Record = 128,
        InputDataRecord = 130
    }
}
