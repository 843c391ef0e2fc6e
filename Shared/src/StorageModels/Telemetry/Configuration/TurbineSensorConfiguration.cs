/*
 * Configures a turbine sensor with limits for low RPM, low pack voltage, low fuel, an engine-off
 * condition and maximum pump voltage. Each limit has an alarm type, sound file name, repeat
 * frequency and a DictionaryContent holding that file name. The constructor fills every field with
 * defaults, and MakeLogHeader serializes the identity, display flag, four alarm type values and
 * four thresholds into a byte header. Of the public constants, only MinEngineTemp is read in this
 * file.
 */
using System.Collections.Generic;
using IXInterface.Constants;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class TurbineSensorConfiguration : ITelemetrySensorConfiguration
    {
        #region Member Variables

        public const float MaxRPMValue = 10000f;

        public const float MaxPackVoltageVal = 57f;

        public const float MaxFuelVal = 20000f;

        public const float MinPumpVoltage = 0.0f;

        public const float MaxPumpVoltage = 57f;

        public const float MinFuelFlowRate = 0f;

        public const float MaxFuelFlowRate = 50f;

        public const float MinEngineTemp = 100f;

        public const float MaxEngineTemp = 800f;

        public bool Display { get; set; }

        public int Address { get; set; }

        public int Type { get; set; }

        public float MinRPMVal { get; set; }

        public float MinPackVoltageVal { get; set; }

        public float MinFuelVal { get; set; }

        public byte OffConditionVal { get; set; }

        public float MaxPumpVoltageVal { get; set; }

        public string MinRPMAlarmFileName { get; set; }

        public string MinPackVoltageAlarmFileName { get; set; }

        public string MinFuelAlarmFileName { get; set; }

        public string OffConditionAlarmFileName { get; set; }

        public string MaxPumpVoltageFileName { get; set; }

        public KeyValuePair<string, int> MinRPMAlarmType { get; set; }

        public KeyValuePair<string, int> MinPackVoltageAlarmType { get; set; }

        public KeyValuePair<string, int> MinFuelAlarmType { get; set; }

        public KeyValuePair<string, int> OffConditionAlarmType { get; set; }

        public KeyValuePair<string, int> MaxPumpVoltageAlarmType { get; set; }

        public KeyValuePair<string, int> MinRPMAlarmFrequency { get; set; }

        public KeyValuePair<string, int> MinPackVoltageAlarmFrequency { get; set; }

        public KeyValuePair<string, int> MinFuelAlarmFrequency { get; set; }

        public KeyValuePair<string, int> OffConditionAlarmFrequency { get; set; }

        public KeyValuePair<string, int> MaxPumpVoltageFrequency { get; set; }

        public DictionaryContent MinAlarmDictContent { get; set; }

        public DictionaryContent MinPackVoltDict { get; set; }

        public DictionaryContent MinFuelAlarmDict { get; set; }

        public DictionaryContent OffConditionAlarmDict { get; set; }

        public DictionaryContent MaxPumpVoltageAlarmDict { get; set; }

        #endregion

        #region Constructors

        public TurbineSensorConfiguration()
        {
            // The default identity is the turbine sensor type at the generic sensor address, and
            // SetIdentity can reassign both.
            SetIdentity(PacketId.ID_TURBINE_SENSOR, PacketId.ID_ADDR_SENSOR);
            Display = true;
            // Each alarm gets a threshold, a (string, int) type pair, a file name and a (string,
            // int) frequency pair. Only the int half of a type pair reaches the log header.
            MinRPMVal = 30000f;
            MinRPMAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MinRPMAlarmFileName = "LOW RPM";
            MinRPMAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            MinPackVoltageVal = 10f;
            MinPackVoltageAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MinPackVoltageAlarmFileName = "TURBINE BATTERY $TURBINE_packVoltage";
            MinPackVoltageAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            MinFuelVal = 200;
            MinFuelAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MinFuelAlarmFileName = "BINGO FUEL $TURBINE_RestFuelVolumeInTankML";
            MinFuelAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            OffConditionVal = 0;
            OffConditionAlarmType = new KeyValuePair<string, int>("Voice", 2);
            OffConditionAlarmFileName = "ENGINE OFF";
            OffConditionAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            // The pump-voltage alarm defaults to type value 12 rather than 2, and none of its
            // settings are written by MakeLogHeader.
            MaxPumpVoltageVal = 9.9f;
            MaxPumpVoltageAlarmType = new KeyValuePair<string, int>("None", 12);
            MaxPumpVoltageFileName = "PUMP VOLTAGE $TURBINE_pumpVoltage";
            MaxPumpVoltageFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            // These lines read the file-name properties assigned above, so they must stay after
            // them. The names are copied once, and later changes to a file-name property do not
            // update its dictionary entry.
            MinAlarmDictContent = new DictionaryContent();
            MinAlarmDictContent.IContentDict[(int)DictContent.CDC_ALARM_TYPE_FILENAME] = MinRPMAlarmFileName;
            MinPackVoltDict = new DictionaryContent();
            MinPackVoltDict.IContentDict[(int)DictContent.CDC_ALARM_TYPE_FILENAME] = MinPackVoltageAlarmFileName;
            MinFuelAlarmDict = new DictionaryContent();
            MinFuelAlarmDict.IContentDict[(int)DictContent.CDC_ALARM_TYPE_FILENAME] = MinFuelAlarmFileName;
            OffConditionAlarmDict = new DictionaryContent();
            OffConditionAlarmDict.IContentDict[(int)DictContent.CDC_ALARM_TYPE_FILENAME] = OffConditionAlarmFileName;
            MaxPumpVoltageAlarmDict = new DictionaryContent();
            MaxPumpVoltageAlarmDict.IContentDict[(int)DictContent.CDC_ALARM_TYPE_FILENAME] = MaxPumpVoltageFileName;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Set for Dynamic Sensors
        /// </summary>
        public void SetIdentity(PacketId type, PacketId address)
        {
            // Stores both enum values as ints, the form in which MakeLogHeader writes them.
            Address = (int)address;
            Type = (int)type;
        }

        /// <summary>
        /// Make Log Header
        /// </summary>
        public byte[] MakeLogHeader()
        {
            // Writes Type, Address, the constant 255 and Display, then six word slots:
            // pack-voltage alarm, RPM alarm, a zero, off-condition alarm, a zero and fuel alarm.
            // With the defaults these slots hold 2, 2, 0, 2, 0, 2.
            const byte maxStringLength = 255;
            var header = new SensorHeader();
            header.AddWord(Type, 1);
            header.AddWord(Address, 1);
            header.AddWord(maxStringLength, 1);
            header.AddBool(Display);
            header.AddWord(MinPackVoltageAlarmType.Value, 1);
            header.AddWord(MinRPMAlarmType.Value, 1);
            header.AddWord(0, 1);
            header.AddWord(OffConditionAlarmType.Value, 1);
            header.AddWord(0, 1);
            header.AddWord(MinFuelAlarmType.Value, 1);
            // The thresholds follow: pack voltage as a DWord with MinEngineTemp as the second
            // argument, RPM as a QWord, the byte off-condition value widened to int, a zero, and
            // fuel. Their defaults are 10, 30000, 0, 0 and 200.
            header.AddDWord(MinPackVoltageVal, TurbineSensorConfiguration.MinEngineTemp);
            header.AddQWord(MinRPMVal, 1f);
            header.AddDWord((int)OffConditionVal, 1);
            header.AddDWord(0, 1);
            header.AddDWord(MinFuelVal, 1f);
            // The fixed values 5000 and 352640 are written on every call whatever the
            // configuration holds, followed by two empty bytes.
            header.AddDWord(5000, 1);
            header.AddQWord(352640, 1);
            header.AddEmptyBytes(2);

            return header.ToArray();
        }
        #endregion
    }
}
