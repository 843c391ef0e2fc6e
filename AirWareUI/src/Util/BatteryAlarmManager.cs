/*
 * Polls the battery level on a one-shot timer that reschedules itself, and queues a configured
 * audio message when the level is at or below the configured threshold and the device is not
 * charging. SetAlarm starts the cycle, and each run of the elapsed handler picks the next delay:
 * five seconds while the alarm condition holds, sixty otherwise or after an error.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AirWare.UI.Controls;
using ModelLib.Audio_Events;
using Obderex.Toolbox.StorageInterfaces;
using Shared;

namespace AirWare.UI.Util
{
    public class BatteryAlarmManager
    {
        private System.Timers.Timer _timer;


        public BatteryAlarmManager() { }

        private void HandleTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                
                var customMessage = BatteryVoltage.batteryPercentage();
                // When the percentage text is null or empty, or no configuration entity is found,
                // the handler returns without calling SetAlarm, so no further check is scheduled
                // until SetAlarm is called again.
                if (customMessage != null && !customMessage.Equals(""))
                {
                    var batteryArray = customMessage.Split('%');
                    SystemConfigurationRequest c = Globals.Storage.GetEntity<SystemConfigurationRequest>(config => config.Id == "XYZ");
                    if (c == null) { return; }

                    var batteryFilter = new IntentFilter(Intent.ActionBatteryChanged);
                    // Registering a null receiver returns the current sticky battery-changed
                    // intent without subscribing to later updates.
                    Intent batteryStatus = Application.Context.RegisterReceiver(null, batteryFilter);
                    var chargingStatus = batteryStatus.GetIntExtra("status", -1);
                    var isCharging = chargingStatus == (int) BatteryStatus.Charging || chargingStatus == (int)BatteryStatus.Full;
                    
                    // The level is the text before the first '%', so "42%" gives 42; text that
                    // does not parse becomes -1, which the check below never treats as an alarm.
                    if (!int.TryParse(batteryArray[0], out int value))
                    {
                        value = -1;
                    }

                    var MaxPercentage = c.BatteryAlarmPercentage;
                    if (c != null && value >= 0 && value <= MaxPercentage && !isCharging)
                    {
                        try
                        {
                            AudioEventHandler.QueueInAudioEvent(c.BatteryAlarmMessages);
                            SetAlarm(5);
                        }
                        catch (Exception ex)
                        {
                            // A failure while queuing the message still keeps the five-second
                            // retry.
                            SollazaLogger.WriteLine(ex.Message);
                            SetAlarm(5);
                        }
                    }
                    else
                    {
                        SetAlarm(60);
                    }
                }
            }
            catch (Exception ex)
            {
                SollazaLogger.WriteLine(ex.Message);
                SetAlarm(60);
            }
        }

        public void SetAlarm(long seconds)
        {
            CancelAlarm();
            // Seconds are turned into milliseconds, and AutoReset false makes the timer fire only
            // once per SetAlarm call.
            _timer = new System.Timers.Timer(seconds * 1000);
            _timer.AutoReset = false;
            _timer.Elapsed += HandleTimerElapsed;
            _timer.Start();
        }

        public void CancelAlarm()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
            _timer = null;
        }



    }

}
