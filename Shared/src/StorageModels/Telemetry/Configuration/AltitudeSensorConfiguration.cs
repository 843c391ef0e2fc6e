/*
 * Holds the altitude sensor's alarm settings and turns them into a binary log header. The
 * constructor sets defaults and ties Type and Address to PacketId.Altitude through SetIdentity.
 * MakeLogHeader converts the current MinVal and MaxVal, then appends the identity, the Display
 * flag, both alarm types and the converted limits in a fixed order. The alarm file names,
 * frequencies and dictionary contents are kept on the object and are not written by it.
 */
using IXInterface.Constants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class AltitudeSensorConfiguration : ITelemetrySensorConfiguration
    {
        #region Fields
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
        public DictionaryContent MinAlarmDict { get; set; }
        public DictionaryContent MaxAlarmDict { get; set; }
        #endregion Fields
        public AltitudeSensorConfiguration()
        {

            SetIdentity(PacketId.Altitude, PacketId.Altitude);

            Display = true;

            MinVal = 0;
            MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            MinAlarmFileName = "ALTITUDE $Altitude";
            MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);

            // The default MaxVal of 400 goes into the header as 122 after conversion.
            MaxVal = 400;
            MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            MaxAlarmFileName = "ALTITUDE $Altitude";
            MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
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
            SensorHeader Header = new SensorHeader();
            double feetToMeters = 0.3048;
            // For MaxVal 400: 0.3048 * 400 = 121.92, which rounds to 122. MinVal 0 stays 0. Exact
            // halves round to even under Math.Round's default before the int cast.
            int minVal = (int)Math.Round(feetToMeters * MinVal);
            int maxVal = (int)Math.Round(feetToMeters * MaxVal);

            // The sequence of Add calls fixes the header layout, so inserting or moving one call
            // shifts every field after it.
            Header.AddWord(Type, adjust: 1);
            Header.AddWord(Address, adjust: 1);   //Address 0 is GPS so have to offset
            Header.AddWord(255, adjust: 1); //Sensors that Display are hard coded to FF

            Header.AddBool(Display);
            // Only the Value half of each alarm-type pair is written; the Key label stays on the
            // object.
            Header.AddWord(MinAlarmType.Value, adjust: 1);
            Header.AddWord(MaxAlarmType.Value, adjust: 1);
            Header.AddEmptyBytes(2);
            // The converted limits are passed with adjust 10, while the airspeed header passes 1
            // for its limits.
            Header.AddDWord(minVal, adjust: 10);
            Header.AddDWord(maxVal, adjust: 10);
            Header.AddEmptyBytes(2);  //Should be Unused Min Max Values per Spec but requires another 2 bytes of padding
            return Header.ToArray();
        }
    }
}
