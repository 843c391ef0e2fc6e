/*
 * Byte sub-id, Record at 128, for servo data.
 */
using Shared;

namespace Shared
{
    public enum ServoSubId : byte
    {
        Record = 128
    }
}
