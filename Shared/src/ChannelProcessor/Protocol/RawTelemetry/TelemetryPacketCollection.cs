using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AirWare.ChannelProcessor.Protocol.RawTelemetry
{
    /// <summary>
    /// The latest packet of each sensor, and the telemetry link's state changes, for the screens.
    /// </summary>
    public class TelemetryPacketCollection
    {
        private static readonly TelemetryPacketCollection Instance = new TelemetryPacketCollection();

        /// <summary>Each new packet, as sender.</summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>Telemetry stopped arriving.</summary>
        public event PropertyChangedEventHandler PropertyNotChanged;
        /// <summary>Telemetry arrived after none.</summary>
        public event PropertyChangedEventHandler PropertyFirstPacketFound;
        /// <summary>A receiver was bound.</summary>
        public event PropertyChangedEventHandler PropertyBind;

        public Dictionary<Type, RawTelemetryPacket> LatestPackets { get; } = new Dictionary<Type, RawTelemetryPacket>();

        public static TelemetryPacketCollection GetInstance()
        {
            return Instance;
        }

        public RawTelemetryPacket CurrentPacket
        {
            set
            {
                lock (LatestPackets)
                {
                    LatestPackets[value.GetType()] = value;
                }
                PropertyChanged?.Invoke(value, new PropertyChangedEventArgs(value.GetType().Name));
            }
        }

        public bool NoPacket
        {
            set
            {
                if (value)
                    PropertyNotChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NoPacket)));
            }
        }

        public bool FirstPacket
        {
            set
            {
                if (value)
                    PropertyFirstPacketFound?.Invoke(this, new PropertyChangedEventArgs(nameof(FirstPacket)));
            }
        }

        private string _bindDevice;

        /// <summary>
        /// The receiver last bound; setting it tells the screens.
        /// </summary>
        public string BIND_DEVICE
        {
            get { return _bindDevice; }
            set
            {
                _bindDevice = value;
                PropertyBind?.Invoke(this, new PropertyChangedEventArgs(nameof(BIND_DEVICE)));
            }
        }

        /// <summary>
        /// Forgets the packets seen so far; a reset for sleep does the same.
        /// </summary>
        public void Reset(bool sleep)
        {
            lock (LatestPackets)
            {
                LatestPackets.Clear();
            }
        }
    }
}
