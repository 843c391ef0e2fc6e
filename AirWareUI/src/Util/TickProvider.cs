/*
 * A lazily created singleton that raises SecondElapsed once a second from a System.Timers.Timer.
 * The timer stops while ScreenOnOffReciever reports the screen locked and starts again when it is
 * unlocked. Handlers run on the timer's thread-pool thread, not on the UI thread.
 */
using System;
using System.Timers;
using AirWare.Ui.Services;

namespace AirWare.UI.Util
{
    public class TickProvider
    {
        private static TickProvider _singleton; // TickProvider singleton instance.

        
        public EventHandler SecondElapsed; // Will raise an event every second.

        public static TickProvider GetTickProviderSingleton()
        {
            return _singleton ?? (_singleton = new TickProvider());
        }

        private readonly Timer _secondsTimer = new Timer(1000);

        /// <summary>
        /// The timer starts as soon as the singleton is created, and the screen-state subscription
        /// lives as long as the instance.
        /// </summary>
        protected TickProvider()
        {
            _secondsTimer.Elapsed += OnSecondsTimerOnElapsed;
            _secondsTimer.Start();
            ScreenOnOffReciever._screenonOff += ScreenOnOffReciever__screenonOff;
        }

        public void StopTimer() { _secondsTimer.Stop(); }

        public void StartTimer() {
            // Start is skipped when the timer is already running.
            if (!_secondsTimer.Enabled) {
                _secondsTimer.Start(); 
            }
        }

        private void ScreenOnOffReciever__screenonOff(bool isScreenLocked)
        {
            if (isScreenLocked)
            {
                _secondsTimer.Stop();
            }
            else {
                _secondsTimer.Start();
            }
        }
        
        /// <summary>
        /// ElapsedEventArgs derives from EventArgs, so subscribers receive the timer's arguments
        /// typed as EventArgs.
        /// </summary>
        private void OnSecondsTimerOnElapsed(object sender, ElapsedEventArgs e) { SecondElapsed?.Invoke(this, (EventArgs)e); }
    }
}
