/*
 * Byte sub-id, Record at 128, for throttle curve data.
 */
using Shared;

namespace Shared
{
    public enum ThrottleCurveSubId : byte
    {
        Record = 128
    }
}
