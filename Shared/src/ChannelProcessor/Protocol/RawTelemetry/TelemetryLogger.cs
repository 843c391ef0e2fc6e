using System.ComponentModel;

namespace AirWare.ChannelProcessor.Protocol.RawTelemetry
{
    /// <summary>
    /// Hands each telemetry packet, in the byte order of the log, to the log writers.
    /// </summary>
    public class TelemetryLogger
    {
        private static readonly TelemetryLogger Instance = new TelemetryLogger();

        /// <summary>Each packet's bytes, as sender.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public static TelemetryLogger GetInstance()
        {
            return Instance;
        }

        public byte[] CurrentPacket
        {
            set { PropertyChanged?.Invoke(value, new PropertyChangedEventArgs(nameof(CurrentPacket))); }
        }
    }
}
