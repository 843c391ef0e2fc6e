/*
 * Holds the settings of a PowerBox sensor with two batteries: a voltage value and a capacity value
 * per battery, each with an alarm type, announcement text, repeat interval and a
 * DictionaryContent. The constructor sets the identity, fills in defaults and seeds each
 * dictionary with its announcement text under key 2. MakeLogHeader packs the identity, the display
 * flag and the four alarm types into bytes. The voltage and capacity values and the frequencies
 * are not written there.
 */
using IXInterface.Constants;
using Obderex.Toolbox.StorageInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class PowerBoxSensorConfiguration : ITelemetrySensorConfiguration
    {
        /// <summary>
        /// These are fixed bounds shared by every instance. The editable per-battery values start
        /// at 0 in the constructor.
        /// </summary>
        public const float Voltage1MaxVal = 57;

        public const float Voltage2MaxVal = 57;

        public const float Capacity1MinVal = 0;

        public const float Capacity2MinVal = 0;

        public bool Display { get; set; }

        public int Address { get; set; }

        public int Type { get; set; }

        public float Voltage1Val { get; set; }

        public float Voltage2Val { get; set; }

        public float Capacity1Val { get; set; }

        public float Capacity2Val { get; set; }

        public string Voltage1AlarmFileName { get; set; }

        public string Voltage2AlarmFileName { get; set; }

        public string Capacity1AlarmFileName { get; set; }

        public string Capacity2AlarmFileName { get; set; }

        public KeyValuePair<string, int> Voltage1AlarmType { get; set; }

        public KeyValuePair<string, int> Voltage2AlarmType { get; set; }

        public KeyValuePair<string, int> Capacity1AlarmType { get; set; }

        public KeyValuePair<string, int> Capacity2AlarmType { get; set; }

        public KeyValuePair<string, int> Voltage1AlarmFrequency { get; set; }

        public KeyValuePair<string, int> Voltage2AlarmFrequency { get; set; }

        public KeyValuePair<string, int> Capacity1AlarmFrequency { get; set; }

        public KeyValuePair<string, int> Capacity2AlarmFrequency { get; set; }

        public DictionaryContent Volt1Dict { get; set; }

        public DictionaryContent Volt2Dict { get; set; }

        public DictionaryContent Capacity1Dict { get; set; }

        public DictionaryContent Capacity2Dict { get; set; }

        public PowerBoxSensorConfiguration()
        {
            // Both Type and Address come from the PowerBox packet id.
            SetIdentity(PacketId.PowerBox, PacketId.PowerBox);

            Display = true;

            Voltage1Val = 0;
            Voltage1AlarmType = new KeyValuePair<string, int>("Voice", 2);
            Voltage1AlarmFileName = "POWERBOX BATTERY 1 $POWERBOX_volt1";
            Voltage1AlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            Volt1Dict = new DictionaryContent();
            // The dictionary stores the text as it is at construction time, so assigning
            // Voltage1AlarmFileName later does not update this entry. Key 2 is the same number as
            // the Value of the default "Voice" alarm type.
            Volt1Dict.IContentDict[2] = Voltage1AlarmFileName;

            Voltage2Val = 0;
            Voltage2AlarmType = new KeyValuePair<string, int>("Voice", 2);
            Voltage2AlarmFileName = "POWERBOX BATTERY 2 $POWERBOX_volt2";
            Voltage2AlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            Volt2Dict = new DictionaryContent();
            // Seeded the same way as battery 1, under the same key 2.
            Volt2Dict.IContentDict[2] = Voltage2AlarmFileName;

            Capacity1Val = 0;
            Capacity1AlarmType = new KeyValuePair<string, int>("Voice", 2);
            Capacity1AlarmFileName = "POWERBOX $POWERBOX_capacity1";
            Capacity1AlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            Capacity1Dict = new DictionaryContent();
            // Capacity texts are seeded under key 2 as well, copied from the text just assigned.
            Capacity1Dict.IContentDict[2] = Capacity1AlarmFileName;

            Capacity2Val = 0;
            Capacity2AlarmType = new KeyValuePair<string, int>("Voice", 2);
            Capacity2AlarmFileName = "POWERBOX $POWERBOX_capacity2";
            Capacity2AlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            Capacity2Dict = new DictionaryContent();
            Capacity2Dict.IContentDict[2] = Capacity2AlarmFileName;
        }

        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        /// <summary>
        /// Packs the header from the current property values. Each Add call supplies the next
        /// field, so changing the call order changes the layout.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            var header = new SensorHeader();
            header.AddWord(Type, 1); //sensor type
            header.AddWord(Address, 1); //sensor address
            header.AddWord(255, 1); // whether the sensor use number as max or min
            header.AddBool(Display); //power box, batch1_enable Number, This field indicates whether the battery 1 sensor is enabled in telemetry.   size 2  
            header.AddWord(Voltage1AlarmType.Value, 1); //power box, batch1_enable, Value is battery1 alarm type   size 2
            header.AddWord(Voltage2AlarmType.Value, 1); // power box, batch2_enable, Value is battery2 alarm type   size 2

            header.AddWord(Capacity1AlarmType.Value, 1); //capAlarmType, This represents the alarm type for capacity 1
            header.AddWord(Capacity2AlarmType.Value, 1); // capAlarm2Type, This represents the alarm type for capacity 2
            // After the alarm types come two empty 2-byte fields. None of the voltage or capacity
            // values is packed.
            header.AddEmptyBytes(2);
            header.AddEmptyBytes(2);
            return header.ToArray();
        }

    }
}
