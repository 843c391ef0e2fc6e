/*
 * Byte sub-id, Record at 128, for FlpEleMixingCurve data.
 */
using Shared;

namespace Shared
{
    public enum FlpEleMixingCurveSubId : byte
    {
        Record = 128
    }
}
