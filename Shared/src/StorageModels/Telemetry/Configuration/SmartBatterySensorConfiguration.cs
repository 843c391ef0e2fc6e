/*
 * Default alarm thresholds for a smart battery sensor with two packs. Each threshold field is a
 * two-element array of ConfigurationItem, with index 0 for the first pack and index 1 for the
 * second, as the macro strings show. The constructor marks the sensor for display, fills every
 * array with defaults and sets Type and Address to PacketId.UNIVERSAL_ID until SetIdentity is
 * called with other values.
 */
using System.Collections.Generic;
using IXInterface.Constants;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class SmartBatterySensorConfiguration: ITelemetrySensorConfiguration
    {
        public const float ImbalanceMinVal = 0;
        public const float TempMinVal = 0;
        public const float VoltsPerCellMinVal = 3.5F;
        public const float VoltsPerCellMaxVal = 4.1F;
        public bool Display { get; set; }

        public int Address { get; set; }
        public int Type { get; set; }
        public ConfigurationItem[] VoltageMax;
        public ConfigurationItem[] VoltageMin;

        public ConfigurationItem[] CurrentMax;
        public ConfigurationItem[] CurrentMin;
        public ConfigurationItem[] TemperatureMax;
        public ConfigurationItem[] ImbalanceMax;
        
        public SmartBatterySensorConfiguration()
        {
            SetIdentity(PacketId.UNIVERSAL_ID, PacketId.UNIVERSAL_ID);
            Display = true;
            // Only the voltage limits get the AlarmAndVoice alarm type with the "Voice" label; the
            // imbalance, temperature and current items keep the "None" alarm type from
            // ConfigurationItem's defaults. Both packs get the same default numbers.
            VoltageMin = new ConfigurationItem[2] { new ConfigurationItem(4f, "Battery NOT Charged for Flying", new KeyValuePair<string, int>("Voice",(int)Enums.AlarmType.AlarmAndVoice)), new ConfigurationItem(4f, "Battery NOT Charged for Flying", new KeyValuePair<string, int>("Voice", (int)Enums.AlarmType.AlarmAndVoice)) };
            VoltageMax = new ConfigurationItem[2] { new ConfigurationItem(4.3f, "Battery OVERCHARGED", new KeyValuePair<string, int>("Voice", (int)Enums.AlarmType.AlarmAndVoice)), new ConfigurationItem(4.3f, "Battery OVERCHARGED", new KeyValuePair<string, int>("Voice", (int)Enums.AlarmType.AlarmAndVoice)) };
            ImbalanceMax = new ConfigurationItem[2] { new ConfigurationItem(0.5f, "$BATTERY_imbalance"), new ConfigurationItem(0.5f, "$BATTERY_2_imbalance") };
            TemperatureMax = new ConfigurationItem[2] { new ConfigurationItem(113f, "$BATTERY_1_temp"), new ConfigurationItem(113f, "$BATTERY_2_temp") };
            CurrentMin = new ConfigurationItem[2] { new ConfigurationItem(0f, "CURRENT $BATTERY_1_current"), new ConfigurationItem(0f, "CURRENT $BATTERY_2_current") };
            CurrentMax = new ConfigurationItem[2] { new ConfigurationItem(20f, "CURRENT $BATTERY_1_current"), new ConfigurationItem(20f, "CURRENT $BATTERY_2_current") };
        }
        /// <summary>
        /// Takes the type first and the address second.
        /// </summary>
        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }
        
        /// <summary>
        /// Serializes a freshly constructed SensorHeader; none of this object's thresholds, Type or
        /// Address go into the returned bytes.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            var header = new SensorHeader();

            return header.ToArray();
        }
    }
}
