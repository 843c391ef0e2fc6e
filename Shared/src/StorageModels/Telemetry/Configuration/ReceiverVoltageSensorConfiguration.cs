/*
 * Holds minimum and maximum receiver voltage alarm settings, each with an alarm type, announcement
 * text, repeat interval and an empty DictionaryContent, all given defaults by the constructor.
 * Unlike the other sensor configurations in this namespace, it packs no log header.
 */
using System;
using System.Collections.Generic;
using IXInterface.Constants;
using Obderex.Toolbox.StorageInterfaces;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class ReceiverVoltageSensorConfiguration : ITelemetrySensorConfiguration
    {
        public int Address { get; set; }

        public int Type { get; set; }

        public float RXVoltMinVal { get; set; }

        public float RXVoltMaxVal { get; set; }

        public string RXVoltMinAlarmFileName { get; set; }

        public string RXVoltMaxAlarmFileName { get; set; }

        public KeyValuePair<string, int> RXVoltMinAlarmType { get; set; }

        public KeyValuePair<string, int> RXVoltMaxAlarmType { get; set; }

        public KeyValuePair<string, int> RXVoltMinAlarmFrequency { get; set; }

        public KeyValuePair<string, int> RXVoltMaxAlarmFrequency { get; set; }

        public DictionaryContent RxVoltMinAlarmDict { get; set; }



        public DictionaryContent RxVoltMaxAlarmDict { get; set; }

        /// <summary>
        /// The initializer and the constructor both set Display to true.
        /// </summary>
        public bool Display { get; set; } = true;

        public ReceiverVoltageSensorConfiguration()
        {
            // Both Type and Address come from the RxVOLT packet id.
            SetIdentity(PacketId.RxVOLT, PacketId.RxVOLT);

            Display = true;

            // The defaults are 4.3 for the lower limit and 8.1 for the upper limit, and both
            // alarms share one announcement text.
            RXVoltMinVal = 4.3f;
            RXVoltMinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            RXVoltMinAlarmFileName = "Receiver $RxVoltage";
            RXVoltMinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            RXVoltMaxVal = 8.1f;
            RXVoltMaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            RXVoltMaxAlarmFileName = "Receiver $RxVoltage";
            RXVoltMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            RxVoltMinAlarmDict = new DictionaryContent();
            RxVoltMaxAlarmDict = new DictionaryContent();
        }

        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        /// <summary>
        /// Returns null instead of a byte array, so any caller that uses the header must check for
        /// null before reading its length or bytes.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            return null;
        }
    }
}
