/*
 * Holds frame, hold and signal strength alarm settings for flight log data, along with an RSSI
 * unit selector. Its identity is PT_NULL, and MakeLogHeader returns null instead of bytes. As a
 * result, this configuration adds no header to a log, and any caller must allow for a null result.
 * The constructor sets thresholds of 0 for frames and holds and DefaultDBM for signal strength,
 * matching the default dBm unit.
 */
using System.Collections.Generic;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class FlightLogSensorConfiguration : ITelemetrySensorConfiguration
    {
        public bool Display { get; set; } = true;
        public int Address { get; set; }
        public int Type { get; set; }
        public float FramesMaxVal { get; set; }
        public float HoldsMaxVal { get; set; }
        public float SignalStrengthMinVal { get; set; }

        //Alarm fileName
        public string FramesMaxAlarmFileName { get; set; }
        public string HoldsMaxAlarmFileName { get; set; }
        public string SignalStrengthMinAlarmFileName { get; set; }
        //AlarmType
        public KeyValuePair<string, int> FramesMaxAlarmType { get; set; }
        public KeyValuePair<string, int> HoldsMaxAlarmType { get; set; }
        public KeyValuePair<string, int> SignalStrengthMinAlarmType { get; set; }
        //Frequency
        public KeyValuePair<string, int> FramesMaxAlarmFrequency { get; set; }
        public KeyValuePair<string, int> HoldsMaxAlarmFrequency { get; set; }
        public KeyValuePair<string, int> SignalStrengthMinAlarmFrequency { get; set; }
        //RssiUnits dbm or 0-100 
        public const int RSSI_UNITS_DBM = 0;     //dbm
        public const int RSSI_UNITS_PERCENT = 1;     //%
        public const int RSSI_UNITS_PERCENT_RANGE = 2; //%0 - 124

        /// <summary>
        /// Holds one of the RSSI_UNITS constants, starting at dBm to match the DefaultDBM threshold
        /// set in the constructor.
        /// </summary>
        public int RssiUnits { get; set; }
        public DictionaryContent FramesMaxDict { get; set; }
        public DictionaryContent HoldsMaxDict { get; set; }
        public DictionaryContent SignalStrengthMinAlarmDict { get; set; }
        


        public FlightLogSensorConfiguration()
        {
            SetIdentity(IXInterface.Constants.PacketId.PT_NULL, IXInterface.Constants.PacketId.PT_NULL);
            Display = true;

            // Frames and holds both start at 0, with voice alarms every 5 seconds.
            HoldsMaxVal = 0;
            HoldsMaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            HoldsMaxAlarmFileName = "Holds $QOS_H";
            HoldsMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            FramesMaxVal = 0;
            FramesMaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            FramesMaxAlarmFileName = "Frames $QOS_F";
            FramesMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
             
            // The default threshold is -81, taken from DefaultDBM declared at the end of the
            // class.
            SignalStrengthMinVal = DefaultDBM;
            SignalStrengthMinAlarmType = new KeyValuePair<string, int>("Voice",2);
            SignalStrengthMinAlarmFileName = "Signal Strength $SignalStrength"; 
            SignalStrengthMinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            FramesMaxDict = new DictionaryContent();
            HoldsMaxDict = new DictionaryContent();
            SignalStrengthMinAlarmDict = new DictionaryContent();

            RssiUnits = RSSI_UNITS_DBM;

        }

        public void SetIdentity(IXInterface.Constants.PacketId type, IXInterface.Constants.PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        public byte[] MakeLogHeader()
        {
            // No header is built; the null goes to the caller as is.
            return null;

        }
        /// <summary>
        /// These are declared after the methods, but as constants they are usable anywhere in the
        /// class, including the constructor above.
        /// </summary>
        public const int DefaultDBM = -81;
        public const int DefaultPercent = 84;

    }
}
