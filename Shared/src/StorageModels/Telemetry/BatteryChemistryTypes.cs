namespace Shared.StorageModels.Telemetry
{
    public enum BatteryChemistryTypes
    {
        /// <summary>
        /// LiHV is zero, so it is the default chemistry when none is set.
        /// </summary>
        LiHV    = 0,    // High Voltage Lithium Polymer
        LiPo    = 1,    // Standard Lithium Polymer
        LiIon   = 2,    // Lithium Ion
        LiFe    = 3,
        Pb      = 4,    // Lead Acid
        NiMH    = 5,    // Nickel Metal Hydride
    }
  }
