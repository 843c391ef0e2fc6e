/*
 * Holds one lap timer's settings together with its saved lap reports, and can make an independent
 * copy of it. The constructor gives every reference member a fresh non-null object. Copy depends
 * on that, because it calls AssociatedSwitch.Copy and ActivePos.Clone without null checks.
 */
using ModelLib.Audio_Events;
using System.Collections.Generic;

namespace ModelLib.GenericModel
{
    /// <summary>
    /// Lap-timer settings and reports. The constructor sets defaults: 5 laps, a Time of 210, and
    /// both modes Inhibit.
    /// </summary>
    public class LapTimer
    {
        public bool Enable { get; set; }
        public bool IsFileSaverEnanled { get; set; }
        public List<BestLapModel> LapReports { get; set; }

        /// <summary>
        /// Values start at 1, so a default-zero value matches no member.
        /// </summary>
        public enum TelemetryData
        {
            Inhibit = 1,
            RPM,
            Lap_Counter,
            Manual,
            Rpm = RPM,
            Button = Manual,
            /// <summary>
            /// Pulse takes 5, one past Button (4), so the aliases do not shift the numbering:
            /// Beacon is 6, GPS 7, LowAltitude 8 and Glider 9.
            /// </summary>
            Pulse,
            Beacon,
            GPS,
            LowAltitude,
            Glider,
            NoTelemetry = Inhibit
        }

        public enum ModeData
        {
            Inhibit = 1,
            Countdown,
            Stopwatch,
            DEFUALT = Inhibit,
            Down = Countdown,
            Up = Stopwatch,
            /// <summary>
            /// Bit follows Up (3) and so is 4, a value of its own rather than an alias.
            /// </summary>
            Bit
        }

        public IEvent AssociatedSwitch { get; set; }
        public TelemetryData Telemetry { get; set; }
        public ModeData Mode { get; set; }
        public string FileName { get; set; }
        public int MaxLaps { get; set; }
        public int Time { get; set; }
        public int[] ActivePos { get; set; }

        public LapTimer()
        {
            // A fresh event object rather than null, so that Copy can call AssociatedSwitch.Copy
            // on a new timer.
            AssociatedSwitch = new IEvent
            {
                EventId = 0
            };
            Enable = false;
            Telemetry = TelemetryData.Inhibit;
            Mode = ModeData.Inhibit;
            MaxLaps = 5;
            Time = 210;
            FileName = "LapTimerData";
            // An empty array rather than null, so Copy can clone it.
            ActivePos = new int[0];
            IsFileSaverEnanled = true;
            LapReports = new List<BestLapModel>();
        }

        /// <summary>
        /// Deep copy of the timer. LapTimerValue is not copied into the cloned reports, so it is
        /// left empty there.
        /// </summary>
        public LapTimer Copy()
        {
            LapTimer clone = new LapTimer();
            clone.Enable = Enable;
            clone.IsFileSaverEnanled = IsFileSaverEnanled;
            clone.AssociatedSwitch = AssociatedSwitch.Copy();
            clone.Telemetry = Telemetry;
            clone.Mode = Mode;
            clone.FileName = FileName;
            clone.MaxLaps = MaxLaps;
            clone.Time = Time;
            // Clone gives the copy its own int array, so changing an element in one timer leaves
            // the other unchanged.
            clone.ActivePos = (int[])ActivePos.Clone();

            int count = LapReports.Count;
            clone.LapReports = new List<BestLapModel>();
            for (int i=0; i<count; i++)
            {
                // Each report becomes a new BestLapModel, so the two lists are independent; the
                // three items themselves are assigned as they are, not copied by this method.
                clone.LapReports.Add( new BestLapModel{
                    HeatItem = LapReports[i].HeatItem,
                    LapItem = LapReports[i].LapItem,
                    LapTimerItem = LapReports[i].LapTimerItem
                });
            }
            return clone;
        }
    }
}
