/*
 * Idle timer alert choices: Inhibit, then five to sixty minutes, 0 to 4.
 */
namespace Shared.Sounds
{
    public enum InactiveTimerAlertType
    {
        Inhibit         = 0,
        FiveMinutes     = 1,
        TenMinutes      = 2,
        ThirtyMinutes   = 3,
        SixtyMinutes    = 4
    }
}
