/*
 * Byte sub-id, Record at 0x80, for gyro curve data.
 */
namespace Shared
{
    public enum GyroCurveSubId : byte
    {
        Record = 0x80,
    }
}
