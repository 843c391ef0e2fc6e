namespace Shared.StorageModels.Telemetry.Configuration
{
    public enum GaugeType
    {
        /// <summary>
        /// Values 1 to 6 are unused, and zero means no gauge.
        /// </summary>
        None            = 0,
        Sweep_Gauge     = 7,
        Upsweep_Gauge   = 8,
        Bar_Gauge       = 9,

        Quarter_Radial_Gauge = 10,
        Full_Radial_Gauge    = 11,
        Smart_Gauge          = 12,

        /// <summary>
        /// Names the rest of the program uses; one for a member above has its value,
        /// the others are numbered on.
        /// </summary>
        Digital = 13,
        GForce3D,
        GaugeFullBar = Bar_Gauge,
        GaugeFullRadial = Full_Radial_Gauge,
        GaugeQuarterRadial = Quarter_Radial_Gauge,
        GaugeQuarterSweep = Sweep_Gauge,
        GaugeQuarterUpSweep = Upsweep_Gauge,
        GaugeSmart = Smart_Gauge,
        SmartGauge = Smart_Gauge
    }
}
