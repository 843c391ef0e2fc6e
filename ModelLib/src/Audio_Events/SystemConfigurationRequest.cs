/*
 * Holds the system-wide settings. These are the inactivity, hibernate and battery alarm numbers
 * with their spoken messages, on-off flags for popups, startup tone, binding, dark mode,
 * registration, backup, layout and Bluetooth telemetry, and the last export folder. The
 * constructor sets the defaults. Copy builds a new object through that constructor, then replaces
 * the defaults with the source's values.
 */
using Obderex.Toolbox.StorageInterfaces;

namespace ModelLib.Audio_Events
{
    public class SystemConfigurationRequest : IStorable
    {
        public SystemConfigurationRequest()
        {
            // No property has an initializer, so both messages are null here and both blocks run
            // on every construction. The paired Key and Value numbers are set alongside each
            // message.
            if (this.InactivityAlarmMessage == null)
            {
                this.InactivityAlarmMessage = new IContent();
                this.InactivityAlarmMessage.data = "Inactivity";
                this.InactivityAlarmMessage.type = WarningReportTypes.VOICE;

                // The Key and Value pairs are stored as given; only the battery key feeds a
                // derived value, BatteryAlarmPercentage.
                this.InactiveAlarmMinutesKey = 10;
                this.InactiveAlarmMinutesValue = 2;

                this.HibernateAlarmMinutesKey = 5;
                this.HibernateAlarmMinutesValue = 2;
            }

            if (this.BatteryAlarmMessages == null)
            {
                this.BatteryAlarmMessages = new IContent();
                this.BatteryAlarmMessages.data = "Transmitter Battery Low";
                this.BatteryAlarmMessages.type = WarningReportTypes.VOICE;

                this.BatteryAlarmPercentageKey = 1;
                this.BatteryAlarmPercentageValue = 1;
            }

            // Every new object gets this same Id, each copy too before its initializer runs.
            Id = "XYZ";

            this.IsTelemetryWarningPopupEnable = true;

            this.IsStartupToneEnable = true;

            this.SleepModeTriggerKey = 0;
            this.AutoConfigAfterBind = true;

            this.DarkModeEnable = false;

            this.RadioIsRegistered = false;
            this.InitialFullBackupNeeded = true;

            this.ModelViewDoubleColumn = true;

            this.BluetoothTelemetryEnable = false;

            this.LastUsedExportDirectoryPath = string.Empty;
        }

        public int BatteryAlarmPercentageValue { get; set; }

        public int BatteryAlarmPercentageKey { get; set; }

        /// <summary>
        /// Derived from the key in steps of 5. Key 0 gives 5, the default key 1 gives (1 + 1) * 5 =
        /// 10, and key 19 gives 100.
        /// </summary>
        public int BatteryAlarmPercentage
        {
            get
            {
                return (this.BatteryAlarmPercentageKey + 1) * 5;
            }
        }

        public int InactiveAlarmMinutesKey { get; set; }
        public int InactiveAlarmMinutesValue { get; set; }

        public int HibernateAlarmMinutesKey { get; set; }
        public int HibernateAlarmMinutesValue { get; set; }

        public IContent InactivityAlarmMessage { get; set; }
        public IContent BatteryAlarmMessages { get; set; }
        
        public string Id { get; set; }
        public bool IsDeleted { get; set; }

        public bool queueIn { get; set; }

        public bool IsTelemetryWarningPopupEnable { get; set; }

        public bool IsStartupToneEnable { get; set; }

        public int SleepModeTriggerKey { get; set; }

        public bool AutoConfigAfterBind { get; set; }

        public bool DarkModeEnable { get; set; }

        public bool RadioIsRegistered { get; set; }

        public bool InitialFullBackupNeeded { get; set; }

        public bool ModelViewDoubleColumn { get; set; }

        public bool BluetoothTelemetryEnable { get; set; }

        public string LastUsedExportDirectoryPath { get; set; }

        /// <summary>
        /// The initializer runs after the constructor, so the source's values replace the
        /// constructor's defaults. Both messages are cloned through IContent.Copy, so the copy
        /// shares no message object; a null message, or one with null data, throws here.
        /// </summary>
        public SystemConfigurationRequest Copy()
        {
            return new SystemConfigurationRequest()
            {
                BatteryAlarmPercentageValue = this.BatteryAlarmPercentageValue,
                BatteryAlarmPercentageKey = this.BatteryAlarmPercentageKey,
                InactiveAlarmMinutesKey = this.InactiveAlarmMinutesKey,
                InactiveAlarmMinutesValue = this.InactiveAlarmMinutesValue,
                HibernateAlarmMinutesKey = this.HibernateAlarmMinutesKey,
                HibernateAlarmMinutesValue = this.HibernateAlarmMinutesValue,
                InactivityAlarmMessage = this.InactivityAlarmMessage.Copy(),
                BatteryAlarmMessages = this.BatteryAlarmMessages.Copy(),
                Id = this.Id,
                IsDeleted = this.IsDeleted,
                IsTelemetryWarningPopupEnable = this.IsTelemetryWarningPopupEnable,
                IsStartupToneEnable = this.IsStartupToneEnable,
                SleepModeTriggerKey = this.SleepModeTriggerKey,
                AutoConfigAfterBind = this.AutoConfigAfterBind,
                DarkModeEnable = this.DarkModeEnable,
                RadioIsRegistered = this.RadioIsRegistered,
                InitialFullBackupNeeded = this.InitialFullBackupNeeded,
                ModelViewDoubleColumn = this.ModelViewDoubleColumn,
                BluetoothTelemetryEnable = this.BluetoothTelemetryEnable,
                LastUsedExportDirectoryPath = this.LastUsedExportDirectoryPath,
            };
        }
    }
}
