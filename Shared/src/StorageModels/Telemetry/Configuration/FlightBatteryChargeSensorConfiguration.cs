/*
 * Holds current, used-capacity and temperature alarm settings for a flight battery sensor and
 * writes them into a log header. The constructor sets identity and defaults (30, 2500, 122 °F,
 * voice alarms every 5 seconds) and then makes sure each alarm dictionary exists. MakeLogHeader
 * converts the temperature from Fahrenheit to Celsius. It then writes each configurable threshold
 * followed by a fixed literal with the same factor.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using IXInterface.Constants;
using Shared;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class FlightBatteryChargeSensorConfiguration:ITelemetrySensorConfiguration
    {
        public const float AmpsMinVal = 0;
        public const float CapacityMinVal = 0;
        public const float TempMaxVal = 150;

        public bool Display { get; set; }
        public int Address { get;set; }
        public int Type { get; set; }

        public float AmpsMaxVal { get; set; }
        public float CapacityMaxVal { get; set; }
        public float TempMinVal { get; set; }
        
        public string AmpsAlarmFileName { get; set; }
        public string CapacityAlarmFileName { get; set; }
        public string TempAlarmFileName { get; set; }

        /// <summary>
        /// Only the Value of each alarm type pair goes into the header; keys such as "Voice" are
        /// not written.
        /// </summary>
        public KeyValuePair<string, int> AmpsAlarmType { get; set; }
        public KeyValuePair<string, int> CapacityAlarmType { get; set; }
        public KeyValuePair<string, int> TempAlarmType { get; set; }

        public KeyValuePair<string, int> AmpsAlarmFrequency { get; set; }
        public KeyValuePair<string, int> CapacityAlarmFrequency { get; set; }
        public KeyValuePair<string, int> TempAlarmFrequency { get; set; }

        public DictionaryContent AmpsAlarmDictContent { get; set; }
        public DictionaryContent CapacityAlarmDictContent { get; set; }
        public DictionaryContent TempAlarmDictContent { get; set; }

        public FlightBatteryChargeSensorConfiguration()
        {
            SetIdentity(PacketId.PT_FLIGHT_BATTERY, PacketId.PT_FLIGHT_BATTERY);
            Display = true;
            AmpsMaxVal = 30;
            AmpsAlarmType = new KeyValuePair<string, int>("Voice", 2);
            AmpsAlarmFileName = "FLIGHT PACK CAPACITY CHANNEL A $FlightPACK_current_A";
            AmpsAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            CapacityMaxVal = 2500;
            CapacityAlarmType = new KeyValuePair<string, int>("Voice", 2);
            CapacityAlarmFileName = "FLIGHT PACK CAPACITY CHANNEL A $FlightPACK_chargeUsed_A";
            CapacityAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            TempMinVal = 122;
            TempAlarmType = new KeyValuePair<string, int>("Voice", 2);
            TempAlarmFileName = "FLIGHT PACK CAPACITY CHANNEL A $FlightPACK_temp_A";
            TempAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            // In a newly built object the three dictionary properties are still null, so each
            // guard creates a fresh DictionaryContent and all three end non-null.
            if(AmpsAlarmDictContent == null)
            {
            AmpsAlarmDictContent = new DictionaryContent();
            }
            if (CapacityAlarmDictContent == null)
            {
                CapacityAlarmDictContent = new DictionaryContent();
            }
            if (TempAlarmDictContent == null)
            {
                TempAlarmDictContent = new DictionaryContent();
            }
        }

        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        public byte[] MakeLogHeader()
        {
            // Turns the Fahrenheit setting into Celsius: the default 122 gives (122 - 32) * 5 / 9
            // = 50.
            var maxTempDegC = (float)(TempMinVal - 32) * (5.0f / 9.0f);


            //1011
            SensorHeader header = new SensorHeader();
            header.AddWord(Type, 1); //Display Type
            header.AddWord(Address, 1); //Sensor Id
            header.AddWord(255, 1); //Node Address
            header.AddBool(Display); //Display on Telemetry Screen
                                         //6-8
            header.AddWord(AmpsAlarmType.Value, 1);
            // The three alarm type codes come in amps, capacity, temperature order, followed by
            // one empty byte.
            header.AddWord(CapacityAlarmType.Value, 1);
            header.AddWord(TempAlarmType.Value, 1);
            header.AddEmptyBytes(1);
            // Each threshold is followed by a fixed literal with the same factor: 50 with 10, 2500
            // with 1 and 30 with 10. These equal the defaults after conversion and stay fixed when
            // the properties change.
            header.AddDWord(maxTempDegC, 10f);
            header.AddDWord(50, 10);
            header.AddDWord(CapacityMaxVal, 1f);
            header.AddDWord(2500, 1);
            header.AddDWord(AmpsMaxVal, 10f);
            header.AddDWord(30, 10);

            // Two empty bytes close the header, as in most sensors here.
            header.AddEmptyBytes(2);
            return header.ToArray();
        }

    }

}
