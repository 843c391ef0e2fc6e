/*
 * Things a voice alert can announce, from the timer to several telemetry readings, numbered 0 to
 * 6.
 */
namespace Shared.Sounds
{
    public enum VoiceAlertType
    {
        Timer               = 0,
        RPM                 = 1,
        RxVoltage           = 2,
        Temperature         = 3,
        TxVoltage           = 4,
        IdleUp              = 5,
        FlightPackVoltage   = 6    // artifical for "Voltage" voice telemetry sensor
    }
}
