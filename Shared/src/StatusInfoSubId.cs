/*
 * Byte sub-ids, numbered 1 to 13 without gaps, for status data such as bind state, channel
 * monitoring, trainer data, battery voltage and range check.
 */
using Shared;

namespace Shared
{
    public enum StatusInfoSubId : byte
    {
        BindStatus = 1,
        BindType = 2,
        ChannelMonitorData = 3,
        GlueData = 4,
        TrainerStatus = 5,
        TrainerData = 6,
        OutputValue = 7,
        Position = 8,
        ChannelMonitorDataEx = 9,
        TxBattVolt = 10,
        RuntimeMonitor = 11,
        EnableRangeCheck = 12,
        RuntimeMonitorCustomId = 13
    }
}
