/*
 * A once-a-second timer callback reads the latest QoS packet and feeds its lost-frame value, or -1
 * for an invalid frame, to the flight-log processor. It compares the processor's warning level
 * before and after that push. Only when the level changes does it switch to the UI thread and call
 * ProduceWarning. That method forwards the level to an open warning dialog. With no dialog, a Red
 * or Yellow level queues the audio warning tied to FlightLogRemainingPercent and may show a popup
 * with the current value.
 */
using Android.App;
using AirWare.UI.Util;
using AirWare.ChannelProcessor.Telemetry;
using ModelLib.Audio_Events;
using Shared.StorageModels.Telemetry.Configuration;
using System;
using AM = Android.Media;

namespace AirWare.UI.Views
{
    public partial class DashboardActivity : TimerContentActivity, Application.IActivityLifecycleCallbacks, AM.MediaPlayer.IOnPreparedListener
    {
        /// <summary>
        /// Numbering starts at 1, so Monitor has the value 2.
        /// </summary>
        public enum Page { Dashboard = 1, Monitor }

        /// <summary>
        /// Once a second: pushes the newest lost-frame total to the processor and, when the link
        /// warning level changes, produces the warning for the new level.
        /// </summary>
        private void FlightLogTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            QosPacket qos = TelemetryHandler.GetInstance().LatestQosPacket;
            // With no packet, nothing is pushed and the warning level stays as it was.
            if (qos == null)
            {
                return;
            }
            FlightLogWarnLevel oldLevel = _flightLogProcessor.WarningLevel;
            _flightLogProcessor.PushFrameLostValue(qos.IsValidFrame ? qos.F : -1);
            FlightLogWarnLevel newLevel = _flightLogProcessor.WarningLevel;
            // Comparing the levels keeps an unchanged level from producing the same warning every
            // second.
            if (newLevel != oldLevel)
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the dialog and
                // popup work is moved to the UI thread.
                RunOnUiThread(() => ProduceWarning(newLevel));
            }
        }

        private void ProduceWarning(FlightLogWarnLevel newLevel)
        {
            try
            {
                // An open dialog receives every level change, including drops to lower levels, and
                // no audio or popup is produced.
                if (_WarningDialog != null)
                {
                    _WarningDialog.SetWarningLevel(newLevel);
                }
                else if (newLevel == FlightLogWarnLevel.Red || newLevel == FlightLogWarnLevel.Yellow)
                {
                    var theEnabledList = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TelemetryWarnings.FindAll(x => x.Enable);
                    TelemetryWarning theBatteryTelemetryWarning = null;
                    int i = -1;
                    for (var count = 0; count < theEnabledList.Count; count++)
                    {
                        var item = theEnabledList[count];
                        // Only the first enabled warning for FlightLogRemainingPercent counts, and
                        // i records its index in the enabled list for AddNewMessage.
                        if ((TeleAttributes)item.AssociatedAttribute.EventId == TeleAttributes.FlightLogRemainingPercent)
                        {
                            // If that entry is of type BatteryLevel, no warning is produced at
                            // all.
                            if (item.Warning.type == WarningReportTypes.BatteryLevel)
                            {
                                return;
                            }

                            theBatteryTelemetryWarning = item;
                            theBatteryTelemetryWarning.IsWarningDisable = false;
                            i = count;
                            break;
                        }
                    }

                    if (theBatteryTelemetryWarning != null)
                    {
                        var newBattLevel = TelemetryAttributes.GetInstance().GetValueByEnum(TeleAttributes.FlightLogRemainingPercent);
                        // The audio and popup are produced only for a valid reading with ErrFlag 0
                        // and a non-null value.
                        if (newBattLevel != null && newBattLevel.ErrFlag == 0 && newBattLevel.IsValid && newBattLevel.Value != null)
                        {
                            double theBattLevel = -1;
                            bool isConverted = double.TryParse(newBattLevel.Value.ToString(), out theBattLevel);

                            // If both parses fail, int.TryParse sets x to 0, so the shown level is
                            // 0.
                            if (!isConverted)
                            {
                                int x = -1;
                                isConverted = int.TryParse(newBattLevel.Value.ToString(), out x);
                                theBattLevel = x;
                            }

                            var isPopupEnabled = ShowWarningOnScreen.GetInstance().IsPopupEnabled();
                            // The audio warning is queued whether or not popups are enabled.
                            AudioEventHandler.QueueInAudioEvent(theBatteryTelemetryWarning.Warning);

                            if (isPopupEnabled)
                            {
                                // The text before the first '$' is used as the title and prefix.
                                // For example, data "Log$x" with value 42 and unit "%" gives "Log:
                                // 42 %".
                                var text = theBatteryTelemetryWarning.Warning.data.Split('$');
                                ShowWarningOnScreen.GetInstance().AddNewMessage(text[0], text[0] + ": " + theBattLevel.ToString() + " " + newBattLevel.Unit, i);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
