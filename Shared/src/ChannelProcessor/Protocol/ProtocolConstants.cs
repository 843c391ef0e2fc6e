// Result and mode numbers of the CP's native library that the code tests for. The numbers are
// this project's own; the CP stand-in follows them.
namespace AirWare.ChannelProcessor.Protocol
{
    /// <summary>What getFWMode returns.</summary>
    public enum FWMode
    {
        BOOTLOADER = 1
    }

    /// <summary>Results of the legacy model import and export.</summary>
    public enum ErrorStatus
    {
        SUCCESS = 0,
        ERROR_GATHERING_MODEL_DATA_NEGATIVE_2 = -2
    }

    /// <summary>Failures a CP command reports, negated, as its result.</summary>
    public enum FwUpdateResponseResult
    {
        INVALID_REQUEST_FOR_CURRENT_STATE = 7
    }

    /// <summary>What the runtime monitor field is set to: which runtime data the CP sends.</summary>
    public enum SensorMonitorModeType : byte
    {
        NONE = 0,
        CUSTOM = 1
    }
}
