using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obderex.Toolbox;
using Obderex.Toolbox.StorageInterfaces;
using Shared.ViewModels;

namespace Shared.StorageModels.Telemetry.Configuration
{
    /// <summary>
    /// Per-model telemetry settings: sensor slots, file logging, a gauge panel and a dashboard.
    /// </summary>
    public class TelemetryConfiguration : IStorable
    {
        /// <summary>
        /// Slot count for a new configuration. An array loaded from JSON takes the length of the
        /// JSON instead.
        /// </summary>
        public const int NumberOfTelemetrySlots = 12;

        public string Id { get; set; }

        public bool IsDeleted { get; set; }

        public string ModelId { get; set; }

        public TelemetryFileLoggingConfiguration FileLoggingConfiguration { get; set; }

        public List<SensorConfigurationModel> TelemetrySensorConfigurations = new List<SensorConfigurationModel>();
        public TelemetryPanelGroup<SensorGaugeModel> GaugePanel { get; set; }

        public TelemetryPanelGroup<SensorConfigurationModel> TelemetryDashboard { get; set; }

        /// <summary>
        /// [JsonProperty] lets the deserializer use the private setter, so loading replaces the
        /// whole array and each item goes through the converter below.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(TelemetrySensorConfigurationConverter))]
        public TelemetrySensorConfiguration[] SensorConfigurations { get; private set; } = new TelemetrySensorConfiguration[NumberOfTelemetrySlots];

        public class TelemetrySensorConfigurationConverter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Writing uses the serializer's normal handling; only reading is customised.
                serializer.Serialize(writer, value);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // A null slot becomes an empty sensor, so no slot is null after loading. Copy
                // depends on this.
                if (reader.TokenType == JsonToken.Null)
                    return new TelemetrySensorConfiguration(new EmptySensorConfiguration());

                var jObject = JObject.Load(reader);
                // SensorType selects the concrete configuration class. A missing SensorType or
                // Configuration property makes this throw.
                var type = TelemetrySensor.GetConfigurationTypeForSensorType((TelemetrySensor.SensorType)(int)jObject["SensorType"]);
                return new TelemetrySensorConfiguration((ITelemetrySensorConfiguration)jObject["Configuration"].ToObject(type));
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(TelemetrySensorConfiguration);
            }
        }

        public TelemetryConfiguration()
        {
            // Slots 0 to 9 start empty, and the last two hold the receiver voltage and flight log
            // sensors.
            for (var i = 0; i < SensorConfigurations.Length - 2; i++)
            {
                SensorConfigurations[i] = new TelemetrySensorConfiguration(new EmptySensorConfiguration());
            }

            SensorConfigurations[SensorConfigurations.Length - 2] = new TelemetrySensorConfiguration(new ReceiverVoltageSensorConfiguration());
            SensorConfigurations[SensorConfigurations.Length - 1] = new TelemetrySensorConfiguration(new FlightLogSensorConfiguration());
            FileLoggingConfiguration = new TelemetryFileLoggingConfiguration();
            AddGaugePanelConfig();
            AddTelemetryDashboardConfig();
        }
        /// <summary>
        /// Creates a copy
        /// </summary>
        public TelemetryConfiguration Copy()
        {
            // The initializer runs the constructor, so the default slots and panels are built
            // first and then replaced below.
            var configuration = new TelemetryConfiguration
            {
                Id = Id,
                IsDeleted = IsDeleted,
                ModelId = ModelId,
            };

            // Uses the actual length, so a loaded array of a different size is copied in full.
            int slotCount = SensorConfigurations.Length;
            configuration.SensorConfigurations = new TelemetrySensorConfiguration[slotCount];

            for (var i = 0; i < slotCount; i++)
            {
                // Every slot must be non-null here, or this throws.
                configuration.SensorConfigurations[i] = new TelemetrySensorConfiguration((ITelemetrySensorConfiguration)SensorConfigurations[i].Configuration);
            }
            configuration.FileLoggingConfiguration = FileLoggingConfiguration.Copy();
            configuration.GaugePanel = (TelemetryPanelGroup<SensorGaugeModel>)GaugePanel.Clone();
            configuration.TelemetryDashboard = (TelemetryPanelGroup<SensorConfigurationModel>)TelemetryDashboard.Clone();
            return configuration;

        }
        /// <summary>
        /// Replaces any existing dashboard with a new one.
        /// </summary>
        public void AddTelemetryDashboardConfig()
        {
            TelemetryDashboard = new TelemetryPanelGroup<SensorConfigurationModel>(2, 3);
        }
        /// <summary>
        /// Replaces any existing gauge panel with a new one.
        /// </summary>
        public void AddGaugePanelConfig()
        {
            GaugePanel = new TelemetryPanelGroup<SensorGaugeModel>(1, 2);
        }
        /// <summary>
        /// Equality compares Id, the slots in order, and ModelId. IsDeleted, file logging and the
        /// panels are not compared.
        /// </summary>
        protected bool Equals(TelemetryConfiguration other)
        {
            return string.Equals(Id, other.Id)
                    && SensorConfigurations.SequenceEqual(other.SensorConfigurations)
                    && string.Equals(ModelId, other.ModelId);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact type, so a derived instance never equals a base one.
            if (obj.GetType() != GetType()) return false;
            return Equals((TelemetryConfiguration)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplication wrap instead of throwing under checked arithmetic.
            unchecked
            {
                var hashCode = (Id != null ? Id.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (SensorConfigurations != null ? SensorConfigurations.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ModelId != null ? ModelId.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
