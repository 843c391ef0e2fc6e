namespace Shared.StorageModels.Telemetry.Configuration
{
    public enum GaugeOverlayStyle
    {
        /// <summary>
        /// SolidFill is zero, so it is the default overlay style.
        /// </summary>
        SolidFill,
        MajorGrid,
        MinorGrid,
    };
}
