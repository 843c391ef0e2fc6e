/*
 * Holds the settings of a six-cell LiPo monitor sensor: minimum and maximum cell voltage, maximum
 * imbalance and maximum temperature, each with an alarm type, announcement text, repeat interval
 * and an empty DictionaryContent. The constructor sets the identity first and then fills every
 * setting with a default, and callers may change any of them through the public setters.
 * MakeLogHeader reads the values as they are when it is called. It packs only the identity,
 * display flag, alarm types and limits into bytes, so call it after all settings are final.
 */
using IXInterface.Constants;
using Obderex.Toolbox.StorageInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.StorageModels.Telemetry.Configuration
{
    /// <summary>
    /// TELEGAUGE6
    /// </summary>
    public class LiPoMonitor6CellSensorConfiguration : ITelemetrySensorConfiguration
    {
        /// <summary>
        /// These are fixed lower bounds for temperature and imbalance. Unlike the matching maxima
        /// they cannot be set per instance, and MakeLogHeader does not write them.
        /// </summary>
        public const float TempMinVal = 0;

        public const float ImbalanceMinVal = 0;

        public bool Display { get; set; }

        public int Address { get; set; }

        public int Type { get; set; }

        public float VoltsMinVal { get; set; }

        public float VoltsMaxVal { get; set; }

        public float ImbalanceMaxVal { get; set; }

        public float TempMaxVal { get; set; }

        public string VoltsMinAlarmFileName { get; set; }

        public string VoltsMaxAlarmFileName { get; set; }

        public string ImbalanceMaxAlarmFileName { get; set; }

        public string TempMaxAlarmFileName { get; set; }

        /// <summary>
        /// Each alarm type and frequency pairs a display label with a number. Only the number
        /// (Value) of the alarm types reaches the log header, and the frequencies are not written
        /// at all.
        /// </summary>
        public KeyValuePair<string, int> VoltsMinAlarmType { get; set; }

        public KeyValuePair<string, int> VoltsMaxAlarmType { get; set; }

        public KeyValuePair<string, int> ImbalanceMaxAlarmType { get; set; }

        public KeyValuePair<string, int> TempMaxAlarmType { get; set; }

        public KeyValuePair<string, int> VoltsMinAlarmFrequency { get; set; }

        public KeyValuePair<string, int> VoltsMaxAlarmFrequency { get; set; }

        public KeyValuePair<string, int> ImbalanceMaxAlarmFrequency { get; set; }

        public KeyValuePair<string,int> TempMaxAlarmFrequency { get; set; }

        public DictionaryContent VoltsMinAlarmDict { get; set; }

        public DictionaryContent VoltsMaxAlarmDict { get; set; }

        public DictionaryContent ImbalanceMaxAlarmDict { get; set; }

        public DictionaryContent TempMaxAlarmDict { get; set; }

        public LiPoMonitor6CellSensorConfiguration()
        {
            // Type and Address both take the TeleGauge6 packet id, cast to int.
            SetIdentity(PacketId.TeleGauge6, PacketId.TeleGauge6);

            Display = true;

            VoltsMinVal = 3.2f;
            VoltsMinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            VoltsMinAlarmFileName = "$LIPOMON6_voltage";
            VoltsMinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            VoltsMaxVal = 4.3f;
            VoltsMaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            VoltsMaxAlarmFileName = "$LIPOMON6_voltage";
            VoltsMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            ImbalanceMaxVal = 0.5f;
            ImbalanceMaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            ImbalanceMaxAlarmFileName = "$LIPOMON6_imbalance";
            ImbalanceMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            // The temperature limit is stored in Fahrenheit, and MakeLogHeader converts it to
            // Celsius before packing it.
            TempMaxVal = 113;
            TempMaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            TempMaxAlarmFileName = "$LIPOMON6_temp";
            TempMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            VoltsMinAlarmDict = new DictionaryContent();
            VoltsMaxAlarmDict = new DictionaryContent();
            ImbalanceMaxAlarmDict = new DictionaryContent();
            TempMaxAlarmDict = new DictionaryContent();

        }

        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        /// <summary>
        /// Converts TempMaxVal from Fahrenheit to Celsius with (F - 32) * 5/9, so the default 113
        /// becomes (113 - 32) * 5/9 = 45 before it is packed as a double word.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            var header = new SensorHeader();

            //pack temperature
            float tempC = (float)((TempMaxVal - 32) * (5.0f / 9.0f));

            // Each Add call supplies the next header field, so the call order is the layout.
            // Reordering, removing or inserting a call shifts every later field.
            header.AddWord(Type, 1); //sensor type
            header.AddWord(Address, 1); //sensor address
            header.AddWord(255, 1); // whether the sensor use number as max or min
            header.AddBool(Display); //display_1 on OSD	
            header.AddWord(VoltsMinAlarmType.Value, 1); // alarm 1 type
            header.AddWord(VoltsMaxAlarmType.Value, 1);// alarm 2 type
            header.AddWord(3, 1); //number of cells for the battery
            // The imbalance limit and the two volt limits pass 100 as the second argument, where
            // the identity, type and temperature fields pass 1.
            header.AddWord(ImbalanceMaxVal, 100); //TeleGauge6_imbal_set
            header.AddWord(ImbalanceMaxAlarmType.Value, 1); //teleg1_imbal_type
            header.AddWord(TempMaxAlarmType.Value, 1); //teleg1_tempType
            header.AddDWord(tempC, 1); //TeleGauge6_templim_1
            header.AddDWord(VoltsMinVal, 100); //TeleGauge6_voltmi_1
            header.AddDWord(VoltsMaxVal, 100); //TeleGauge6_voltmx_1
            header.AddEmptyBytes(2);//diagnostic file pos
            return header.ToArray();
        }
    }
}
