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

        /// <summary>
        /// Names the rest of the program uses; one for a member above has its value,
        /// the others are numbered on.
        /// </summary>
        Digital = 3,
        Metered,
        None,
        VerticalSegment,
        MajorGridsOnly = MajorGrid,
        MinorGridsOnly = MinorGrid,
        SolidFillArc = SolidFill
    };
}
