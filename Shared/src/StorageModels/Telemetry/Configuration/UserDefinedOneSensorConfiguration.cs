/*
 * Holds display, range and alarm settings for a user-defined sensor with three signed and four
 * unsigned fields, and writes a fixed-layout log header for it. The constructor fills every field
 * with defaults and sets type and address to the same packet id through SetIdentity. Each field
 * has its own name, limits, alarm types, file names, repeat frequencies and prompt dictionaries.
 * Only the first signed and first unsigned field reach the header. MakeLogHeader writes them
 * through SensorHeader in a fixed order.
 */
using System.Collections.Generic;
using IXInterface.Constants;

namespace Shared.StorageModels.Telemetry.Configuration
{
    /// <summary>
    /// Settings for the user-defined sensor with three signed and four unsigned 16-bit fields.
    /// The first signed field keeps its prompt dictionaries in SFieldMinAlarmDict and
    /// SFieldMaxAlarmDict.
    /// </summary>
    public class UserDefinedOneSensorConfiguration : ITelemetrySensorConfiguration
    {
        #region fields
        /// <summary>
        /// Written into the log header as a bool right after the identity words.
        /// </summary>
        public bool Display { get; set; }
        /// <summary>
        /// Holds a PacketId value as int; SetIdentity writes it together with Type.
        /// </summary>
        public int Address { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Starts empty, and MakeLogHeader also turns a null back into empty before writing it.
        /// </summary>
        public string SensorName { get; set; } = string.Empty;
        public string SField1Name { get; set; }
        /// <summary>
        /// Only SField1 and UField1 limits go into the log header, each through AddDWord.
        /// </summary>
        public float SField1MinVal { get; set; }
        public float SField1MaxVal { get; set; }
        /// <summary>
        /// A pair of display label and enum value; only the Value is written to the log header.
        /// </summary>
        public KeyValuePair<string, int> SField1MinAlarmType { get; set; }
        public KeyValuePair<string, int> SField1MaxAlarmType { get; set; }
        /// <summary>
        /// Defaults to a per-field token that the min and max alarms share.
        /// </summary>
        public string SField1MinAlarmFileName { get; set; }
        public string SField1MaxAlarmFileName { get; set; }
        /// <summary>
        /// Label and enum value of the alarm repeat; the default is the Sec5 value labelled "5
        /// Sec".
        /// </summary>
        public KeyValuePair<string, int> SField1MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> SField1MaxAlarmFrequency { get; set; }
        /// <summary>
        /// One dictionary per limit, each starting as a new empty DictionaryContent.
        /// </summary>
        public DictionaryContent SFieldMinAlarmDict { get; set; }
        public DictionaryContent SFieldMaxAlarmDict { get; set; }
        /// <summary>
        /// Fields 2 and 3 carry the same set of settings as field 1, but none of them reaches the
        /// log header.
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
        public string SField3Name { get; set; }
        public float SField3MinVal { get; set; }
        public float SField3MaxVal { get; set; }
        public KeyValuePair<string, int> SField3MinAlarmType { get; set; }
        public KeyValuePair<string, int> SField3MaxAlarmType { get; set; }
        public string SField3MinAlarmFileName { get; set; }
        public string SField3MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> SField3MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> SField3MaxAlarmFrequency { get; set; }
        public DictionaryContent SField3MinAlarmDict { get; set; }
        public DictionaryContent SField3MaxAlarmDict { get; set; }
        /// <summary>
        /// The unsigned fields mirror the signed ones; UField1 is the only one written to the log
        /// header.
        /// </summary>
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
        /// The last field: four unsigned against three signed.
        /// </summary>
        public string UField4Name { get; set; }
        public float UField4MinVal { get; set; }
        public float UField4MaxVal { get; set; }
        public KeyValuePair<string, int> UField4MinAlarmType { get; set; }
        public KeyValuePair<string, int> UField4MaxAlarmType { get; set; }
        public string UField4MinAlarmFileName { get; set; }
        public string UField4MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> UField4MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> UField4MaxAlarmFrequency { get; set; }
        public DictionaryContent UField4MinAlarmDict { get; set; }
        public DictionaryContent UField4MaxAlarmDict { get; set; }

        #endregion fields

        #region constructors
        /// <summary>
        /// Every field starts with Voice alarms repeating every 5 seconds; signed fields default to
        /// -10 to 10 and unsigned fields to 0 to 10.
        /// </summary>
        public UserDefinedOneSensorConfiguration()
        {
            // Shown by default; this flag is the bool written into the header.
            Display = true;
            // Both values are User_16su, so the header's first two words carry the same id.
            SetIdentity(PacketId.User_16su, PacketId.User_16su);

            SField1Name = "Signed 1";
            SField1MinVal = -10;
            SField1MaxVal = 10;
            // Both limits of a field share one file name; each field uses its own token.
            SField1MinAlarmFileName = "$UD1_sField1";
            SField1MaxAlarmFileName = "$UD1_sField1";
            SField1MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField1MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField1MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            SField1MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            // Field 1's dictionaries live in SFieldMin/MaxAlarmDict; the other fields use names
            // with their number.
            SFieldMinAlarmDict = new DictionaryContent();
            SFieldMaxAlarmDict = new DictionaryContent();

            SField2Name = "Signed 2";
            SField2MinVal = -10;
            SField2MaxVal = 10;
            SField2MinAlarmFileName = "$UD1_sField2";
            SField2MaxAlarmFileName = "$UD1_sField2";
            SField2MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField2MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField2MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            SField2MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            SField2MinAlarmDict = new DictionaryContent();
            SField2MaxAlarmDict = new DictionaryContent();

            SField3Name = "Signed 3";
            SField3MinVal = -10;
            SField3MaxVal = 10;
            SField3MinAlarmFileName = "$UD1_sField3";
            SField3MaxAlarmFileName = "$UD1_sField3";
            SField3MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField3MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            SField3MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            SField3MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            SField3MinAlarmDict = new DictionaryContent();
            SField3MaxAlarmDict = new DictionaryContent();

            UField1Name = "Unsigned 1";
            // Unsigned minimums start at 0, while signed ones start at -10.
            UField1MinVal = 0;
            UField1MaxVal = 10;
            UField1MinAlarmFileName = "$UD1_uField1";
            UField1MaxAlarmFileName = "$UD1_uField1";
            UField1MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField1MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField1MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField1MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField1MinAlarmDict = new DictionaryContent();
            UField1MaxAlarmDict = new DictionaryContent();

            UField2Name = "Unsigned 2";
            UField2MinVal = 0;
            UField2MaxVal = 10;
            UField2MinAlarmFileName = "$UD1_uField2";
            UField2MaxAlarmFileName = "$UD1_uField2";
            UField2MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField2MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField2MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField2MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField2MinAlarmDict = new DictionaryContent();
            UField2MaxAlarmDict = new DictionaryContent();

            UField3Name = "Unsigned 3";
            UField3MinVal = 0;
            UField3MaxVal = 10;
            UField3MinAlarmFileName = "$UD1_uField3";
            UField3MaxAlarmFileName = "$UD1_uField3";
            UField3MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField3MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField3MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField3MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField3MinAlarmDict = new DictionaryContent();
            UField3MaxAlarmDict = new DictionaryContent();

            UField4Name = "Unsigned 4";
            UField4MinVal = 0;
            UField4MaxVal = 10;
            UField4MinAlarmFileName = "$UD1_uField4";
            UField4MaxAlarmFileName = "$UD1_uField4";
            UField4MinAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField4MaxAlarmType = new KeyValuePair<string, int>("Voice", (int)Models.AlarmType.Voice);
            UField4MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField4MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", (int)Models.AlarmFrequency.Sec5);
            UField4MinAlarmDict = new DictionaryContent();
            UField4MaxAlarmDict = new DictionaryContent();
        }
        #endregion constructors

        #region Public Methods

        /// <summary>
        /// Set for Dynamic Sensors
        /// </summary>
        public void SetIdentity(PacketId type, PacketId address)
        {
            // Stored as the enum's integer value; MakeLogHeader writes it as the second word.
            Address = (int)address;
            Type = (int)type;
        }

        /// <summary>
        /// Same layout as the UD2 sensor: the first signed and first unsigned limits, their alarm
        /// kinds, then the title.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            // A new SensorHeader is made on each call, and values are laid out in call order. The
            // order below is the header layout, so reordering these calls changes the bytes.
            SensorHeader Header = new SensorHeader();
            // A null name is replaced with empty, and the replacement stays on the object, so this
            // call can change SensorName.
            if (SensorName == null)
            {
                SensorName = string.Empty;
            }

            // The header opens with type, address and a constant 255, each passed with adjust 1.
            Header.AddWord(Type, adjust: 1);
            Header.AddWord(Address, adjust: 1);
            Header.AddWord(255, adjust: 1);

            // Display sits between the three identity words and the limits.
            Header.AddBool(Display);
            // Limits go in this order: signed-1 min, signed-1 max, unsigned-1 min, unsigned-1 max.
            // With the defaults that writes -10, 10, 0 and 10.
            Header.AddDWord(SField1MinVal, adjust: 1);
            Header.AddDWord(SField1MaxVal, adjust: 1);
            Header.AddDWord(UField1MinVal, adjust: 1);
            Header.AddDWord(UField1MaxVal, adjust: 1);
            // Alarm types follow the same signed-then-unsigned, min-then-max order. With the
            // defaults, the Voice value is written four times.
            Header.AddWord(SField1MinAlarmType.Value, adjust: 1);
            Header.AddWord(SField1MaxAlarmType.Value, adjust: 1);
            Header.AddWord(UField1MinAlarmType.Value, adjust: 1);
            Header.AddWord(UField1MaxAlarmType.Value, adjust: 1);
            // The sensor name is passed with a width of 12.
            Header.AddString(SensorName, 12);
            // Two empty bytes close the header after the name.
            Header.AddEmptyBytes(2);
            return Header.ToArray();
        }
        #endregion
    }
}
