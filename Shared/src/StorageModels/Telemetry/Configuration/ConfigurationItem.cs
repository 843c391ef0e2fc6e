/*
 * Holds one telemetry threshold: a numeric Value, the Macro text tied to it, an alarm type and a
 * repeat frequency as label/number pairs, and a DictionaryContent.
 */
using System.Collections.Generic;


namespace Shared.StorageModels.Telemetry.Configuration
{
    public class ConfigurationItem
    {
        public float Value { get; set; }
        public string Macro { get; set; }
        public KeyValuePair<string, int> AlarmType { get; set; }
        public DictionaryContent Dictionary { get; set; }
        public KeyValuePair<string, int> Frequency { get; set; }

        public ConfigurationItem()
        {
            Initialize();
        }
        public ConfigurationItem(float value, string macro)
        {
            Initialize();
            Value = value;
            Macro = macro;
        }

        public ConfigurationItem(float value, string macro, KeyValuePair<string,int> alarmType)
        {
            Initialize();
            Value = value;
            Macro = macro;
            AlarmType = alarmType;
        }

        /// <summary>
        /// Sets the defaults: AlarmType "None", Frequency "5 Sec", empty Macro, a fresh
        /// DictionaryContent and Value 0. Every constructor calls this first so that its own
        /// arguments then overwrite these values; calling it afterwards would reset them, and the
        /// two-argument form keeps AlarmType "None".
        /// </summary>
        private void Initialize()
        {
            AlarmType = new KeyValuePair<string, int>("None",(int)Enums.AlarmType.None);
            Frequency = new KeyValuePair<string, int>("5 Sec", (int)Enums.Frequency.FiveSecond);
            Macro = "";
            Dictionary = new DictionaryContent();
            Value = 0;
        }
    }
}
