/*
 * Holds minimum and maximum g-force alarm settings for the X, Y and Z axes and packs them into a
 * log header. The constructor fills each axis with the same defaults: limits of -6 and 6, voice
 * alarms every 5 seconds, an axis-specific announcement text and its own dictionaries.
 * MakeLogHeader does not write the axes in X, Y, Z order. The Z block comes first with its own
 * padding, then the X and Y alarm types together, then the X and Y limits. Filenames, frequencies
 * and dictionaries stay out of the header.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using IXInterface.Constants;
using Shared;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class GForceSensorConfiguration : ITelemetrySensorConfiguration
    {
        public bool Display { get; set; }
        public int Address { get; set; }
        public int Type { get; set; }


        public float MinZVal { get;  set; } //Z

        public float MaxZVal { get;  set; }


        public float MinXVal { get; set; } //X

        public float MaxXVal { get; set; }


        public float MinYVal { get; set; } //Y

        public float MaxYVal { get; set; }



  /// <summary>
  /// Each alarm type pairs a label with an integer code; only the Value is written to the header.
  /// </summary>
  public KeyValuePair<string, int> MinZAlarmType { get; set; }

        public KeyValuePair<string, int> MaxZAlarmType { get; set; }

        
        public KeyValuePair<string, int> MinXAlarmType { get; set; } //X

        public KeyValuePair<string, int> MaxXAlarmType { get; set; }

        
        public KeyValuePair<string, int> MinYAlarmType { get; set; } //Y

        public KeyValuePair<string, int> MaxYAlarmType { get; set; }




  public string MinZAlarmFileName { get; set; }

        public string MaxZAlarmFileName { get; set; }


        public string MinXAlarmFileName { get; set; } //X

        public string MaxXAlarmFileName { get; set; }

        
        public string MinYAlarmFileName { get; set; } //Y

        public string MaxYAlarmFileName { get; set; }



  public KeyValuePair<string, int> MinZAlarmFrequency { get; set; }

        public KeyValuePair<string, int> MaxZAlarmFrequency { get; set; }


        public KeyValuePair<string, int> MinXAlarmFrequency { get; set; } //X

        public KeyValuePair<string, int> MaxXAlarmFrequency { get; set; }


        public KeyValuePair<string, int> MinYAlarmFrequency { get; set; } //Y

        public KeyValuePair<string, int> MaxYAlarmFrequency { get; set; }


        /// <summary>
        /// There is one dictionary per limit, six in all, each created empty by the constructor.
        /// </summary>
        public DictionaryContent MinXDictContent { get; set; }
        public DictionaryContent MaxXDictContent { get; set; }
        public DictionaryContent MinYDictContent { get; set; }
        public DictionaryContent MaxYDictContent { get; set; }
        public DictionaryContent MinZDictContent { get; set; }
        public DictionaryContent MaxZDictContent { get; set; }



        public GForceSensorConfiguration()
        {
            Display = true;
            // Identity is set after Display here, but the two are independent, so the order does
            // not matter.
            SetIdentity(PacketId.PT_GFORCE, PacketId.PT_GFORCE);

            // The default range for X is -6 to 6; Y and Z below use the same values and alarm
            // settings.
            MaxXVal = 6;
            MinXVal = -6;
            MinXAlarmFileName = "G-FORCE $GFORCE_X";
            MaxXAlarmFileName = "G-FORCE $GFORCE_X";
            MinXAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            MaxXAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            MinXAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MaxXAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MinXDictContent = new DictionaryContent();
            MaxXDictContent = new DictionaryContent();


            MaxYVal = 6;
            MinYVal = -6;
            MinYAlarmFileName = "G-FORCE $GFORCE_Y";
            MaxYAlarmFileName = "G-FORCE $GFORCE_Y";
            MinYAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            MaxYAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            MinYAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MaxYAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MinYDictContent = new DictionaryContent();
            MaxYDictContent = new DictionaryContent();

            MaxZVal = 6;
            MinZVal = -6;
            MinZAlarmFileName = "G-FORCE $GFORCE_Z";
            MaxZAlarmFileName = "G-FORCE $GFORCE_Z";
            MinZAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            MaxZAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            MinZAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MaxZAlarmType = new KeyValuePair<string, int>("Voice", 2);
            MinZDictContent = new DictionaryContent();
            MaxZDictContent = new DictionaryContent();

        }

        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        public byte[] MakeLogHeader()
        {
            //48
            SensorHeader header = new SensorHeader();
            // The first four fields match every other sensor header: type, address, node address
            // 255 and Display.
            header.AddWord(Type, 1); //Display Type
            header.AddWord(Address, 1); //Sensor Id
            header.AddWord(255, 1); //Node Address
            header.AddBool(Display); //Display on Telemetry Screen

            //12
            header.AddWord(MinZAlarmType.Value, 1);
            header.AddWord(MaxZAlarmType.Value, 1);
            // The Z section is framed by 2 empty bytes before and after its two limits.
            header.AddEmptyBytes(2);
            // All six limits use factor 100f, so any change to the factor must be made on every
            // AddDWord line in this method.
            header.AddDWord(MinZVal, 100f);
            header.AddDWord(MaxZVal, 100f);
            header.AddEmptyBytes(2);
            
            // The X and Y alarm types follow in min X, max X, min Y, max Y order, matching the
            // order of the limits written next.
            header.AddWord(MinXAlarmType.Value, 1);
            header.AddWord(MaxXAlarmType.Value, 1);
            header.AddWord(MinYAlarmType.Value, 1);
            header.AddWord(MaxYAlarmType.Value, 1);

            header.AddDWord(MinXVal, 100f);
            header.AddDWord(MaxXVal, 100f);
            header.AddDWord(MinYVal, 100f);
            header.AddDWord(MaxYVal, 100f);
            // No trailing padding is added after the Y limits, unlike most sensors in these files.
            return header.ToArray();
        }
    }
}
