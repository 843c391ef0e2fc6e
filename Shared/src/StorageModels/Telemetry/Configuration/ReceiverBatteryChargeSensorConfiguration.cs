/*
 * Holds the settings of a receiver battery pack sensor with two channels, A and B. Each channel
 * has maximum current, maximum capacity and minimum voltage alarms, and there are three PowerSafe
 * alerts for voltage A, voltage B and receiver voltage. Every alarm has a type, an announcement
 * text and a repeat interval, and nine DictionaryContent objects are created empty. The
 * constructor sets the identity, turns the PowerSafe alerts off and fills in defaults.
 * MakeLogHeader packs the identity, the display flag, the channel A alarm types and the limits of
 * both channels into bytes. It leaves out the PowerSafe settings, the channel B alarm types and
 * all frequencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXInterface.Constants;
using Obderex.Toolbox.StorageInterfaces;
using Shared.ViewModels;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class ReceiverBatteryChargeSensorConfiguration : ITelemetrySensorConfiguration
    {
        /// <summary>
        /// These are fixed bounds for both channels. Only the opposite limit of each measure can be
        /// set per instance.
        /// </summary>
        public const float AmpsMinVal_A = 0;

        public const float CapacityMinVal_A = 0;

        public const float VoltsMaxVal_A = 57;

        public const float AmpsMinVal_B = 0;

        public const float CapacityMinVal_B = 0;

        public const float VoltsMaxVal_B = 57;

        public bool Display { get; set; }

        public int Address { get; set; }

        public int Type { get; set; }

        // PowerSafe Alerts Settings
        // Voltage A
        public bool PowerSafeAlertsVoltageA { get; set; }
        /// <summary>
        /// Each PowerSafe alert has an enable flag plus its own alarm type, text and interval. None
        /// of these PowerSafe settings reach MakeLogHeader.
        /// </summary>
        public string PowerSafeAlertsVoltageAAlarmFileName { get; set; }
        public KeyValuePair<string, int> PowerSafeAlertsVoltageAAlarmType { get; set; }
        public KeyValuePair<string, int> PowerSafeAlertsVoltageAAlarmFrequency { get; set; }
        // Voltage B
        public bool PowerSafeAlertsVoltageB { get; set; }
        public string PowerSafeAlertsVoltageBAlarmFileName { get; set; }
        public KeyValuePair<string, int> PowerSafeAlertsVoltageBAlarmType { get; set; }
        public KeyValuePair<string, int> PowerSafeAlertsVoltageBAlarmFrequency { get; set; }
        // Rx Voltage
        public bool PowerSafeAlertsRxVoltage { get; set; }
        public string PowerSafeAlertsRxVoltageAlarmFileName { get; set; }
        public KeyValuePair<string, int> PowerSafeAlertsRxVoltageAlarmType { get; set; }
        public KeyValuePair<string, int> PowerSafeAlertsRxVoltageAlarmFrequency { get; set; }

        //General settings
        public float AmpsMaxVal_A { get; set; }

        /// <summary>
        /// Channels A and B each have their own settable limits. Both default to 6 for current, 500
        /// for capacity and 5.5 for voltage.
        /// </summary>
        public float CapacityMaxVal_A { get; set; }

        public float VoltsMinVal_A { get; set; }

        public string AmpsAlarmFileName_A { get; set; }

        public string CapacityAlarmFileName_A { get; set; }

        public string VoltsAlarmFileName_A { get; set; }

        public KeyValuePair<string, int> AmpsAlarmType_A { get; set; }

        public KeyValuePair<string, int> CapacityAlarmType_A { get; set; }

        public KeyValuePair<string, int> VoltsAlarmType_A { get; set; }

        public KeyValuePair<string, int> AmpsAlarmFrequency_A { get; set; }

        public KeyValuePair<string, int> CapacityAlarmFrequency_A { get; set; }

        public KeyValuePair<string, int> VoltsAlarmFrequency_A { get; set; }

        //General settings
        public float AmpsMaxVal_B { get; set; }

        public float CapacityMaxVal_B { get; set; }

        public float VoltsMinVal_B { get; set; }

        public string AmpsAlarmFileName_B { get; set; }

        public string CapacityAlarmFileName_B { get; set; }

        public string VoltsAlarmFileName_B { get; set; }

        public KeyValuePair<string, int> AmpsAlarmType_B { get; set; }

        public KeyValuePair<string, int> CapacityAlarmType_B { get; set; }

        public KeyValuePair<string, int> VoltsAlarmType_B { get; set; }

        public KeyValuePair<string, int> AmpsAlarmFrequency_B { get; set; }

        public KeyValuePair<string, int> CapacityAlarmFrequency_B { get; set; }

        public KeyValuePair<string, int> VoltsAlarmFrequency_B { get; set; }

        /// <summary>
        /// Nine DictionaryContent objects, all created empty by the constructor and none used by
        /// MakeLogHeader. PowerSafeVoltageDict and PowerSafeAlertsVoltageDict are separate objects.
        /// </summary>
        public DictionaryContent AmpsAlarmTypeA_Dict { get; set; }
        public DictionaryContent CapacityAlarmTypeA_Dict { get; set; }
        public DictionaryContent VoltsAlarmTypeA_Dict { get; set; }
        public DictionaryContent AmpsAlarmTypeB_Dict { get; set; }
        public DictionaryContent CapacityAlarmTypeB_Dict { get; set; }
        public DictionaryContent VoltsAlarmTypeB_Dict { get; set; }
        public DictionaryContent PowerSafeVoltageDict { get; set; }
        public DictionaryContent PowerSafeAlertsVoltageDict { get; set; }
        public DictionaryContent PowerSafeAlertsRxVoltageDict { get; set; }

        public ReceiverBatteryChargeSensorConfiguration()
        {
            // Both Type and Address come from the RxPACK packet id.
            SetIdentity(PacketId.RxPACK, PacketId.RxPACK);

            Display = true;

            // The PowerSafe alerts start disabled, but their types, texts and intervals still get
            // defaults below.
            PowerSafeAlertsRxVoltage = false;
            PowerSafeAlertsVoltageA = false;
            PowerSafeAlertsVoltageB = false;

            PowerSafeAlertsVoltageAAlarmType = new KeyValuePair<string, int>("Voice", 2);
            PowerSafeAlertsVoltageAAlarmFileName = "Battery 1 is Over Voltage";
            PowerSafeAlertsVoltageAAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            PowerSafeAlertsVoltageBAlarmType = new KeyValuePair<string, int>("Voice", 2);
            PowerSafeAlertsVoltageBAlarmFileName = "Battery 2 is Over Voltage";
            PowerSafeAlertsVoltageBAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            PowerSafeAlertsRxVoltageAlarmType = new KeyValuePair<string, int>("Voice", 2);
            PowerSafeAlertsRxVoltageAlarmFileName = "Remote Power Failure";
            PowerSafeAlertsRxVoltageAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            
            //General Settings
            AmpsMaxVal_A = 6;
            AmpsAlarmType_A = new KeyValuePair<string, int>("Voice", 2);
            AmpsAlarmFileName_A = "RECEIVER CAPACITY CHANNEL 1 $RxPACK_current_A";
            AmpsAlarmFrequency_A = new KeyValuePair<string, int>("5 Sec", 2);

            CapacityMaxVal_A = 500;
            CapacityAlarmType_A = new KeyValuePair<string, int>("Voice", 2);
            CapacityAlarmFileName_A = "RECEIVER CAPACITY CHANNEL 1 $RxPACK_chargeUsed_A";
            CapacityAlarmFrequency_A = new KeyValuePair<string, int>("5 Sec", 2);

            VoltsMinVal_A = 5.5f;
            VoltsAlarmType_A = new KeyValuePair<string, int>("Voice", 2);
            VoltsAlarmFileName_A = "RECEIVER CAPACITY CHANNEL 1 $RxPACK_volts_A";
            VoltsAlarmFrequency_A = new KeyValuePair<string, int>("5 Sec", 2);

            //General Settings
            AmpsMaxVal_B = 6;
            AmpsAlarmType_B = new KeyValuePair<string, int>("Voice", 2);
            AmpsAlarmFileName_B = "RECEIVER CAPACITY CHANNEL 2 $RxPACK_current_B";
            AmpsAlarmFrequency_B = new KeyValuePair<string, int>("5 Sec", 2);

            CapacityMaxVal_B = 500;
            CapacityAlarmType_B = new KeyValuePair<string, int>("Voice", 2);
            CapacityAlarmFileName_B = "RECEIVER CAPACITY CHANNEL 2 $RxPACK_chargeUsed_B";
            CapacityAlarmFrequency_B = new KeyValuePair<string, int>("5 Sec", 2);

            VoltsMinVal_B = 5.5f;
            VoltsAlarmType_B = new KeyValuePair<string, int>("Voice", 2);
            VoltsAlarmFileName_B = "RECEIVER CAPACITY CHANNEL 2 $RxPACK_volts_B";
            VoltsAlarmFrequency_B = new KeyValuePair<string, int>("5 Sec", 2);

            AmpsAlarmTypeA_Dict = new DictionaryContent();
            CapacityAlarmTypeA_Dict = new DictionaryContent();
            VoltsAlarmTypeA_Dict = new DictionaryContent();

            AmpsAlarmTypeB_Dict = new DictionaryContent();
            CapacityAlarmTypeB_Dict = new DictionaryContent();
            VoltsAlarmTypeB_Dict = new DictionaryContent();
            PowerSafeVoltageDict = new DictionaryContent();
            PowerSafeAlertsVoltageDict = new DictionaryContent();
            PowerSafeAlertsRxVoltageDict = new DictionaryContent();
        }

        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        /// <summary>
        /// Packs a fixed sequence of fields from the current property values. Each Add call
        /// supplies the next field, so reordering or inserting one shifts all later fields.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            var header = new SensorHeader();

            header.AddWord(Type, 1); //sensor type
            header.AddWord(Address, 1); //sensor address
            header.AddWord(255, 1); // whether the sensor use number as max or min
            header.AddBool(Display); //rxpack_enable	Number, 1 if the battery should be displayed, 0 otherwise.		
            header.AddWord(AmpsAlarmType_A.Value, 1); //ampsAlarm1Type	switch, Value is the alarm type of amps alarm 1		
            header.AddWord(CapacityAlarmType_A.Value, 1); // capacityAlarm1Type	switch, Value is the alarm type of capacity alarm 1		
            // Only channel A's three alarm types are packed; the channel B types have no slot in
            // the header.
            header.AddWord(VoltsAlarmType_A.Value, 1); // volts_min_a_bccTyp	Number, Value is the alarm type of volts alarm 1 only
            header.AddEmptyBytes(1);   //radio_batt_pos	Number, Always zero now. This used to be the radio battery.
            // The limits follow in A/B pairs: volts, then capacity, then amps. Volts and amps pass
            // 100 as the second argument, while capacity passes 1.
            header.AddDWord(VoltsMinVal_A, 100); //volts_min_a_bccVal Number, Value of volts alarm 1 only
            header.AddDWord(VoltsMinVal_B, 100); //volts_min_b_bccVal Number, Value of volts alarm 2, unused
            header.AddDWord(CapacityMaxVal_A, 1); //capacityAlarm1MaxVal	Number, Value of capacty alarm 1		
            header.AddDWord(CapacityMaxVal_B, 1); //capacityAlarm2MaxVal Number, Value of capacity alarm 2, unused
            header.AddDWord(AmpsMaxVal_A, 100);//ampsAlarm1MaxVal	Number, Value of amps alarm 1
            header.AddDWord(AmpsMaxVal_B, 100);//ampsAlarm2MaxVal	Number, Value of amps alarm 2, unused	
            // Two trailing empty blocks, of 2 and then 4 bytes, close the header.
            header.AddEmptyBytes(2); //chargerPack_currentMax_A	Number, unused
            header.AddEmptyBytes(4); //chargerPack_currentMax_B	Number, unused
            return header.ToArray();
        }
    }
}
