/*
 * Holds low-voltage, high-voltage and cell imbalance alarm settings for a 14-cell LiPo monitor and
 * packs them into a log header. The constructor sets defaults of 3.2 V, 4.3 V and 0.5 imbalance,
 * with voice alarms every 5 seconds, and creates one dictionary per alarm. MakeLogHeader places
 * the imbalance limit among the alarm type codes, ahead of the voltage limits.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using IXInterface.Constants;
using Shared;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class LiPoMonitor14CellSensorConfiguration : ITelemetrySensorConfiguration
    {
        /// <summary>
        /// ImbalanceMinVal is a fixed 0; only the maximum imbalance is configurable.
        /// </summary>
        public const float ImbalanceMinVal = 0;
        public bool Display { get; set; }
        public int Address { get; set; }
        public int Type { get; set; }

        public float VoltsMinVal { get; set; }
        public float VoltsMaxVal { get; set; }
        public float ImbalanceMaxVal { get; set; }

        public string VoltsMinAlarmFileName { get; set; }
        public string VoltsMaxAlarmFileName { get; set; }
        public string ImbalanceMaxAlarmFileName { get; set; }

        public KeyValuePair<string, int> VoltsMinAlarmType { get; set; }
        public KeyValuePair<string, int> VoltsMaxAlarmType { get; set; }
        public KeyValuePair<string, int> ImbalanceMaxAlarmType { get; set; }

        /// <summary>
        /// The dictionaries are named unevenly (VoltsMinDict versus the others' AlarmDict), and
        /// Json.NET uses property names by default, so renaming one changes its serialized name.
        /// </summary>
        public DictionaryContent VoltsMinDict { get; set; }
        public DictionaryContent VoltsMaxAlarmDict { get; set; }
        public DictionaryContent ImbalanceMaxAlarmDict { get; set; }


        public KeyValuePair<string, int> VoltsMinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> VoltsMaxAlarmFrequency { get; set; }
        public KeyValuePair<string, int> ImbalanceMaxAlarmFrequency { get; set; }


        public LiPoMonitor14CellSensorConfiguration()
        {
            SetIdentity(PacketId.PT_LIPO14CELL, PacketId.PT_LIPO14CELL);
            Display = true;

            VoltsMinVal = 3.2f;
            VoltsMinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            VoltsMinAlarmFileName = "$LIPOMON14_voltage";
            VoltsMinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            VoltsMaxVal = 4.3f;
            VoltsMaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            VoltsMaxAlarmFileName = "$LIPOMON14_voltage";
            VoltsMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            ImbalanceMaxVal = 0.5f;
            ImbalanceMaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            ImbalanceMaxAlarmFileName = "$LIPOMON14_imbalance";
            ImbalanceMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            VoltsMinDict = new DictionaryContent();
            VoltsMaxAlarmDict = new DictionaryContent();
            ImbalanceMaxAlarmDict = new DictionaryContent();
        }

        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        public byte[] MakeLogHeader()
        {

            //1011
            SensorHeader header = new SensorHeader();
            header.AddWord(Type, 1); //Display Type
            header.AddWord(Address, 1); //Sensor Id
            header.AddWord(255, 1); //Node Address
            header.AddBool(Display); //Display on Telemetry Screen

            //8
            header.AddWord(VoltsMinAlarmType.Value, 1);
            header.AddWord(VoltsMaxAlarmType.Value, 1);
            // A fixed 3 sits between the voltage alarm types and the imbalance limit; it does not
            // come from any property.
            header.AddWord(3, 1);
            // Unlike the other AddWord calls, this one takes a float value with factor 100f, the
            // same factor used for the voltage limits.
            header.AddWord(ImbalanceMaxVal, 100f);

            // The imbalance alarm type comes after its limit, followed by 3 empty bytes.
            header.AddWord(ImbalanceMaxAlarmType.Value, 1);
            header.AddEmptyBytes(3);

            // The voltage limits come last, min before max, each with factor 100f.
            header.AddDWord(VoltsMinVal, 100f);
            header.AddDWord(VoltsMaxVal, 100f);

            header.AddEmptyBytes(2);
            return header.ToArray();
        }

        
    }

}
