/*
 * Display settings for one sensor gauge: type, overlay, input source, value range and a color
 * list. The copy constructor duplicates every value and gives the new instance its own Colors
 * array, and Clone uses that constructor.
 */
using System;
using Shared.StorageModels.Telemetry.Configuration;

namespace Shared.ViewModels
{
    public class SensorGaugeModel : ICloneable
    {
        public string Name { get; set; }
        public GaugeType Gauge { get; set; }
        public GaugeOverlayStyle OverlayStyle { get; set; }
        public GaugeInputType InputType { get; set; }
        public float Minimum { get; set; }
        public float Maximum { get; set; }
        public int[] Colors { get; set; }

        /// <summary>
        /// Defaults are a sweep gauge with no input, a 0 to 0 range, solid fill and a one-entry
        /// color list.
        /// </summary>
        public SensorGaugeModel()
        {
            Gauge = GaugeType.Sweep_Gauge;
            InputType = GaugeInputType.None;
            Minimum = 0;
            Maximum = 0;
            OverlayStyle = GaugeOverlayStyle.SolidFill;
            Colors = new[] {0xFF6E23}; // Default value
        }

        public SensorGaugeModel(SensorGaugeModel other)
        {
            Name = other.Name;
            Gauge = other.Gauge;
            InputType = other.InputType;
            Minimum = other.Minimum;
            Maximum = other.Maximum;
            OverlayStyle = other.OverlayStyle;
            // other.Colors must not be null. A fresh array is filled element by element, so
            // changing colors on the copy leaves the original untouched.
            Colors = new int[other.Colors.Length];
            for (int i = 0; i < other.Colors.Length; ++i)
            {
                Colors[i] = other.Colors[i];
            }
        }

        public object Clone()
        {
            return new SensorGaugeModel(this);
        }
    }
}
