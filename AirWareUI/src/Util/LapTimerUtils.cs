using System;
using System.Timers;
using Android.App;

namespace AirWare.UI.Util
{
    /// <summary>
    /// The running lap timer shared by the lap timer page, its settings and the voice reports. A
    /// timer counts in fixed steps of TickMilliseconds, so every whole second is reached exactly,
    /// and raises LapTimerEvent on each step. The page decides laps and heats and writes the
    /// counters back here.
    /// </summary>
    public static class LapTimerUtils
    {
        private const int TickMilliseconds = 10;

        private static Timer _timer;

        /// <summary>
        /// The application, set when it starts.
        /// </summary>
        public static Application _mInstance;

        public static event EventHandler LapTimerEvent;

        public static bool IsLapTimerVisible;

        public static int heat;
        public static int lapCount;

        /// <summary>
        /// Milliseconds of the lap being timed.
        /// </summary>
        public static int CurrentLap;

        /// <summary>
        /// Milliseconds since the last lap was taken.
        /// </summary>
        public static int laptimeElapsed;

        /// <summary>
        /// Milliseconds since the heat started; cleared only by StopLaptimer and ResetLaptimer.
        /// </summary>
        public static int totallaptimeElapsed;

        /// <summary>
        /// The heat time shown, as "minutes:seconds", for the voice report.
        /// </summary>
        public static string laptime = string.Empty;

        /// <summary>
        /// The last lap time taken by the lap switch, for the voice report.
        /// </summary>
        public static string laptimerswitchLap = string.Empty;

        public static void InitializeLapTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer(TickMilliseconds);
                _timer.Elapsed += Timer_Elapsed;
            }
        }

        public static void StartLaptimer()
        {
            InitializeLapTimer();
            _timer.Start();
        }

        /// <summary>
        /// Stops counting and keeps the times, so StartLaptimer goes on from them.
        /// </summary>
        public static void PauseLaptimer()
        {
            _timer?.Stop();
        }

        /// <summary>
        /// Stops counting and ends the heat time.
        /// </summary>
        public static void StopLaptimer()
        {
            _timer?.Stop();
            totallaptimeElapsed = 0;
        }

        /// <summary>
        /// Stops the timer and clears heats, laps and times, as for a new model or new settings.
        /// </summary>
        public static void ResetLaptimer()
        {
            StopLaptimer();
            heat = 0;
            lapCount = 0;
            CurrentLap = 0;
            laptimeElapsed = 0;
            laptime = string.Empty;
            laptimerswitchLap = string.Empty;
        }

        private static void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            CurrentLap += TickMilliseconds;
            laptimeElapsed += TickMilliseconds;
            totallaptimeElapsed += TickMilliseconds;
            LapTimerEvent?.Invoke(null, EventArgs.Empty);
        }
    }
}
