/*
 * Holds the alarm settings of a speed controller sensor (input voltage, motor current and FET
 * temperature) and packs them into a log header. Fixed limits live in constants; configurable ones
 * live in properties that the constructor fills with defaults. MakeLogHeader derives two values
 * before writing: the low voltage limit from per-cell voltage times cell count, and the
 * temperature limit converted from Fahrenheit. Unlike the other sensors here, it writes 0 as the
 * node address.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using IXInterface.Constants;
using Shared;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class ElectronicSpeedControlSensorConfiguration : ITelemetrySensorConfiguration
    {
        public const float VoltsMaxVal = 57;
        public const float AmpsMinVal = 0;
        public const float FETTempMinVal = 0;
        public const float VoltsPerCellDefVal = 3.6f;
        public bool Display { get; set; }
        public int Address { get; set; }
        public int Type { get; set; }
        public float VoltsMinVal { get; set; }
        public int NumCellsVal { get; set; }
        public float VoltsPerCellMinVal { get; set; }
        public float AmpsMaxVal { get; set; }
        public float Ratio { get; set; }
        public float FETTempMaxVal { get; set; }        //in degF
        
        public KeyValuePair<string, int> VoltsMinAlarmType { get; set; }
        public KeyValuePair<string, int> AmpsMaxAlarmType { get; set; }
        public KeyValuePair<string, int> FETTempsMaxAlarmType { get; set; }
        public KeyValuePair<string, int> PolesType { get; set; }

        public string VoltsMinAlarmFileName { get; set; }
        public string AmpsMaxAlarmFileName { get; set; }
        public string FETTempsMaxAlarmFileName { get; set; }

        public KeyValuePair<string, int> VoltsMinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> AmpsMaxAlarmFrequency { get; set; }
        public KeyValuePair<string, int> FETAmpsMaxAlarmFrequency { get; set; }

        public DictionaryContent VoltsMinAlarmDict { get; set; }
        public DictionaryContent AmpsMaxAlarmDict { get; set; }
        public DictionaryContent FETAmpsMaxAlarmDict { get; set; }

        /// <summary>
        /// Json.NET does not serialize this property, so a deserialized object keeps the false set
        /// in the constructor.
        /// </summary>
        [JsonIgnore]
        public bool SmartSetupApplied { get; set; }

        public ElectronicSpeedControlSensorConfiguration()
        {
            SetIdentity(PacketId.PT_ESC, PacketId.PT_ESC);
            Display = true;
            VoltsMinVal = 9;
            NumCellsVal = 3;
            VoltsPerCellMinVal = VoltsPerCellDefVal;
            VoltsMinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            VoltsMinAlarmFileName = "ESC $ESC_voltsInput";
            VoltsMinAlarmFrequency = new KeyValuePair<string, int>("5 Sec",2);

            AmpsMaxVal = 4;
            AmpsMaxAlarmType = new KeyValuePair<string, int>("None",12);
            AmpsMaxAlarmFileName = "ESC $ESC_currentMotor";
            AmpsMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            FETTempMaxVal = 140;
            FETTempsMaxAlarmType = new KeyValuePair<string, int>("None", 12);
            FETTempsMaxAlarmFileName = "ESC $ESC_tempFET";
            FETAmpsMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);


            VoltsMinAlarmDict = new DictionaryContent();
            AmpsMaxAlarmDict = new DictionaryContent();
            FETAmpsMaxAlarmDict = new DictionaryContent();

            // Ratio is written into the header as the last DWord, with factor 100f.
            Ratio = 1;

            SmartSetupApplied = false;
        }



        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        public byte[] MakeLogHeader()
        {
            // Converts the Fahrenheit limit to Celsius: the default 140 gives (140 - 32) * 5 / 9 =
            // 60.
            var minTempDegF = (float)(FETTempMaxVal - 32) * (5.0f / 9.0f);
            // The voltage limit written to the header is per-cell volts times cells; with the
            // defaults, 3.6 * 3 = 10.8.
            var minVoltsVal = VoltsPerCellMinVal * NumCellsVal;

            //1011
            SensorHeader header = new SensorHeader();
            header.AddWord(Type, 1); //Display Type
            header.AddWord(Address, 1); //Sensor Id
            header.AddWord(0, 1); //Node Address
            header.AddBool(Display); //Display on Telemetry Screen

            //8 Bytes
            header.AddWord(VoltsMinAlarmType.Value,1);
            // Together with the surrounding AddWord calls, these empty bytes keep each alarm type
            // code in its position; removing one shifts every later field.
            header.AddEmptyBytes(1);
            header.AddWord(AmpsMaxAlarmType.Value, 1);
            header.AddWord(FETTempsMaxAlarmType.Value, 1);
            header.AddEmptyBytes(1);
            header.AddEmptyBytes(1);

            header.AddDWord(minVoltsVal, 100f);
            // The fixed literals 100 and 60 follow the voltage and temperature limits and do not
            // change with any property.
            header.AddDWord(100f, 100f);
            header.AddDWord(AmpsMaxVal, 100f);
            // The converted Celsius value is passed with factor 10f, while the voltage and current
            // values use 100f.
            header.AddDWord(minTempDegF, 10f);
            header.AddDWord(60f, 10f);
            header.AddDWord(Ratio, 100f);
            header.AddEmptyBytes(2);
            return header.ToArray();
        }
    }
}
