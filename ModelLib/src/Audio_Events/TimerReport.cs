/*
 * Holds the timer alerts for one timer and records which timer they belong to. Each reportable
 * moment has one UnifiedContent slot: start, stop, reset, minute marks, the final countdown
 * seconds, expiration, laps, and heat start and end. The constructor fills every slot, and Copy
 * clones each one, so the two reports share no slot.
 */
namespace ModelLib.Audio_Events
{
    public class TimerReport : GenericReport
    {

        public UnifiedContent TimerStart { get; set; }
        public UnifiedContent TimerStop { get; set; }
        public UnifiedContent TimerReset { get; set; }
        public UnifiedContent EveryMinuteDown { get; set; }
        public UnifiedContent oneMinute { get; set; }
        public UnifiedContent ThirtySeconds { get; set; }
        public UnifiedContent TwentySeconds { get; set; }
        public UnifiedContent TenSectoOneSec { get; set; }
        public UnifiedContent LessThanTenSeconds { get; set; }
        public UnifiedContent Expiration { get; set; }
        public UnifiedContent EveryMinute { get; set; }
        /// <summary>
        /// An enum with alias names, such as NULL for TIMER1, so it is copied by value.
        /// </summary>
        public TimerAlertsType TimertAlertType { get; set; }
        public UnifiedContent EveryLap { get; set; }

        public UnifiedContent EverySwitchLap { get; set; }

        public UnifiedContent HeatStart { get; set; }

        public UnifiedContent HeatEnd { get; set; }

        public TimerReport()
        {
            // Each slot must be non-null, because Copy calls Copy on all fifteen; a slot set to
            // null makes Copy throw a NullReferenceException.
            TimerStart = new UnifiedContent();
            TimerStop = new UnifiedContent();
            TimerReset = new UnifiedContent();
            EveryMinuteDown = new UnifiedContent();
            oneMinute = new UnifiedContent();
            ThirtySeconds = new UnifiedContent();
            TwentySeconds = new UnifiedContent();
            TenSectoOneSec = new UnifiedContent();
            LessThanTenSeconds = new UnifiedContent();
            Expiration = new UnifiedContent();
            EveryMinute = new UnifiedContent();
            EveryLap = new UnifiedContent();
            EverySwitchLap = new UnifiedContent();
            HeatStart = new UnifiedContent();
            HeatEnd = new UnifiedContent();
        }

        public TimerReport Copy()
        {
            // Each UnifiedContent.Copy clones both its trigger and its content, so a change to a
            // clone's slot leaves the source untouched.
            return new TimerReport()
            {
                TimerStart = this.TimerStart.Copy(),
                TimerStop = this.TimerStop.Copy(),
                TimerReset = this.TimerReset.Copy(),
                EveryMinuteDown = this.EveryMinuteDown.Copy(),
                oneMinute = this.oneMinute.Copy(),
                ThirtySeconds = this.ThirtySeconds.Copy(),
                TwentySeconds = this.TwentySeconds.Copy(),
                TenSectoOneSec = this.TenSectoOneSec.Copy(),
                LessThanTenSeconds = this.LessThanTenSeconds.Copy(),
                Expiration = this.Expiration.Copy(),
                EveryMinute = this.EveryMinute.Copy(),
                TimertAlertType = this.TimertAlertType,
                EveryLap = this.EveryLap.Copy(),
                EverySwitchLap = this.EverySwitchLap.Copy(),
                HeatStart = this.HeatStart.Copy(),
                HeatEnd = this.HeatEnd.Copy(),
                Enable = this.Enable
            };
        }
    }
}
