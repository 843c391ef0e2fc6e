/*
 * Describes a temperature sensor: a display flag, low and high alarm limits, and for each limit an
 * alarm type, sound file name and repeat frequency, all defaulted in the constructor.
 * MakeLogHeader packs the identity, display flag, the alarm type values and both limits into a
 * byte header.
 */
using System.Collections.Generic;
using IXInterface.Constants;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class TemperatureSensorConfiguration : ITelemetrySensorConfiguration
    {
        #region Constructors

        public TemperatureSensorConfiguration()
        {
            Display = true;
            // Defaults to the first temperature sensor's type and address, and SetIdentity can
            // point an instance at another address later.
            SetIdentity(PacketId.ID_TEMPERATURE_SENSOR, PacketId.ID_ADDR_TELEMETRY_TEMPERATURE_SENSOR_1);
            MinVal = 0;
            MinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MinAlarmFileName = "TEMPERATURE $RPM_temperature";
            MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            MaxVal = 150;
            MaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MaxAlarmFileName = "TEMPERATURE $RPM_temperature";
            MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            // On a fresh instance both dictionaries are still null at this point, so every
            // constructor call creates both.
            if (MinDictContent == null)
            {
                MinDictContent = new DictionaryContent();
            }
            if (MaXDictContent == null)
            {
                MaXDictContent = new DictionaryContent();
            }
        }
        #endregion

        #region Member Variables

        public bool Display { get; set; }

        public int Address { get; set; }

        public int Type { get; set; }

        public float MinVal { get; set; }

        public float MaxVal { get; set; }

        public KeyValuePair<string, int> MinAlarmType { get; set; }

        public KeyValuePair<string, int> MaxAlarmType { get; set; }

        public string MinAlarmFileName { get; set; }

        public string MaxAlarmFileName { get; set; }

        public KeyValuePair<string, int> MinAlarmFrequency { get; set; }

        public KeyValuePair<string, int> MaxAlarmFrequency { get; set; }

        public DictionaryContent MinDictContent { get; set; }

        public DictionaryContent MaXDictContent { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Set for Dynamic Sensors
        /// </summary>
        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        /// <summary>
        /// Writes Type, Address, the constant 255 and Display first. Then it writes only the int
        /// Value of each alarm type pair (the string Key is not written), two empty bytes, the min
        /// and max limits, and two more empty bytes. With the defaults, both alarm values are 2 and
        /// the limits are 0 and 150.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            const byte maxStringLength = 255;
            var header = new SensorHeader();
            header.AddWord(Type, 1);
            header.AddWord(Address, 1);
            header.AddWord(maxStringLength, 1);
            header.AddBool(Display);
            header.AddWord(MinAlarmType.Value, 1);
            header.AddWord(MaxAlarmType.Value, 1);
            header.AddEmptyBytes(2);
            header.AddDWord(MinVal, 1f);
            header.AddDWord(MaxVal, 1f);
            header.AddEmptyBytes(2);

            return header.ToArray();
        }
        #endregion
    }
}
