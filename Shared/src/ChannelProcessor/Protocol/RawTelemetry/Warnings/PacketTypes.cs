namespace AirWare.ChannelProcessor.Protocol.RawTelemetry.Warnings
{
    /// <summary>
    /// The CP's operation states that concern the start-up warnings (the value read at
    /// ModelLib.Common.OpsState.FieldData()); numbers are this project's own.
    /// </summary>
    public enum PacketTypes : byte
    {
        unknown = 0,
        /// <summary>Start-up warnings are being shown.</summary>
        warn2point4 = 3,
        /// <summary>The preflight checklist is due.</summary>
        chklst = 5
    }
}
