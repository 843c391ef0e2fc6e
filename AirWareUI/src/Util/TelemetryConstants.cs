namespace AirWare.UI.Util
{
    /// <summary>
    /// Values shared by the telemetry readings and the gauges that show them.
    /// </summary>
    public static class TelemetryConstants
    {
        /// <summary>
        /// The ErrFlag of a reading that holds a value (TelemetryAttributeKeyValue.ErrFlag).
        /// </summary>
        public const int POS_NO_ERROR = 0;
    }
}
