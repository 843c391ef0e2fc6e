/*
 * Byte sub-ids for transmitter system configuration entries, numbered 1 to 27 without gaps, plus
 * Record.
 */
using Shared;
namespace Shared
{
    public enum TxSysConfigSubId : byte
    {
        ModelSwitches = 1,
        IsEnabled = 2,
        IsConfigured = 3,
        LeftSwitchType = 4,
        RightSwitchType = 5,
        NagCounter = 6,
        StickMode = 7,
        Region = 8,
        UserName = 9,
        TrimRepeat = 10,
        TrimNextRepeat = 11,
        TrimNextDelta = 12,
        TrimMinRepeat = 13,
        Units = 14,
        Language = 15,
        RollerSensitivity = 16,
        UtcOffset = 17,
        SdScreenPrintSw = 18,
        Initialized = 19,
        ClearSwitch = 20,
        BackSwitch = 21,
        VibeDuty = 22,
        GuiSwitchesReversed = 23,
        ModelMemBase = 24,
        ModelMemEnd = 25,
        ModelDefaults = 26,
        Checksum = 27,
        /// <summary>
        /// 0x80 equals 128, the Record value the decimal-written sub-id enums use.
        /// </summary>
        Record = 0x80
    }
}
