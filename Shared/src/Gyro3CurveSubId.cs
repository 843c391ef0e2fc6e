/*
 * Byte sub-id, Record at 0x80, for third gyro curve data.
 */
namespace Shared
{
    public enum Gyro3CurveSubId : byte
    {
        Record = 0x80,
    }
}
