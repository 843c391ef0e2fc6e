/*
 * Orders telemetry sensor types for display by a fixed priority. GetPriority gives each sensor its
 * rank from _screenOrderMap, or a rank above every mapped one. SortList uses those ranks as
 * dictionary keys, sorts the keys and rebuilds the list, so lower numbers come first and repeated
 * sensors collapse into one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.StorageModels.Telemetry;
namespace AirWare.UI.Util
{
    public class SensorPriority
    {
        /// <summary>
        /// Screen position per sensor type, 0 first. Every value from 0 to 35 appears once, so no
        /// two mapped sensors share a priority. A new entry needs an unused number; otherwise
        /// SortList keeps only the first of the two sensors with that priority.
        /// </summary>
        private static Dictionary<TelemetrySensor.SensorType, int> _screenOrderMap = new Dictionary<TelemetrySensor.SensorType, int>
        {
            //Order in Mobile Screen
            {TelemetrySensor.SensorType.ESCCurrent, 0},
            {TelemetrySensor.SensorType.Throttle,1 },
            {TelemetrySensor.SensorType.Pitch,2 },
            {TelemetrySensor.SensorType.Rudder,3 },
            {TelemetrySensor.SensorType.Aileron,4 },
            {TelemetrySensor.SensorType.Voltage,5 },
            {TelemetrySensor.SensorType.TemperatureInCelsius,6 },
            {TelemetrySensor.SensorType.Rpm,7 },
            {TelemetrySensor.SensorType.AirspeedInKmh,8 },
            {TelemetrySensor.SensorType.Current,9 },
            {TelemetrySensor.SensorType.AltitudeInM,10 },
            {TelemetrySensor.SensorType.BatteryActualCapacity,11 },
            {TelemetrySensor.SensorType.ESCRPM,12 },
            {TelemetrySensor.SensorType.ESCRPM2,13 },
            {TelemetrySensor.SensorType.ESCRPM3,14 },
            {TelemetrySensor.SensorType.ESCRPM4,15 },
            {TelemetrySensor.SensorType.BatteryActualCapacityFP,16 },
            {TelemetrySensor.SensorType.TxRSSI,17 },
            {TelemetrySensor.SensorType.RxRSSI,18 },
            {TelemetrySensor.SensorType.MainBattTemp,19 },
            {TelemetrySensor.SensorType.IntBattTemp,20 },
            {TelemetrySensor.SensorType.RxBackup,21 },
            {TelemetrySensor.SensorType.TurbineInRpm,22 },
            {TelemetrySensor.SensorType.Elevator,23 },
            {TelemetrySensor.SensorType.Flap,24 },
            {TelemetrySensor.SensorType.Options,25 },
            {TelemetrySensor.SensorType.RXTemperatureInCelsius,26 },
            {TelemetrySensor.SensorType.GPSPosition,27 },
            {TelemetrySensor.SensorType.Mix1,28 },
            {TelemetrySensor.SensorType.Mix2,29 },
            {TelemetrySensor.SensorType.TotalConsumption,30 },
            {TelemetrySensor.SensorType.Gear,31 },
            {TelemetrySensor.SensorType.BatteryCapacity,32 },
            {TelemetrySensor.SensorType.Current2,33 },
            {TelemetrySensor.SensorType.MinCellVoltage,34 },
            {TelemetrySensor.SensorType.Aux1,35 }

        };
        /// <summary>
        /// Sensors absent from the map get 100 on by their sensor code, which places them after
        /// every mapped sensor (the highest mapped value is 35) and keeps each sensor's priority its
        /// own.
        /// </summary>
        public static int GetPriority(TelemetrySensor.SensorType sensor)
        {
            // Default for sensors not in the map: a sensor whose enum value is 40 gets 140.
            int priority = 100 + (int)sensor;
            if (_screenOrderMap.ContainsKey(sensor))
            {
                priority = _screenOrderMap[sensor];
            }
            return priority;
        }

        /// <summary>
        /// Returns the sensors ordered by priority. Priorities serve as dictionary keys, so a
        /// sensor listed twice is returned once. A null list lands in the catch and yields an
        /// empty list.
        /// </summary>
        public static List<TelemetrySensor.SensorType> SortList(List<TelemetrySensor.SensorType> inList)
        {
            Dictionary<int, TelemetrySensor.SensorType> dictSensors = new Dictionary<int, TelemetrySensor.SensorType>();
            try
            {
                // Entries added before an exception stay in dictSensors and are still returned,
                // sorted.
                for (int i = 0; i < inList.Count; i++)
                {
                    // TryAdd keeps the first sensor for a priority and ignores later ones:
                    // [Voltage, ESCCurrent, Voltage] yields only the keys 5 and 0.
                    dictSensors.TryAdd(GetPriority(inList[i]), inList[i]);
                }
            }
            catch(Exception)
            {

            }
            var keyList = dictSensors.Keys.ToList();
            // Ascending keys give screen order: the keys 5 and 0 above produce [ESCCurrent,
            // Voltage].
            keyList.Sort();
            List<TelemetrySensor.SensorType> sortedList = new List<TelemetrySensor.SensorType>();
            foreach (var key in keyList)
            {
                sortedList.Add(dictSensors[key]);
            }
            return sortedList;

        }
    }
}
