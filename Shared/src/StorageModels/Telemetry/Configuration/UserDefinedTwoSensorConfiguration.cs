/*
 * Holds the configuration for a user-defined sensor logged under PacketId.UD2_Log. It has two
 * signed fields, three unsigned fields and one 32-bit unsigned field, each with its own name and
 * limits. For both the minimum and maximum alarm, each field also has an alarm type, alarm file
 * name, frequency and dictionary content. The constructor gives every group defaults, and
 * MakeLogHeader turns the current state into a header. That header carries the identity words, the
 * Display flag, the limits and alarm types of the first signed and first unsigned field, and the
 * sensor name. The remaining fields, including the 32-bit one, are held here but not written by
 * it.
 */
using IXInterface.Constants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class UserDefinedTwoSensorConfiguration : ITelemetrySensorConfiguration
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
        public DictionaryContent SField1MinAlarmDict { get; set; }
        public DictionaryContent SField1MaxAlarmDict { get; set; }
        public string SField1MinAlarmFileName { get; set; }
        public string SField1MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> SField1MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> SField1MaxAlarmFrequency { get; set; }
        /// <summary>
        /// The second signed field's settings are kept on the object, but MakeLogHeader does not
        /// write them.
        /// </summary>
        public string SField2Name { get; set; }
        public float SField2MinVal { get; set; }
        public float SField2MaxVal { get; set; }
        public KeyValuePair<string, int> SField2MinAlarmType { get; set; }
        public KeyValuePair<string, int> SField2MaxAlarmType { get; set; }
        public string SField2MinAlarmFileName { get; set; }
        public string SField2MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> SField2MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> SField2MaxAlarmFrequency { get; set; }
        public DictionaryContent SField2MinAlarmDict { get; set; }
        public DictionaryContent SField2MaxAlarmDict { get; set; }
        public string UField1Name { get; set; }
        public float UField1MinVal { get; set; }
        public float UField1MaxVal { get; set; }
        public KeyValuePair<string, int> UField1MinAlarmType { get; set; }
        public KeyValuePair<string, int> UField1MaxAlarmType { get; set; }
        public string UField1MinAlarmFileName { get; set; }
        public string UField1MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> UField1MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> UField1MaxAlarmFrequency { get; set; }
        public DictionaryContent UField1MinAlarmDict { get; set; }
        public DictionaryContent UField1MaxAlarmDict { get; set; }
        public string UField2Name { get; set; }
        public float UField2MinVal { get; set; }
        public float UField2MaxVal { get; set; }
        public KeyValuePair<string, int> UField2MinAlarmType { get; set; }
        public KeyValuePair<string, int> UField2MaxAlarmType { get; set; }
        public string UField2MinAlarmFileName { get; set; }
        public string UField2MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> UField2MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> UField2MaxAlarmFrequency { get; set; }
        public DictionaryContent UField2MinAlarmDict { get; set; }
        public DictionaryContent UField2MaxAlarmDict { get; set; }
        public string UField3Name { get; set; }
        public float UField3MinVal { get; set; }
        public float UField3MaxVal { get; set; }
        public KeyValuePair<string, int> UField3MinAlarmType { get; set; }
        public KeyValuePair<string, int> UField3MaxAlarmType { get; set; }
        public string UField3MinAlarmFileName { get; set; }
        public string UField3MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> UField3MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> UField3MaxAlarmFrequency { get; set; }
        public DictionaryContent UField3MinAlarmDict { get; set; }
        public DictionaryContent UField3MaxAlarmDict { get; set; }
        /// <summary>
        /// The 32-bit unsigned field is configured like the others, but its limits and alarm types
        /// do not reach the header built below.
        /// </summary>
        public string U32FieldName { get; set; }
        public float U32FieldMinVal { get; set; }
        public float U32FieldMaxVal { get; set; }
        public KeyValuePair<string, int> U32FieldMinAlarmType { get; set; }
        public KeyValuePair<string, int> U32FieldMaxAlarmType { get; set; }
        public string U32FieldMinAlarmFileName { get; set; }
        public string U32FieldMaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> U32FieldMinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> U32FieldMaxAlarmFrequency { get; set; }
        public DictionaryContent U32FieldMinAlarmDict { get; set; }
        public DictionaryContent U32FieldMaxAlarmDict { get; set; }

        #endregion fields

        #region constructors
        public UserDefinedTwoSensorConfiguration()
        {
            // Display defaults to true, and Type and Address both take PacketId.UD2_Log.
            // SetIdentity can be called later to change them.
            Display = true;
            SetIdentity(PacketId.UD2_Log, PacketId.UD2_Log);

            SField1Name = "Signed 1";
            // Signed fields default to a range of -10 to 10. Unsigned fields, including the 32-bit
            // one, default to 0 to 10.
            SField1MinVal = -10;
            SField1MaxVal = 10;
            // Both limits of a field share one alarm file name. These names use the $UD2_ prefix,
            // while UserDefinedThreeSensorConfiguration uses $UD3_ for the matching fields.
            SField1MinAlarmFileName = "$UD2_sField1";
            SField1MaxAlarmFileName = "$UD2_sField1";
            // Every alarm type defaults to Voice and every frequency to 5 Sec. Each is stored as a
            // label/value pair built from the Models enums.
            SField1MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField1MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField1MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            SField1MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            // Each limit is given its own newly constructed DictionaryContent.
            SField1MinAlarmDict = new DictionaryContent();
            SField1MaxAlarmDict = new DictionaryContent();

            SField2Name = "Signed 2";
            SField2MinVal = -10;
            SField2MaxVal = 10;
            SField2MinAlarmFileName = "$UD2_sField2";
            SField2MaxAlarmFileName = "$UD2_sField2";
            SField2MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField2MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField2MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            SField2MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            SField2MinAlarmDict = new DictionaryContent();
            SField2MaxAlarmDict = new DictionaryContent();

            UField1Name = "Unsigned 1";
            UField1MinVal = 0;
            UField1MaxVal = 10;
            UField1MinAlarmFileName = "$UD2_uField1";
            UField1MaxAlarmFileName = "$UD2_uField1";
            UField1MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField1MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField1MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField1MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField1MinAlarmDict = new DictionaryContent();
            UField1MaxAlarmDict = new DictionaryContent();

            UField2Name = "Unsigned 2";
            UField2MinVal = 0;
            UField2MaxVal = 10;
            UField2MinAlarmFileName = "$UD2_uField2";
            UField2MaxAlarmFileName = "$UD2_uField2";
            UField2MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField2MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField2MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField2MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField2MinAlarmDict = new DictionaryContent();
            UField2MaxAlarmDict = new DictionaryContent();

            UField3Name = "Unsigned 3";
            UField3MinVal = 0;
            UField3MaxVal = 10;
            UField3MinAlarmFileName = "$UD2_uField3";
            UField3MaxAlarmFileName = "$UD2_uField3";
            UField3MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField3MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField3MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField3MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField3MinAlarmDict = new DictionaryContent();
            UField3MaxAlarmDict = new DictionaryContent();

            U32FieldName = "32-bit Unsigned";
            // Although set like the other groups, these 32-bit defaults are not part of the header
            // MakeLogHeader produces.
            U32FieldMinVal = 0;
            U32FieldMaxVal = 10;
            U32FieldMinAlarmFileName = "$UD2_u32Field";
            U32FieldMaxAlarmFileName = "$UD2_u32Field";
            U32FieldMinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            U32FieldMaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            U32FieldMinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            U32FieldMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            U32FieldMinAlarmDict = new DictionaryContent();
            U32FieldMaxAlarmDict = new DictionaryContent();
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
            // The four limits are written first, all through AddDWord: signed minimum and maximum,
            // then unsigned minimum and maximum. With the defaults, -10, 10, 0 and 10 are passed
            // in that order.
            Header.AddDWord(SField1MinVal, adjust: 1);
            Header.AddDWord(SField1MaxVal, adjust: 1);
            Header.AddDWord(UField1MinVal, adjust: 1);
            Header.AddDWord(UField1MaxVal, adjust: 1);
            // The alarm types follow in the same field order as the limits above. Only the Value
            // half of each pair is written.
            Header.AddWord(SField1MinAlarmType.Value, adjust: 1);
            Header.AddWord(SField1MaxAlarmType.Value, adjust: 1);
            Header.AddWord(UField1MinAlarmType.Value, adjust: 1);
            Header.AddWord(UField1MaxAlarmType.Value, adjust: 1);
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
