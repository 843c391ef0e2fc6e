/*
 * Holds the saved settings of the pack voltage sensor and turns them into the fixed-layout header
 * that opens a log for it. The constructor makes the sensor shown and sets both its type and its
 * address to the voltage packet id. It gives the low and the high alarm the same voice type, file
 * name and frequency, while LipoVal and the two limits stay at their defaults until set.
 * MakeLogHeader reads only the identity, the display flag, the alarm type values and the two
 * limits, so the file names, frequencies, LipoVal and dictionaries never reach the header.
 */
using System.Collections.Generic;
using IXInterface.Constants;

namespace Shared.StorageModels.Telemetry.Configuration
{
    /// <summary>
    /// Pack voltage sensor with a low and a high alarm; LipoVal is the cell count picked on the
    /// settings screen.
    /// </summary>
    public class VoltSensorConfiguration : ITelemetrySensorConfiguration
    {
        #region Constructors

        public VoltSensorConfiguration()
        {
            Display = true;
            // Type and address are both the voltage packet id; because SetIdentity stores them as
            // ints, a later call changes what the header's first two words hold.
            SetIdentity(PacketId.Voltage, PacketId.Voltage);
            MinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MinAlarmFileName = "VOLTAGE $RPM_volts";
            MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            MaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MaxAlarmFileName = "VOLTAGE $RPM_volts";
            MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            MinDictionary = new DictionaryContent();
            MaxDictonary = new DictionaryContent();
        }
        #endregion

        #region Member Variables

        public bool Display { get; set; }

        public int Address { get; set; }

        public int Type { get; set; }

        public KeyValuePair<string, int> LipoVal { get; set; }

        public float MinVal { get; set; }

        public float MaxVal { get; set; }

        public KeyValuePair<string, int> MinAlarmType { get; set; }

        public KeyValuePair<string, int> MaxAlarmType { get; set; }

        public string MinAlarmFileName { get; set; }

        public string MaxAlarmFileName { get; set; }

        public KeyValuePair<string, int> MinAlarmFrequency { get; set; }

        public KeyValuePair<string, int> MaxAlarmFrequency { get; set; }

        public DictionaryContent MinDictionary { get; set; }

        public DictionaryContent MaxDictonary { get; set; }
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
        /// Same layout as the temperature sensor; the limits are written in tenths of a volt.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            var header = new SensorHeader();
            header.AddWord(Type, adjust: 1);
            header.AddWord(Address, adjust: 1);
            // A constant 255 fills the third word, and no property feeds it.
            header.AddWord(255, adjust: 1);
            header.AddBool(Display);
            // Only the integer Value of each alarm pair is written, never its label, so two pairs
            // with equal values give the same header bytes.
            header.AddWord(MinAlarmType.Value, adjust: 1);
            header.AddWord(MaxAlarmType.Value, adjust: 1);
            // The steps append in sequence, so their order and the two-byte gaps fix every field's
            // offset; moving or dropping one step shifts all the fields after it.
            header.AddEmptyBytes(2);
            header.AddDWord(MinVal, adjust: 10f);
            header.AddDWord(MaxVal, adjust: 10f);
            header.AddEmptyBytes(2);

            return header.ToArray();
        }
        #endregion
    }
}
