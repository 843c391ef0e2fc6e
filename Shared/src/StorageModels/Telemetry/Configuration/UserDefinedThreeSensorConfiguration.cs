/*
 * Holds the configuration for a user-defined sensor logged under PacketId.UD3_Log. It has two
 * signed fields, three unsigned fields and one 32-bit signed field. Each field has its own name
 * and limits, and for both the minimum and maximum alarm its own alarm type, alarm file name,
 * frequency and dictionary content. The constructor gives every group defaults, and MakeLogHeader
 * turns the current state into a header. That header carries the identity words, the Display flag,
 * the 32-bit field's limits and alarm types, and the sensor name. The other five fields' settings
 * are held here but not written by it.
 */
using IXInterface.Constants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class UserDefinedThreeSensorConfiguration : ITelemetrySensorConfiguration
    {
        #region fields
        public bool Display { get; set; }
        public int Address { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Starts as an empty string so a new instance already has a name to write. MakeLogHeader
        /// also replaces null with an empty string before writing it.
        /// </summary>
        public string SensorName { get; set; } = string.Empty;
        /// <summary>
        /// Each field group repeats the same set of properties: a display name, minimum and maximum
        /// limits, and, for each limit, an alarm type, an alarm file name, an alarm frequency and a
        /// dictionary content.
        /// </summary>
        public string SField1Name { get; set; }
        public float SField1MinVal { get; set; }
        public float SField1MaxVal { get; set; }
        /// <summary>
        /// Key holds the label for the choice and Value its numeric enum value. Value is the half
        /// that gets written into a header.
        /// </summary>
        public KeyValuePair<string, int> SField1MinAlarmType { get; set; }
        public KeyValuePair<string, int> SField1MaxAlarmType { get; set; }
        public DictionaryContent SField1MinDictContent { get; set; }
        public DictionaryContent SField1MaxDictContent { get; set; }
        public string SField1MinAlarmFileName { get; set; }
        public string SField1MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> SField1MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> SField1MaxAlarmFrequency { get; set; }
        public string SField2Name { get; set; }
        public float SField2MinVal { get; set; }
        public float SField2MaxVal { get; set; }
        public KeyValuePair<string, int> SField2MinAlarmType { get; set; }
        public KeyValuePair<string, int> SField2MaxAlarmType { get; set; }
        public string SField2MinAlarmFileName { get; set; }
        public string SField2MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> SField2MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> SField2MaxAlarmFrequency { get; set; }
        public DictionaryContent SField2MinDictContent { get; set; }
        public DictionaryContent SField2MaxDictContent { get; set; }
        public string UField1Name { get; set; }
        public float UField1MinVal { get; set; }
        public float UField1MaxVal { get; set; }
        public KeyValuePair<string, int> UField1MinAlarmType { get; set; }
        public KeyValuePair<string, int> UField1MaxAlarmType { get; set; }
        public string UField1MinAlarmFileName { get; set; }
        public string UField1MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> UField1MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> UField1MaxAlarmFrequency { get; set; }
        public DictionaryContent UField1MinDictContent { get; set; }
        public DictionaryContent UField1MaxDictContent { get; set; }
        public string UField2Name { get; set; }
        public float UField2MinVal { get; set; }
        public float UField2MaxVal { get; set; }
        public KeyValuePair<string, int> UField2MinAlarmType { get; set; }
        public KeyValuePair<string, int> UField2MaxAlarmType { get; set; }
        public string UField2MinAlarmFileName { get; set; }
        public string UField2MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> UField2MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> UField2MaxAlarmFrequency { get; set; }
        public DictionaryContent UField2MinDictContent { get; set; }
        public DictionaryContent UField2MaxDictContent { get; set; }
        public string UField3Name { get; set; }
        public float UField3MinVal { get; set; }
        public float UField3MaxVal { get; set; }
        public KeyValuePair<string, int> UField3MinAlarmType { get; set; }
        public KeyValuePair<string, int> UField3MaxAlarmType { get; set; }
        public string UField3MinAlarmFileName { get; set; }
        public string UField3MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> UField3MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> UField3MaxAlarmFrequency { get; set; }
        public DictionaryContent UField3MinDictContent { get; set; }
        public DictionaryContent UField3MaxDictContent { get; set; }
        /// <summary>
        /// The 32-bit signed field is the only group whose limits and alarm types MakeLogHeader
        /// writes.
        /// </summary>
        public string S32FieldName { get; set; }
        public float S32FieldMinVal { get; set; }
        public float S32FieldMaxVal { get; set; }
        public KeyValuePair<string, int> S32FieldMinAlarmType { get; set; }
        public KeyValuePair<string, int> S32FieldMaxAlarmType { get; set; }
        public string S32FieldMinAlarmFileName { get; set; }
        public string S32FieldMaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> S32FieldMinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> S32FieldMaxAlarmFrequency { get; set; }
        public DictionaryContent S32FieldMinDictContent { get; set; }
        public DictionaryContent S32FieldMaxDictContent { get; set; }

        #endregion fields

        #region constructors
        public UserDefinedThreeSensorConfiguration()
        {
            // Display defaults to true, and Type and Address both take PacketId.UD3_Log.
            // SetIdentity can be called later to change them.
            Display = true;
            SetIdentity(PacketId.UD3_Log, PacketId.UD3_Log);

            SField1Name = "Signed 1";
            // Signed fields default to a range of -10 to 10, and unsigned fields to 0 to 10.
            SField1MinVal = -10;
            SField1MaxVal = 10;
            // Both limits of a field share one alarm file name. These names use the $UD3_ prefix,
            // while UserDefinedTwoSensorConfiguration uses $UD2_ for the matching fields.
            SField1MinAlarmFileName = "$UD3_sField1";
            SField1MaxAlarmFileName = "$UD3_sField1";
            // Every alarm type defaults to Voice and every frequency to 5 Sec. Each is stored as a
            // label/value pair built from the Models enums.
            SField1MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField1MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField1MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            SField1MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            // Each limit is given its own newly constructed DictionaryContent.
            SField1MinDictContent = new DictionaryContent();
            SField1MaxDictContent = new DictionaryContent();

            SField2Name = "Signed 2";
            SField2MinVal = -10;
            SField2MaxVal = 10;
            SField2MinAlarmFileName = "$UD3_sField2";
            SField2MaxAlarmFileName = "$UD3_sField2";
            SField2MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField2MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField2MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            SField2MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            SField2MinDictContent = new DictionaryContent();
            SField2MaxDictContent = new DictionaryContent();

            UField1Name = "Unsigned 1";
            UField1MinVal = 0;
            UField1MaxVal = 10;
            UField1MinAlarmFileName = "$UD3_uField1";
            UField1MaxAlarmFileName = "$UD3_uField1";
            UField1MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField1MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField1MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField1MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField1MinDictContent = new DictionaryContent();
            UField1MaxDictContent = new DictionaryContent();

            UField2Name = "Unsigned 2";
            UField2MinVal = 0;
            UField2MaxVal = 10;
            UField2MinAlarmFileName = "$UD3_uField2";
            UField2MaxAlarmFileName = "$UD3_uField2";
            UField2MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField2MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField2MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField2MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField2MinDictContent = new DictionaryContent();
            UField2MaxDictContent = new DictionaryContent();

            UField3Name = "Unsigned 3";
            UField3MinVal = 0;
            UField3MaxVal = 10;
            UField3MinAlarmFileName = "$UD3_uField3";
            UField3MaxAlarmFileName = "$UD3_uField3";
            UField3MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField3MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField3MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField3MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField3MinDictContent = new DictionaryContent();
            UField3MaxDictContent = new DictionaryContent();

            S32FieldName = "32-bit Signed";
            // These 32-bit signed defaults of -10 and 10 are the only limits set in this
            // constructor that reach the header.
            S32FieldMinVal = -10;
            S32FieldMaxVal = 10;
            S32FieldMinAlarmFileName = "$UD3_s32Field";
            S32FieldMaxAlarmFileName = "$UD3_s32Field";
            S32FieldMinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            S32FieldMaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            S32FieldMinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            S32FieldMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            S32FieldMinDictContent = new DictionaryContent();
            S32FieldMaxDictContent = new DictionaryContent();
        }
        #endregion constructors

        /// <summary>
        /// Both values are stored as plain int casts of the enum. The constructor passes the same
        /// PacketId for both, but a caller may pass different ones.
        /// </summary>
        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        public byte[] MakeLogHeader()
        {
            SensorHeader Header = new SensorHeader();
            // Replacing null here also changes the property itself, so SensorName is an empty
            // string after any header has been built.
            if (SensorName == null)
            {
                SensorName = string.Empty;
            }


            // The sequence of Add calls fixes the header layout, so inserting or moving one call
            // shifts every field after it.
            Header.AddWord(Type, adjust: 1);
            Header.AddWord(Address, adjust: 1);   //Address 0 is GPS so have to offset
            Header.AddWord(255, adjust: 1); //Sensors that Display are hard coded to FF

            Header.AddBool(Display);
            // The float limits go through AddQWord, whereas UserDefinedTwoSensorConfiguration
            // writes its limits with AddDWord. With the defaults, -10 and 10 are passed.
            Header.AddQWord(S32FieldMinVal, adjust: 1);
            Header.AddQWord(S32FieldMaxVal, adjust: 1);
            // Only the Value half of each alarm-type pair is written; the Key label is not stored
            // in the header.
            Header.AddWord(S32FieldMinAlarmType.Value, adjust: 1);
            Header.AddWord(S32FieldMaxAlarmType.Value, adjust: 1);
            // The name is passed to AddString with a length of 12, whatever the length of
            // SensorName.
            Header.AddString(SensorName, 12); //This is the "title."
            // Two trailing empty bytes close the header, as in every header built in these
            // classes.
            Header.AddEmptyBytes(2);
            return Header.ToArray();
        }
    }
}
