namespace AirWare.ChannelProcessor.Telemetry
{
    /// <summary>
    /// The unit system of the telemetry display: 1 or below imperial, 2 or above metric.
    /// </summary>
    public enum ProtocolUnitSystems : byte
    {
        US = 1,
        Metric = 2
    }
}
