/*
 * Byte sub-id, Record at 128, for tail curve data.
 */
using Shared;

namespace Shared
{
    public enum TailCurveSubId : byte
    {
        Record = 128
    }
}
