/*
 * Holds RPM sensor settings: minimum and maximum RPM alarms, each with a type, text and interval,
 * plus a Ratio, a pole setting and two empty DictionaryContent objects. The constructor sets the
 * identity and then the defaults. MakeLogHeader packs the identity, poles, display flag, both
 * alarm types, Ratio and both limits into bytes, and leaves out the alarm texts and frequencies.
 */
using IXInterface.Constants;
using Obderex.Toolbox.StorageInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class RpmSensorConfiguration : ITelemetrySensorConfiguration
    {
        /// <summary>
        /// These are static and writable rather than const. The constructor copies them into MinVal
        /// and MaxVal, so changing them affects only instances created afterwards, starting from 0
        /// and 10000.
        /// </summary>
        public static float DefaultMinValue = 0;

        public static float DefaultMaxValue = 10000;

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

        public float Ratio { get; set; }

        public KeyValuePair<string, int> Poles { get; set; }

        public DictionaryContent MinAlarmDict { get; set; }

        public DictionaryContent MaxAlarmDict { get; set; }

        public RpmSensorConfiguration()
        {
            SetIdentity(PacketId.RPM, PacketId.RPM);

            Display = true;

            MinVal = DefaultMinValue;
            MinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MinAlarmFileName = "RPM $RPM";
            MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            MaxVal = DefaultMaxValue;
            MaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MaxAlarmFileName = "RPM $RPM";
            MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            // Ratio defaults to 1 and is packed ahead of the two limits in the header.
            Ratio = 1;
            MinAlarmDict = new DictionaryContent();
            MaxAlarmDict = new DictionaryContent();

            // Poles defaults to the pair ("Inh", 0), and its Value 0 is what MakeLogHeader packs
            // in the third field.
            Poles = new KeyValuePair<string, int>("Inh", 0);
        }

        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        /// <summary>
        /// Unlike the LiPo and PowerBox headers, the third word carries Poles.Value instead of 255.
        /// Ratio passes 100 as the second argument and the limits pass 1. Each Add call supplies
        /// the next field, so the call order fixes the layout.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            var header = new SensorHeader();

            header.AddWord(Type, 1); //sensor type
            header.AddWord(Address, 1); //sensor address
            header.AddWord(Poles.Value, 1);// sensor poles
            header.AddBool(Display); // display_3 on OSD
            header.AddWord(MinAlarmType.Value, 1); //rpm1_alarm1_type
            header.AddWord(MaxAlarmType.Value, 1); //rpm1_alarm2_type
            header.AddDWord(Ratio, 100);  //rpm1_mag_setting
            header.AddDWord(MinVal, 1); //rpm1_min_setting
            header.AddDWord(MaxVal, 1); //rpm1_max_setting
            header.AddEmptyBytes(2);    //diagnostic file pos, reserved
            return header.ToArray();
        }
    }
}
