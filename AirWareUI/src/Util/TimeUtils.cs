/*
 * Formats second counts as hh:mm:ss text and runs one-second timers held in a static dictionary
 * keyed by id. StartModelTimer swaps in a fresh timer for its id; on each tick, dashboard timers
 * first advance the selected model's counters, then the caller's callback gets its TextView and
 * the static _timeElapsed event fires. The screen on/off handler stores the lock state that those
 * ticks read. StopTimer halts a timer and removes it by id.
 */
using Android.Widget;
using AirWare.Ui.Services;
using System;
using System.Collections.Generic;
using System.Timers;
using ModelLib.GenericModel;
using AirWare.UI.Views;

namespace AirWare.UI.Util
{
    class TimeUtils
    {
        public delegate void TimerElapse();

        /// <summary>
        /// Raised from the timer's Elapsed handler, which System.Timers.Timer runs on a thread-pool
        /// thread when no SynchronizingObject is set.
        /// </summary>
        public static event TimerElapse _timeElapsed;
        static System.Timers.Timer timer;
        static Dictionary<string, System.Timers.Timer> Timers =
            new Dictionary<string, System.Timers.Timer>();

        /// <summary>
        /// Set by the screen on/off handler and read on each dashboard tick to decide whether sleep
        /// time is counted.
        /// </summary>
        static bool _isScreenLocked = false;

       /// <summary>
       /// SetTimerDisplay
       /// </summary>
       /// <param name="textView"></param>
       /// <param name="seconds"></param>
        public static void SetTimerDisplay(TextView textView, long seconds)
        {
            double value = (double)seconds;
            // For 3725 seconds, hours is 1, minutes is 5 and seconds is 5, shown as "01:05:05"; D2
            // pads to two digits, and hours above 99 print wider.
            int hours = (int)Math.Floor(value / 3600);
            int minutes = (int)Math.Floor(((value - (hours * 3600))) / 60);
            int seconds_intValue = (int)(value - (hours * 3600) - (minutes * 60));

            textView.Text = String.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds_intValue);
        }

        // hh:mm:ss
        internal static string toFullHoursMinSec(long secnum)
        {
            double value = (double)secnum;
            int hours = (int)Math.Floor(value / 3600);
            int minutes = (int)Math.Floor(((value - (hours * 3600))) / 60);
            int seconds_intValue = (int)(value - (hours * 3600) - (minutes * 60));

            return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds_intValue);
        }



        /// <summary>
        /// Starts a one-second timer under the given id, replacing any timer
        /// already running under that id. For the dashboard it also counts the
        /// selected model's time.
        /// </summary>
        /// <param name="timerElapsed"></param>
        /// <param name="textViewTimer"></param>
        /// <param name="id"></param>
        internal static void StartModelTimer(Action<TextView> timerElapsed, TextView textViewTimer, string id)
        {
            // A timer already under this id is stopped, closed and removed before the new one is
            // stored.
            if (Timers.ContainsKey(id))
            {
                Timers[id].Stop();
                Timers[id].Close();
                Timers.Remove(id);
            }

            timer = new System.Timers.Timer();
            timer.Interval = 1000;
            timer.Elapsed += delegate (System.Object sender, ElapsedEventArgs args)
            {
                Model model = Globals.GlobalModelCache.getSelectedModel();
                // A substring match on the id, so any id containing the dashboard's full type name
                // raises CurrentTime, and ToatalSleepSeconds while the screen is locked.
                if(id.Contains(typeof(DashboardActivity).FullName))
                {
                    model.CurrentTime++;
                    if(_isScreenLocked)
                    {
                        model.ToatalSleepSeconds +=1;
                    }
                }
               
                timerElapsed(textViewTimer);

                if (_timeElapsed != null)
                    _timeElapsed();
            };
            timer.Start();
            Timers[id] = timer;
            ScreenOnOffReciever._screenonOff += ScreenOnOffReciever__screenonOff;

        }

        private static void ScreenOnOffReciever__screenonOff(bool isScreenLocked)
        {
            _isScreenLocked = isScreenLocked;
        }

        /// <summary>
        /// Stops the given timer.
        /// </summary>
        /// <param name="id">The id of the timer to stop.</param>
        public static void StopTimer(string id)
        {
            // Unknown ids are ignored.
            if (Timers.ContainsKey(id))
            {
                Timers[id].Stop();
                Timers.Remove(id);
            }
        }
    }
}
