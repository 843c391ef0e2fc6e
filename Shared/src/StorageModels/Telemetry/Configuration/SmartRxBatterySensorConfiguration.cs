/*
 * Default alarm thresholds for a smart receiver battery sensor. It is the single-pack counterpart
 * of SmartBatterySensorConfiguration: each threshold is one ConfigurationItem rather than a
 * two-element array. The constructor marks the sensor for display, fills every threshold and sets
 * Type and Address to PacketId.UNIVERSAL_ID.
 */
using System.Collections.Generic;
using IXInterface.Constants;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class SmartRxBatterySensorConfiguration: ITelemetrySensorConfiguration
    {
        public const float ImbalanceMinVal = 0;
        public const float TempMinVal = 0;
        public const float VoltsPerCellMinVal = 3.5F;
        public const float VoltsPerCellMaxVal = 4.1F;
        public bool Display { get; set; }

        public int Address { get; set; }
        public int Type { get; set; }
        public ConfigurationItem VoltageMax;
        public ConfigurationItem VoltageMin;

        public ConfigurationItem CurrentMax;
        public ConfigurationItem CurrentMin;
        public ConfigurationItem TemperatureMax;
        public ConfigurationItem ImbalanceMax;
        
        public SmartRxBatterySensorConfiguration()
        {
            SetIdentity(PacketId.UNIVERSAL_ID, PacketId.UNIVERSAL_ID);
            Display = true;
            // Only the two voltage limits carry the AlarmAndVoice alarm type with the "Voice"
            // label; the imbalance, temperature and current items keep the "None" default.
            VoltageMin = new ConfigurationItem(4f, "Receiver Battery NOT Charged for Flying", new KeyValuePair<string, int>("Voice",(int)Enums.AlarmType.AlarmAndVoice));
            VoltageMax = new ConfigurationItem(4.3f, "Receiver Battery OVERCHARGED", new KeyValuePair<string, int>("Voice", (int)Enums.AlarmType.AlarmAndVoice));
            ImbalanceMax = new ConfigurationItem(0.5f, "$RXBATTERY_2_imbalance");
            TemperatureMax = new ConfigurationItem(113f, "$RXBATTERY_2_temp");
            CurrentMin = new ConfigurationItem(0f, "CURRENT $RXBATTERY_2_current");
            CurrentMax = new ConfigurationItem(20f, "CURRENT $RXBATTERY_2_current");
        }

        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }
        
        /// <summary>
        /// Returns the bytes of a default SensorHeader, so the result does not depend on any field
        /// of this configuration.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            var header = new SensorHeader();

            return header.ToArray();
        }
    }
}
