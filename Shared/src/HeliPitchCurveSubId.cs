/*
 * Byte sub-id, Record at 128, for heli pitch curve data.
 */
namespace Shared
{
    public enum HeliPitchCurveSubId : byte
    {
        Record = 128
    }
}
