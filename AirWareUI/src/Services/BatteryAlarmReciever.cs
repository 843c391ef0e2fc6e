using System;
using Android.App;
using Android.Content;
using Android.OS;
using AirWare.UI;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using ModelLib.Audio_Events;
using Obderex.Toolbox.StorageInterfaces;
using Shared;

namespace AirWare.Ui.Services
{
    /// <summary>
    /// The AlarmManager form of BatteryAlarmManager, used where the features do not ask for
    /// timers: each alarm checks the battery, speaks the battery alarm message when it is at or
    /// below the configured percentage and not charging, and sets the next alarm, 5 seconds on
    /// while low, else 60 seconds.
    /// </summary>
    [BroadcastReceiver(Exported = false)]
    public class BatteryAlarmReciever : BroadcastReceiver
    {
        public static void SetAlarm(long triggerAtMillis, Context context)
        {
            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            alarmManager.Set(AlarmType.RtcWakeup, triggerAtMillis, GetPendingIntent(context));
        }

        public static void CancelAlarm(Context context)
        {
            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            alarmManager.Cancel(GetPendingIntent(context));
        }

        private static PendingIntent GetPendingIntent(Context context)
        {
            var intent = new Intent(context, typeof(BatteryAlarmReciever));
            return PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var reading = BatteryVoltage.batteryPercentage();
                var config = Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");
                // Without a reading or a configuration no next alarm is set, as with the timers.
                if (string.IsNullOrEmpty(reading) || config == null) return;

                Intent batteryStatus = context.ApplicationContext.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));
                var status = batteryStatus.GetIntExtra("status", -1);
                var isCharging = status == (int)BatteryStatus.Charging || status == (int)BatteryStatus.Full;
                if (!int.TryParse(reading.Split('%')[0], out int percent)) percent = -1;

                long delay = 60000;
                if (percent >= 0 && percent <= config.BatteryAlarmPercentage && !isCharging)
                {
                    AudioEventHandler.QueueInAudioEvent(config.BatteryAlarmMessages);
                    delay = 5000;
                }
                SetAlarm(DateTimeOffset.Now.ToUnixTimeMilliseconds() + delay, context);
            }
            catch (Exception ex)
            {
                SollazaLogger.WriteLine(ex.Message);
                SetAlarm(DateTimeOffset.Now.ToUnixTimeMilliseconds() + 60000, context);
            }
        }
    }
}
