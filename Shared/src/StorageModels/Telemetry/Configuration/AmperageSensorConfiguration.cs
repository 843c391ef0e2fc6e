/*
 * Holds the settings of a current sensor (thresholds, alarm type, announcement text, repeat rate
 * and per-alarm dictionary) and turns the ones a log needs into a header byte array. The
 * constructor fixes the sensor's identity through SetIdentity and fills every field with defaults:
 * a range of 0 to 20, with voice alarms every 5 seconds. Because of this, MakeLogHeader can run on
 * a fresh object. Only identity, Display, the two alarm type codes and the two thresholds reach
 * the header; names, frequencies and dictionaries do not.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using IXInterface.Constants;
using Shared;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class AmperageSensorConfiguration:ITelemetrySensorConfiguration
    {
        public bool Display { get; set; }
        public int Address { get;set; }
        public int Type { get; set; }
        public float MinVal { get; set; }
        public float MaxVal { get; set; }

        /// <summary>
        /// Key is a label and Value an integer code; MakeLogHeader writes only the Value, for
        /// example 2 for the default "Voice".
        /// </summary>
        public KeyValuePair<string,int> MinAlarmType { get; set; }
        public KeyValuePair<string , int> MaxAlarmType { get; set; } 

        public string MinAlarmFileName { get; set; }
        public string MaxAlarmFileName { get; set; }

        public KeyValuePair<string, int> MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> MaxAlarmFrequency { get; set; }

        public DictionaryContent MinAlarmDict { get; set; }
        public DictionaryContent MaxAlarmDict { get; set; }

        

        public AmperageSensorConfiguration()
        {
            SetIdentity(PacketId.PT_CURRENT, PacketId.PT_CURRENT);
            Display = true;
            MinVal = 0;
            MinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MinAlarmFileName = "CURRENT $AMPS_current";
            MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            MaxVal = 20;
            MaxAlarmType = new KeyValuePair<string,int>("Voice", 2);
            MaxAlarmFileName = "CURRENT $AMPS_current";
            MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            MinAlarmDict = new DictionaryContent();
            MaxAlarmDict = new DictionaryContent();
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
            header.AddWord(MinAlarmType.Value, 1);
            header.AddWord(MaxAlarmType.Value, 1);
            header.AddEmptyBytes(2);
            // Both thresholds are passed with the same factor, so a change to it must be made on
            // both lines.
            header.AddDWord(MinVal, 5.0815334f);
            header.AddDWord(MaxVal, 5.0815334f);


            header.AddEmptyBytes(2);
            return header.ToArray();
        }

        
    } 
}
