/*
 * Sound ids with set values from 0 to 23 plus None at 30, leaving gaps such as 5, 6 and 10, then
 * more names counting on from 31.
 */
namespace Shared.Sounds
{
    public enum AlertSound
    {
        Beep = 0,
        TimerStart          = 1,
        TimerStop           = 2,
        TimerExpired        = 3,
        TimerMinute         = 4,
        Alarm               = 7,
        ButtonHold          = 8,
        TrimPress           = 9,
        TrimCenter          = 11,
        TicCenter           = 14,
        KeyClick            = 15,
        LowBattery          = 16,
        SystemIdle          = 17,
        Ding                = 18,
        ThreeToneChime      = 19,
        ThrottleHighWithSilence = 20,
        Sink                = 21,
        Rise                = 22,
        Startup             = 23,
        None                = 30,

        /// <summary>
        /// Names the rest of the program uses; one for a member above has its value,
        /// the others are numbered on.
        /// </summary>
        AlertCallEntry = 31,
        /// <summary>
        /// AlertCallEntry is 31, so AssiACTTeleRevC is 32 and each later name adds one, up to
        /// WarningTones at 49; inserting a name shifts all that follow.
        /// </summary>
        AssiACTTeleRevC,
        AssiACTTeleRevE,
        AssiACTTeleRevJ,
        InterferenceAlert,
        LostRFLink,
        MixerMode,
        NotDefined,
        OutOfRange,
        Processing1,
        ResetToFactoryAlert,
        Simple,
        SpaceInspireTeleRevA,
        SpaceInspireTeleRevE,
        SpeedCut,
        ThrottleCut,
        ThrottleHigh,
        TrimClick,
        WarningTones,
        /// <summary>
        /// StartUp has Startup's value, 23, and is not a new number.
        /// </summary>
        StartUp = Startup
    }
}
