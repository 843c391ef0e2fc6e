/*
 * Two telemetry display choices: Auto is 0 and Tele is 1.
 */
namespace Shared.ViewModels
{
    public enum TelemetryDisplayType
    {
        Auto,
        Tele
    };
}
