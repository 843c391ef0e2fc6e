/*
 * Byte sub-ids for general model settings. Several names share a value, such as SubTypeA and
 * AcroWingType at 2, so they name the same sub-id.
 */
using Shared;

namespace Shared
{
    public enum GeneralCpSubId : byte
    {
        ModelType = 1,
        SubTypeA = 2,
        AcroWingType = 2,
        SubTypeB = 3,
        AcroTailType = 3,
        SubTypeC = 4,
        AcroGyro = 4,
        FrameRate = 5,
        TrimMode = 6,
        TrimMaxClicks = 6,
        ThrottleTrimReversed = 7,
        TrimStepSize = 8,
        SubTypeD = 8,
        TrimTypeMask = 9,
        RfAllowanceMask = 10,
        RangeTest = 12,
        Record = 128,
        FModeAnalogArray = 130
    }
}
