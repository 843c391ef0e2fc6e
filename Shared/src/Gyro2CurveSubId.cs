/*
 * Byte sub-id, Record at 0x80, for second gyro curve data.
 */
namespace Shared
{
    public enum Gyro2CurveSubId : byte
    {
        Record = 0x80,
    }
}
