/*
 * Byte sub-id, Record at 128, for pitch curve data.
 */
namespace Shared
{
    public enum PitchCurveSubId  : byte
    {
        Record = 128
    }
}
