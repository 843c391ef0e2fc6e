/*
 * Holds GPS display and distance alarm settings and builds two headers: an instance log header and
 * a static one for the maximum speed statistic. The distance threshold is kept in feet and
 * converted to whole meters only when the header is written. Time offset and altitude mode are
 * configuration only; neither reaches either header.
 */
using System;
using IXInterface.Constants;

namespace Shared.StorageModels.Telemetry.Configuration
{
    using System.Collections.Generic;

    public class GpsSensorConfiguration : ITelemetrySensorConfiguration
    {
        public bool Display { get; set; }
        public int Address { get; set; }
        public int Type { get; set; }
        //format = "± hh : mm"
        public string TimeOffSet { get; set; }
        public KeyValuePair<string, int> Altitude { get; set; }
        
        // max "Battery Range" distance is 4000, and the screen 
        // shows 320 feet across.  4000' = 1220.8m.  320' = 97.54m.  conversion to int for packet is 97m.
        public float Distance { get; set; }

        public string AlarmFileName { get; set; }
        public KeyValuePair<string, int> AlarmType { get; set; }
        public KeyValuePair<string, int> AlarmFrequency { get; set; }

        public DictionaryContent GpsDictContent { get; set; }



        public GpsSensorConfiguration()
        {
            SetIdentity(PacketId.PT_GPS, PacketId.PT_GPS);
            Display = true;

            TimeOffSet = "00:00";

            Distance = 1968.0f;   //1968 ft == 600 m
            Altitude = new KeyValuePair<string, int>("AGL",1);   //1 == agl

            AlarmType = new KeyValuePair<string, int>("Voice", 2);
            AlarmFileName = "DISTANCE $GPS_distance";
            AlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);

            GpsDictContent = new DictionaryContent();
        }

        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        public byte[] MakeLogHeader()
        {
            //1011

            //meters
            int metersInt = (int)(Math.Round(0.3048 * Distance)); 

            // The default 1968 ft becomes 0.3048 * 1968 = 599.85, which Math.Round turns into 600
            // m before the cast to int.
            SensorHeader header = new SensorHeader();
            header.AddWord(Type, 1); //Display Type
            header.AddWord(Address, 1); //Sensor Id
            header.AddWord(255, 1); //Node Address
            header.AddBool(Display); //Display on Telemetry Screen

            header.AddEmptyBytes(1); //1
            header.AddWord(AlarmType.Value, 1);//2

            // Two zero DWords come before the distance in meters, which is written with factor 1.
            header.AddDWord(0, 1);//4
            header.AddDWord(0, 1);//4
            header.AddDWord(metersInt, 1); //4
            
            // 16        34ish
            header.AddEmptyBytes(2);
            // Padding of 2 plus 12 empty bytes follows the distance.
            header.AddEmptyBytes(12);
            return header.ToArray();
        }

        /// <summary>
        /// This method is static and independent of any instance. It always uses PT_MAX_SPEED as
        /// type and address and true for Display, so no configuration can hide or move the
        /// statistic.
        /// </summary>
        public static byte[] MakeStatsHeader()
        {
            SensorHeader header = new SensorHeader();
            header.AddWord((int)PacketId.PT_MAX_SPEED, 1); //Display Type
            header.AddWord((int)PacketId.PT_MAX_SPEED, 1); //Sensor Id
            header.AddWord(255, 1); //Node Address
            header.AddBool(true); //Display on Telemetry Screen
            //16
            header.AddEmptyBytes(2);
            return header.ToArray();
        }


    }
}
