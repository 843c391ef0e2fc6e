/*
 * Byte sub-ids for throttle cut switch, percent, ramp, positions, Record.
 */
namespace Shared
{
    public enum ThrottleCutSubId : byte
    {
        CutSwitchId = 1,
        Percent = 2,
        RampSpeed = 3,
        ActivePositions = 4,
        Record = 128
    }
}
