/*
 * Raw packet classes for the simple telemetry sensors. Each one binds the raw bytes to the decoder
 * that builds the typed packet. Most hand the whole array to a dedicated packet class. Voltage,
 * temperature, amps, airspeed and altitude instead build a generic single-value packet from one
 * 16-bit word, scaled into display units with a unit label. TelemetryParser creates these classes
 * by reflection with a byte array, so each one must keep a public constructor taking exactly
 * byte[].
 */
using AirWare.ChannelProcessor.Telemetry;
using Shared.StorageModels.Telemetry;

namespace AirWare.ChannelProcessor.Protocol.RawTelemetry
{
    public class RawVoltagePacket : RawTelemetryPacket
    {
        /// <summary>
        /// The word is in hundredths of a volt, so a raw 1234 gives 12.34 V.
        /// </summary>
        public RawVoltagePacket(byte[] data)
            : base(data, d => new SingleValueTelemetryPacket(TelemetrySensor.SensorType.Voltage, d, Word(d) / 100.0, "V")) { }
    }

    public class RawTemperaturePacket : RawTelemetryPacket
    {
        /// <summary>
        /// SignedWord keeps readings below zero negative; tenths of a degree, so a raw -52 gives
        /// -5.2 °C.
        /// </summary>
        public RawTemperaturePacket(byte[] data)
            : base(data, d => new SingleValueTelemetryPacket(TelemetrySensor.SensorType.Temperature, d, SignedWord(d) / 10.0, "°C")) { }
    }

    public class RawAmpsPacket : RawTelemetryPacket
    {
        /// <summary>
        /// Hundredths of an amp, so a raw 250 gives 2.50 A.
        /// </summary>
        public RawAmpsPacket(byte[] data)
            : base(data, d => new SingleValueTelemetryPacket(TelemetrySensor.SensorType.Amps, d, Word(d) / 100.0, "A")) { }
    }

    public class RawAirspeedPacket : RawTelemetryPacket
    {
        /// <summary>
        /// The word is used unscaled, so a raw 85 is 85 km/h.
        /// </summary>
        public RawAirspeedPacket(byte[] data)
            : base(data, d => new SingleValueTelemetryPacket(TelemetrySensor.SensorType.Airspeed, d, Word(d), "km/h")) { }
    }

    public class RawAltitudePacket : RawTelemetryPacket
    {
        /// <summary>
        /// Signed tenths of a meter, so a raw -35 gives -3.5 m and a raw 1234 gives 123.4 m.
        /// </summary>
        public RawAltitudePacket(byte[] data)
            : base(data, d => new SingleValueTelemetryPacket(TelemetrySensor.SensorType.Altitude, d, SignedWord(d) / 10.0, "m")) { }
    }

    public class RawRpmPacket : RawTelemetryPacket
    {
        /// <summary>
        /// From here on, each class leaves the whole byte layout to its packet class's byte[]
        /// constructor.
        /// </summary>
        public RawRpmPacket(byte[] data) : base(data, d => new RpmPacket(d)) { }
    }

    public class RawPowerBoxPacket : RawTelemetryPacket
    {
        public RawPowerBoxPacket(byte[] data) : base(data, d => new PowerBoxPacket(d)) { }
    }

    public class RawLapTimerPacket : RawTelemetryPacket
    {
        public RawLapTimerPacket(byte[] data) : base(data, d => new LapTimerPacket(d)) { }
    }

    public class RawTextGenPacket : RawTelemetryPacket
    {
        public RawTextGenPacket(byte[] data) : base(data, d => new TextGenPacket(d)) { }
    }

    public class RawVtxPacket : RawTelemetryPacket
    {
        public RawVtxPacket(byte[] data) : base(data, d => new VtxPacket(d)) { }
    }

    public class RawGForcePacket : RawTelemetryPacket
    {
        public RawGForcePacket(byte[] data) : base(data, d => new GForcePacket(d)) { }
    }

    public class RawRxPackmAhPacket : RawTelemetryPacket
    {
        public RawRxPackmAhPacket(byte[] data) : base(data, d => new RxPackmAhPacket(d)) { }
    }

    /// <summary>
    /// TelemetryParser maps the As3x_legacygain id to this class.
    /// </summary>
    public class RawAS3XPacket : RawTelemetryPacket
    {
        public RawAS3XPacket(byte[] data) : base(data, d => new AS3XPacket(d)) { }
    }

    public class RawESCPacket : RawTelemetryPacket
    {
        public RawESCPacket(byte[] data) : base(data, d => new ESCPacket(d)) { }
    }

    public class RawFlightPackmAhPacket : RawTelemetryPacket
    {
        public RawFlightPackmAhPacket(byte[] data) : base(data, d => new FlightPackmAhPacket(d)) { }
    }

    /// <summary>
    /// LipoMon and LipoMon14 are separate ids, each with its own decoder class.
    /// </summary>
    public class RawLipoMonPacket : RawTelemetryPacket
    {
        public RawLipoMonPacket(byte[] data) : base(data, d => new LipoMonPacket(d)) { }
    }

    public class RawLipoMon14Packet : RawTelemetryPacket
    {
        public RawLipoMon14Packet(byte[] data) : base(data, d => new LipoMon14Packet(d)) { }
    }

    public class RawVarioPacket : RawTelemetryPacket
    {
        public RawVarioPacket(byte[] data) : base(data, d => new VarioPacket(d)) { }
    }

    public class RawQosPacket : RawTelemetryPacket
    {
        public RawQosPacket(byte[] data) : base(data, d => new QosPacket(d)) { }
    }

    /// <summary>
    /// The four user-defined raw classes match the four User_ packet ids in TelemetryParser, one
    /// decoder each.
    /// </summary>
    public class RawUserDefined1Packet : RawTelemetryPacket
    {
        public RawUserDefined1Packet(byte[] data) : base(data, d => new UserDefined1Packet(d)) { }
    }

    public class RawUserDefined2Packet : RawTelemetryPacket
    {
        public RawUserDefined2Packet(byte[] data) : base(data, d => new UserDefined2Packet(d)) { }
    }

    public class RawUserDefined3Packet : RawTelemetryPacket
    {
        public RawUserDefined3Packet(byte[] data) : base(data, d => new UserDefined3Packet(d)) { }
    }

    public class RawUserDefined4Packet : RawTelemetryPacket
    {
        public RawUserDefined4Packet(byte[] data) : base(data, d => new UserDefined4Packet(d)) { }
    }

    /// <summary>
    /// Jetcat and Jetcat_2 are distinct ids, each decoded by its own packet class.
    /// </summary>
    public class RawJetcatPacket : RawTelemetryPacket
    {
        public RawJetcatPacket(byte[] data) : base(data, d => new JetcatPacket(d)) { }
    }

    public class RawJetcat2Packet : RawTelemetryPacket
    {
        public RawJetcat2Packet(byte[] data) : base(data, d => new Jetcat2Packet(d)) { }
    }

    public class RawAlpha6Packet : RawTelemetryPacket
    {
        public RawAlpha6Packet(byte[] data) : base(data, d => new Alpha6Packet(d)) { }
    }

    public class RawGyroPacket : RawTelemetryPacket
    {
        public RawGyroPacket(byte[] data) : base(data, d => new GyroPacket(d)) { }
    }
}
