/*
 * Selects the channel field for the fieldName parameter of ICurModelContainer's
 * ResetChannelToDefault, UpdateChannelProperty and SetChannelProperty. All is a member alongside
 * the individual fields.
 */
namespace ModelLib.Common
{
    public enum FieldName
    {
        ChannelVSource,
        ChannelSourceId,
        ChannelName,
        ThrottleTrimSize,
        ThrottleTrimMaxClicks,
        AileronTrimSize,
        AileronTrimMaxClicks,
        ElevatorTrimSize,
        ElevatorTrimMaxClicks,
        RudderTrimSize,
        RudderTrimMaxClicks,
        LeftTrimSize,
        LeftTrimMaxClicks,
        RightTrimSize,
        RightTrimMaxClicks,
        ServoName,
        MonitorSwitch,
        ChName,
        All,
    }
}
