/*
 * Describes a dashboard as an ordered list of gauge settings, each naming the telemetry value it
 * shows, its display range, direction and time window. A new dashboard has an empty list;
 * InitDefault replaces it with six preset gauges, and Copy produces an independent copy gauge by
 * gauge.
 */
using System.Collections.Generic;
using Shared.Enums;

namespace Shared.StorageModels.Telemetry
{
    public class SmartDashboardConfiguration
    {
        public List<SmartGaugeConfiguration> smartGaugeConfiguration { get; set; }

        public SmartDashboardConfiguration()
        {
            smartGaugeConfiguration = new List<SmartGaugeConfiguration>();
        }

        /// <summary>
        /// Assigns a new list rather than clearing the old one, so any earlier reference to the old
        /// list keeps its old contents. The last preset has an empty name and the key "None", with
        /// a range of 0 to 100.
        /// </summary>
        public void InitDefault()
        {
            smartGaugeConfiguration = new List<SmartGaugeConfiguration>();

            smartGaugeConfiguration.Add(new SmartGaugeConfiguration
            {
                gaugeName = "MOTOR",
                gaugeKey  = "RPM",
                rangeMin  = 0,
                rangeMax  = 50000
            });
            smartGaugeConfiguration.Add(new SmartGaugeConfiguration
            {
                gaugeName = "PACK",
                gaugeKey  = "PACK",
                rangeMin  = 0,
                rangeMax  = 20
            });
            smartGaugeConfiguration.Add(new SmartGaugeConfiguration
            {
                gaugeName = "ESC",
                gaugeKey  = "ESC",
                rangeMin  = 0,
                rangeMax  = 20
            });
            smartGaugeConfiguration.Add(new SmartGaugeConfiguration
            {
                gaugeName = "ESC FET Temp",
                gaugeKey  = "ESC FET Temp",
                rangeMin  = 0,
                rangeMax  = 200
            });
            smartGaugeConfiguration.Add(new SmartGaugeConfiguration
            {
                gaugeName = "Speed",
                gaugeKey  = "Speed",
                rangeMin  = 0,
                rangeMax  = 200
            });
            smartGaugeConfiguration.Add(new SmartGaugeConfiguration
            {
                gaugeName = "",
                gaugeKey  = "None",
                rangeMin  = 0,
                rangeMax  = 100
            });
        }

        /// <summary>
        /// The new dashboard begins with the empty list from its constructor. Each gauge is then
        /// duplicated through SmartGaugeConfiguration.Copy, so later edits to either dashboard's
        /// gauges do not reach the other. A null entry in the source list throws here.
        /// </summary>
        public SmartDashboardConfiguration Copy()
        {
            var s = new SmartDashboardConfiguration();

            s.smartGaugeConfiguration.Clear();

            foreach (var x in this.smartGaugeConfiguration)
            {
                s.smartGaugeConfiguration.Add(x.Copy());
            }

            return s;
        }
    }

    public class SmartGaugeConfiguration
    {
        /// <summary>
        /// A new gauge starts enabled and not reversed, with a window of 0 minutes and 30 seconds,
        /// unless these are set otherwise.
        /// </summary>
        public bool isenable { get; set; } = true;
        public string gaugeName { get; set; }
        public string gaugeKey { get; set; }
        public float rangeMin { get; set; }
        public float rangeMax { get; set; }
        public bool isreverse { get; set; }
        public int window_Mins { get; set; }
        public int window_Secs { get; set; } = 30;

        public SmartGaugeConfiguration Copy()
        {
            return new SmartGaugeConfiguration
            {
                isenable = isenable,
                gaugeName = gaugeName,
                gaugeKey = gaugeKey,
                rangeMin = rangeMin,
                rangeMax = rangeMax,
                isreverse = isreverse,
                window_Mins = window_Mins,
                window_Secs = window_Secs,
            };
        }
    }
}
