/*
 * Stores one sensor configuration as JSON text plus a sensor type derived from the configuration's
 * class. On demand, the object is rebuilt by mapping that type back to a configuration class
 * through TelemetrySensor. Equality and hashing use the stored text and type.
 */
using IXInterface.Constants;
using Newtonsoft.Json;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class TelemetrySensorConfiguration
    {
        #region Member Variables
        [JsonProperty]
        public TelemetrySensor.SensorType SensorType { get; }

        [JsonProperty]
        private readonly string _configurationAsJson;
        #endregion

        #region Constructors
        /// <summary>
        /// Deserializes on every read, so each access returns a fresh object, and changes made to
        /// it are not written back into the stored JSON.
        /// </summary>
        public ITelemetrySensorConfiguration Configuration => (ITelemetrySensorConfiguration)DeserializeConfiguration();

        public TelemetrySensorConfiguration(ITelemetrySensorConfiguration configuration)
        {
            // A null configuration throws here, before anything is stored.
            var t = configuration.GetType();

            SensorType = TelemetrySensor.GetSensorTypeForConfigurationType(t);

            _configurationAsJson = JsonConvert.SerializeObject(configuration);
        }

        /// <summary>
        /// Takes JSON that is already serialized. The Type argument feeds the same mapping that the
        /// other constructor fills with a configuration's runtime type.
        /// </summary>
        public TelemetrySensorConfiguration(string configuration, System.Type sensorType)
        {
            SensorType = TelemetrySensor.GetSensorTypeForConfigurationType(sensorType);

            _configurationAsJson = configuration;
        }
        #endregion
        #region Private Methods

        private object DeserializeConfiguration()
        {
            var t = TelemetrySensor.GetConfigurationTypeForSensorType(SensorType);

            return JsonConvert.DeserializeObject(_configurationAsJson, t);
        }
        #endregion
        #region Equality Members

        /// <summary>
        /// Compares the raw JSON text ordinally, so equal settings serialized with a different
        /// property order or whitespace count as unequal.
        /// </summary>
        protected bool Equals(TelemetrySensorConfiguration other) =>
            string.Equals(_configurationAsJson, other._configurationAsJson) &&
            Equals(SensorType, other.SensorType);

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            return obj.GetType() == GetType() && Equals((TelemetrySensorConfiguration)obj);
        }

        /// <summary>
        /// A null JSON string hashes as 0. Otherwise its hash is multiplied by 397 and XORed with
        /// the sensor type's hash, which uses the same two values as Equals.
        /// </summary>
        public override int GetHashCode() => 
            ((_configurationAsJson?.GetHashCode() ?? 0) * 397) ^ SensorType.GetHashCode();
        #endregion
    }
}
