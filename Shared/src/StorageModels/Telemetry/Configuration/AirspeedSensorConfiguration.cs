/*
 * Holds the airspeed sensor's alarm settings and turns them into a binary log header. The
 * constructor fills in defaults and ties both Type and Address to PacketId.Airspeed through
 * SetIdentity. MakeLogHeader then reads the current property values, converts the two limits and
 * appends them to a SensorHeader in a fixed order. Only the alarm types and converted limits reach
 * the header. The file names, frequencies and dictionary contents stay on the object.
 */
using IXInterface.Constants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class AirspeedSensorConfiguration : ITelemetrySensorConfiguration
    {
        #region Fields
        public bool Display { get; set; }
        public int Address { get; set; }
        public int Type { get; set; }
        public float MinVal { get; set; }
        public float MaxVal { get; set; }
        /// <summary>
        /// Key is the label shown for the choice and Value is its numeric enum value; MakeLogHeader
        /// writes only Value.
        /// </summary>
        public KeyValuePair<string, int> MinAlarmType { get; set; }
        public KeyValuePair<string, int> MaxAlarmType { get; set; }
        public string MinAlarmFileName { get; set; }
        public string MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> MaxAlarmFrequency { get; set; }
        public DictionaryContent MinAlarmDictContent { get; set; }
        public DictionaryContent MaxAlarmDictContent { get; set; }
        #endregion Fields
        public AirspeedSensorConfiguration()
        {

            SetIdentity(PacketId.Airspeed, PacketId.Airspeed);
            Display = true;

            MinVal = 0;

            MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            MinAlarmFileName = "AIRSPEED $AIRSPEED_airspeed";
            MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            // MaxVal is kept in the unit that MakeLogHeader converts from, so the default 150 goes
            // into the header as 241.
            MaxVal = 150.0f;
            MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            MaxAlarmFileName = "AIRSPEED $AIRSPEED_airspeed";
            MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            MinAlarmDictContent = new DictionaryContent();
            MaxAlarmDictContent = new DictionaryContent();
        }
        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }
        public byte[] MakeLogHeader()
        {
            SensorHeader Header = new SensorHeader();
            double mphToKmh = 1.609344;
            // Math.Round rounds exact halves to even before the int cast. For MaxVal 150: 1.609344
            // * 150 = 241.4016, which rounds to 241. MinVal 0 stays 0.
            int minVal = (int)Math.Round(mphToKmh * MinVal);
            int maxVal = (int)Math.Round(mphToKmh * MaxVal);

            // The sequence of Add calls fixes the header layout, so inserting or moving one call
            // shifts every field after it.
            Header.AddWord(Type, adjust: 1);
            Header.AddWord(Address, adjust: 1);   //Address 0 is GPS so have to offset
            Header.AddWord(255, adjust: 1); //Sensors that Display are hard coded to FF

            Header.AddBool(Display);
            Header.AddWord(MinAlarmType.Value, adjust: 1);
            Header.AddWord(MaxAlarmType.Value, adjust: 1);
            Header.AddEmptyBytes(2);
            Header.AddDWord(minVal, adjust: 1);
            Header.AddDWord(maxVal, adjust: 1);
            Header.AddEmptyBytes(2);  //Should be Unused Min Max Values per Spec but requires another 2 bytes of padding
            return Header.ToArray();
        }
    }
}
