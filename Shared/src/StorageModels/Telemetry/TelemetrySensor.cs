/*
 * Translates between three ways of naming a telemetry sensor: the numeric SensorType code, the
 * configuration class that holds its settings, and a display name. Two static tables hold the
 * mappings. ConfigurationTypeLookup goes from code to configuration class, and NameLookup goes
 * from configuration class to name. The reverse lookups scan those same tables with First and
 * return the first match they find. GetNameForSensorType chains the two forward tables. Because
 * several codes share one class and many enum names are aliases of a single value, a round trip
 * from code to name and back can end on a different code than it started from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.StorageModels.Telemetry.Configuration;

namespace Shared.StorageModels.Telemetry
{
    /// <summary>
    /// Holds only read-only tables and stateless lookups. Each method either returns a mapped value
    /// or throws; none substitutes a default for an unknown input.
    /// </summary>
    public static class TelemetrySensor
    {
        /// <summary>
        /// The display names are also used for reverse lookup by GetConfigurationTypeForName, so
        /// each name must stay unique. Renaming one breaks stored names that match it.
        /// </summary>
        private static readonly Dictionary<Type, string> NameLookup =
            new Dictionary<Type, string>
                {
                    {typeof (EmptySensorConfiguration), "Empty"},
                    {typeof (RpmSensorConfiguration), "RPM"},
                    {typeof (VoltSensorConfiguration), "Volts"},
                    {typeof (TemperatureSensorConfiguration), "Temperature"},
                    {typeof (AmperageSensorConfiguration), "Amps"},
                    {typeof (PowerBoxSensorConfiguration), "PowerBox"},
                    {typeof (AirspeedSensorConfiguration), "Airspeed"},
                    {typeof (AltitudeSensorConfiguration), "Altitude"},
                    {typeof (VarioSensorConfiguration), "Vario"},
                    {typeof (GForceSensorConfiguration), "GForce"},
                    {typeof (TurbineSensorConfiguration), "Turbine"},
                    {typeof (GpsSensorConfiguration), "GPS"},
                    {typeof (ElectronicSpeedControlSensorConfiguration), "ESC"},
                    {typeof (ReceiverBatteryChargeSensorConfiguration), "Rx Pack mAh"},
                    {typeof (As3xSensorConfiguration), "AS3X"},
                    {typeof (FlightBatteryChargeSensorConfiguration), "Flight Pack mAh"},
                    {typeof (Alpha6SensorConfiguration), "Alpha-6™"},
                    {typeof (GyroscopeSensorConfiguration), "Gyroscope"},
                    {typeof (UserDefinedOneSensorConfiguration), "userDef1"},
                    {typeof (UserDefinedTwoSensorConfiguration), "userDef2"},
                    {typeof (UserDefinedThreeSensorConfiguration), "userDef3"},
                    {typeof (UserDefinedFourSensorConfiguration), "userDef4"},
                    {typeof (LiPoMonitor6CellSensorConfiguration), "6S LiPoMon"},
                    {typeof (LiPoMonitor14CellSensorConfiguration), "14S LiPoMon"},
                    {typeof (TextGeneratorSensorConfiguration), "Text Gen"},
                    {typeof (ReceiverVoltageSensorConfiguration), "Rx V"},
                    {typeof (FlightLogSensorConfiguration), "Flight Log"},
                    {typeof (SmartBatterySensorConfiguration), "Smart Battery"},
                    {typeof (SmartRxBatterySensorConfiguration), "Smart RX Battery"}
                };

        /// <summary>
        /// Several sensor types map to one configuration type, for example the four Battery_*
        /// types. Some map to null, which means the type has no configuration. Vtx has no entry, so
        /// looking it up throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<SensorType,Type> ConfigurationTypeLookup =
            new Dictionary<SensorType, Type>
                {
                    {SensorType.Nodata, typeof (EmptySensorConfiguration)},
                    {SensorType.Voltage, typeof (VoltSensorConfiguration)},
                    {SensorType.Temperature, typeof (TemperatureSensorConfiguration)},
                    {SensorType.Amps, typeof (AmperageSensorConfiguration)},
                    {SensorType.Fprx, null},
                    {SensorType.Pbox, typeof (PowerBoxSensorConfiguration)},
                    {SensorType.Laptimer, null},
                    {SensorType.Textgen, typeof (TextGeneratorSensorConfiguration)},
                    {SensorType.Airspeed, typeof (AirspeedSensorConfiguration)},
                    {SensorType.Altitude, typeof (AltitudeSensorConfiguration)},
                    {SensorType.Gmeter, typeof (GForceSensorConfiguration)},
                    {SensorType.Jetcat, typeof (TurbineSensorConfiguration)},
                    {SensorType.GPS, typeof (GpsSensorConfiguration)},
                    {SensorType.Gps_loc, null},
                    {SensorType.Gps_stats, null},
                    {SensorType.Rx_mah, typeof (ReceiverBatteryChargeSensorConfiguration)},
                    {SensorType.Jetcat_2, null},
                    {SensorType.Gyro, typeof (GyroscopeSensorConfiguration)},
                    {SensorType.As3x_legacygain, typeof (As3xSensorConfiguration)},
                    {SensorType.Esc, typeof (ElectronicSpeedControlSensorConfiguration)},
                    {SensorType.Fuel, null},
                    {SensorType.Alpha6, typeof (Alpha6SensorConfiguration)},
                    {SensorType.Fp_mah, typeof (FlightBatteryChargeSensorConfiguration)},
                    {SensorType.Lipomon, typeof (LiPoMonitor6CellSensorConfiguration)},
                    {SensorType.Lipomon_14, typeof (LiPoMonitor14CellSensorConfiguration)},
                    {SensorType.Vario_s, typeof (VarioSensorConfiguration)},
                    {SensorType.Battery_Cells, typeof (SmartBatterySensorConfiguration)},
                    {SensorType.Battery_Id, typeof (SmartBatterySensorConfiguration)},
                    {SensorType.Battery_Limits, typeof (SmartBatterySensorConfiguration)},
                    {SensorType.Battery_Realtime, typeof (SmartBatterySensorConfiguration)},
                    {SensorType.User_16su, typeof (UserDefinedOneSensorConfiguration)},
                    {SensorType.User_16su32u, typeof (UserDefinedTwoSensorConfiguration)},
                    {SensorType.User_16su32s, typeof (UserDefinedThreeSensorConfiguration)},
                    {SensorType.User_16u32su, typeof (UserDefinedFourSensorConfiguration)},
                    {SensorType.Ahrs, null},
                    {SensorType.Framedata, null},
                    {SensorType.Rpm, typeof (RpmSensorConfiguration)},
                    {SensorType.Qos, null},
                    {SensorType.RxV, typeof (ReceiverVoltageSensorConfiguration)},
                    {SensorType.FlightLog, typeof (FlightLogSensorConfiguration)},
                    {SensorType.RXBattery_Cells, typeof (SmartRxBatterySensorConfiguration)},
                    {SensorType.RXBattery_Id, typeof (SmartRxBatterySensorConfiguration)},
                    {SensorType.RXBattery_Limits, typeof (SmartRxBatterySensorConfiguration)},
                    {SensorType.RXBattery_Realtime, typeof (SmartRxBatterySensorConfiguration)},
                };

        /// <summary>
        /// The numeric values are the sensor type codes. 25 and 33 are not used. Never renumber
        /// these values.
        /// </summary>
        public enum SensorType
        {
            /// <summary>
            /// Every member from here to RXBattery_Realtime except Vtx has a
            /// ConfigurationTypeLookup entry, so these are the only values
            /// GetConfigurationTypeForSensorType can resolve. Any value of 47 or above, or a cast
            /// int such as 25, throws KeyNotFoundException there.
            /// </summary>
            Nodata = 0,
            Voltage = 1,
            Temperature = 2,
            Amps = 3,
            Fprx = 4,
            Pbox = 5,
            Laptimer = 6,
            Textgen = 7,
            Airspeed = 8,
            Altitude = 9,
            Gmeter = 10,
            Jetcat = 11,
            Gps_loc = 12,
            Gps_stats = 13,
            Rx_mah = 14,
            Jetcat_2 = 15,
            Gyro = 16,
            As3x_legacygain = 17,
            Esc = 18,
            Fuel = 19,
            Alpha6 = 20,
            Fp_mah = 21,
            Lipomon = 22,
            Lipomon_14 = 23,
            Vario_s = 24,
            User_16su = 26,
            User_16su32u = 27,
            User_16su32s = 28,
            User_16u32su = 29,
            Ahrs = 30,
            Framedata = 31,
            Rpm = 32,
            Qos = 34,
            RxV = 35,
            FlightLog = 36,
            GPS = 37,
            Battery_Cells = 38,
            Battery_Id = 39,
            Battery_Limits = 40,
            Battery_Realtime = 41,
            Vtx = 42,
            RXBattery_Cells = 43,
            RXBattery_Id = 44,
            RXBattery_Limits = 45,
            RXBattery_Realtime = 46,

            /// <summary>
            /// The names the screens, the importers and the telemetry code use. A name for a sensor that has a
            /// configuration above is that sensor's code; the others are numbered on from here.
            /// </summary>
            Accelerometer = 47,
            /// <summary>
            /// Aileron is 48 and each following member adds one, ending with Mix2 at 112.
            /// Inserting, deleting or reordering a member in this run changes the number of every
            /// member after it in the run.
            /// </summary>
            Aileron,
            ALTITUDE_SERVO,
            Attitude,
            Aux1,
            BatteryActualCapacity,
            BatteryActualCapacityFP,
            BatteryCapacity,
            Capacity,
            Current2,
            Custom,
            DGPS,
            DISTANCE,
            DualEnergy,
            Elevator,
            ESCCurrent,
            EscCurrent,
            ESCRPM,
            EscRpm,
            ESCRPM2,
            ESCRPM3,
            ESCRPM4,
            EscTemperature,
            EscVoltage,
            FBL,
            FBL_GET_DATA,
            FET_TEMPERATURE,
            Flap,
            FLIGHT_CONTROLLER,
            FLIGHT_CONTROLLER_LITE,
            FLIGHT_MODE,
            FlightBatteryCharge,
            FlightPack,
            FLVSS,
            FRSKY_SPORT_RAS,
            FuelFlow,
            G_FORCE,
            Gear,
            GenericAnalog,
            Gimbal,
            GLIDERRATIO,
            GMETER,
            GPS_SERVO,
            GPSData,
            GpsLocation_800A,
            GPSPosition,
            Heading,
            HOTT_EAM,
            HOTT_EAM_MSG,
            HOTT_ESC,
            HOTT_ESC_MSG,
            HOTT_GAM,
            HOTT_GAM_MSG,
            HOTT_GPS,
            HOTT_GPS_MSG,
            Inactive,
            IntBattTemp,
            JetEngine,
            JetEngineStatus,
            LiPoMon7Cell,
            LSC_TEMP,
            Magnetometer,
            MainBattTemp,
            MinCellVoltage,
            Mix1,
            Mix2,
            /// <summary>
            /// NONE and NotKnown, like Empty further down, share the value 0 with Nodata. When
            /// several names share a value, .NET does not promise which one ToString or
            /// Enum.GetName returns, so logged or stored enum text can differ from the name used in
            /// code; compare values, not names.
            /// </summary>
            NONE = Nodata,
            NotKnown = Nodata,
            /// <summary>
            /// An implicit member after NotKnown would get 1 and collide with Voltage, so Options
            /// is pinned to 118. Pitch and the members after it count up from 119, and the values
            /// 113 to 117 stay unassigned.
            /// </summary>
            Options = 118,
            Pitch,
            Post_MAH,
            Post_Volt,
            Post_VSpd,
            Post_Watts_VSpd,
            Receiver,
            RecXLrsQOS,
            Rssi,
            Rudder,
            Rx,
            Rx2SatRxPwr,
            RX_TEMP,
            RxBackup,
            RxRSSI,
            RxStatus,
            RXTemperatureInCelsius,
            Servo,
            SmartBattery,
            SmartBattery_0508,
            SmartBattery_0509,
            SmartBattery_8006,
            SmartBattery_8007,
            SmartBatteryCapacity,
            SmartBatteryCurrent,
            SmartBatteryTemperature,
            SmartBatteryVoltage,
            SMARTPowerAH,
            SMARTPowerWH,
            SmartRxBattery,
            SmartRxBattery_0511,
            SmartRxBattery_0512,
            SmartRxBattery_8010,
            SmartRxBattery_8011,
            SMARTStatus,
            Sollaza_ESC,
            Sollaza_GForce,
            SPEED20,
            SPEED27,
            SPEED_SERVO,
            Switch,
            TELEMETRY_RX,
            TELEMETRY_TX,
            TELEMETRYDEVICE,
            TextMessage,
            Throttle,
            TotalConsumption,
            TurbineInRpm,
            TxRSSI,
            User16Su,
            User16Su32,
            User16U,
            User16U32,
            VARIO_SERVO,
            VARIOMAGNETIC,
            VELOCITY,
            VIOBATT,
            VOLTAGE_MINI_BATT,
            VOLTAGE_SERVO,
            /// <summary>
            /// From here on every member is an alias with an explicit value, so these names add no
            /// new numbers and resolve to the same dictionary entries as their targets. For
            /// example, SensorType.Turbine equals Jetcat (11), so GetConfigurationTypeForSensorType
            /// returns TurbineSensorConfiguration for it. Enum.Parse accepts each alias and yields
            /// the target's value.
            /// </summary>
            XG14SENSORFRAMELOSS = FlightLog,
            XG14SENSORNVOLTAGESENSOR = RxV,
            AIRSPEED = Airspeed,
            AirspeedInKmh = Airspeed,
            ALTITUDE = Altitude,
            AltitudeInM = Altitude,
            Amperage = Amps,
            AS3R = As3x_legacygain,
            As3x = As3x_legacygain,
            AS3X = As3x_legacygain,
            /// <summary>
            /// The Batt_ aliases point at different Battery_ codes, but all four of those codes map
            /// to SmartBatterySensorConfiguration, so the choice of alias does not change the
            /// configuration type.
            /// </summary>
            Batt_Current = Battery_Realtime,
            Batt_Cycles = Battery_Id,
            Batt_Status = Battery_Cells,
            Current = Amps,
            CURRENT = Amps,
            ElectronicSpeedControl = Esc,
            Empty = Nodata,
            ESC = Esc,
            EscStatus = Esc,
            FlightPackCapacity = Fp_mah,
            FlightPackMah = Fp_mah,
            FourteenSLipo = Lipomon_14,
            GForce = Gmeter,
            GPSCoord = Gps_loc,
            GpsLocation = Gps_loc,
            GPSStatistic = Gps_stats,
            GpsStatus = Gps_stats,
            GspPeedKm = Airspeed,
            JetCat = Jetcat,
            JetCat2 = Jetcat_2,
            LapTimer = Laptimer,
            Lipo14Monitor = Lipomon_14,
            LiPoMon14Cell = Lipomon_14,
            LipoMonitor = Lipomon,
            PowerBox = Pbox,
            PowerSafeCapacity = Rx_mah,
            RPM = Rpm,
            RXPackCapacity = Rx_mah,
            RxPackMah = Rx_mah,
            SixSLipo = Lipomon,
            Post_Smart_Battery = Battery_Cells,
            Post_SmartRx_Battery = RXBattery_Cells,
            SMARTBattery = Battery_Cells,
            SmartBatteryCells = Battery_Cells,
            SmartBatteryId = Battery_Id,
            SmartBatteryLimits = Battery_Limits,
            SmartRxBatteryCells = RXBattery_Cells,
            SmartRxBatteryId = RXBattery_Id,
            SmartRxBatteryLimits = RXBattery_Limits,
            TEMPERATURE = Temperature,
            TemperatureInCelsius = Temperature,
            TextGen = Textgen,
            TextGenerator = Textgen,
            Turbine = Jetcat,
            UserDataFour = User_16u32su,
            UserDataOne = User_16su,
            UserDataThree = User_16su32s,
            UserDataTwo = User_16su32u,
            VARIO = Vario_s,
            Vario = Vario_s,
            Volt = Voltage,
            VoltagePower = Voltage,
            VOLTAGE = Voltage,
            /// <summary>
            /// VoltsAmpsMah is an alias of Amps, so it resolves to AmperageSensorConfiguration and
            /// then to the name "Amps".
            /// </summary>
            VoltsAmpsMah = Amps
        };

        /// <summary>
        /// Reads the display name for a configuration class directly from NameLookup.
        /// GetNameForSensorType sends its result through here.
        /// </summary>
        public static string GetNameForConfigurationType(Type configurationType)
        {
            // A type that is not in NameLookup throws KeyNotFoundException. A null argument throws
            // ArgumentNullException.
            return NameLookup[configurationType];
        }

        /// <summary>
        /// Resolves a stored display name back to its configuration class. It is the inverse of
        /// GetNameForConfigurationType for the names in NameLookup, and it also accepts names that
        /// begin with one of five prefixes. Because matching is exact, a stored name must have the
        /// same characters, including the ™ sign in "Alpha-6™" and the spaces in "Rx Pack mAh".
        /// </summary>
        public static Type GetConfigurationTypeForName(string name)
        {
            // The prefix checks run before the exact-name lookup, so these stored names resolve
            // even though they differ from the NameLookup values.
            if (name.StartsWith("UserDefinedOne"))
                return typeof(UserDefinedOneSensorConfiguration);
            // None of these five prefixes is a prefix of another, so the order of the checks does
            // not change the result. StartsWith with a string argument compares by the current
            // culture and is case-sensitive, so "userDef1" is not caught here; the exact match
            // below finds it.
            if (name.StartsWith("UserDefinedTwo"))
                return typeof(UserDefinedTwoSensorConfiguration);
            if (name.StartsWith("UserDefinedThree"))
                return typeof(UserDefinedThreeSensorConfiguration);
            if (name.StartsWith("UserDefinedFour"))
                return typeof(UserDefinedFourSensorConfiguration);
            // "Rx V", the NameLookup name for ReceiverVoltageSensorConfiguration, does not start
            // with "RX Voltage". Both forms still reach the same type, each by a different path.
            if(name.StartsWith("RX Voltage"))
                return typeof(ReceiverVoltageSensorConfiguration);
            

            // Only an exact match is found. An unknown name throws InvalidOperationException from
            // First, and a null name already throws at StartsWith.
            return NameLookup.First(p => p.Value == name).Key;
        }

        /// <summary>
        /// A null argument returns Fprx, the first pair whose value is null, instead of throwing.
        /// Combined with the name lookups, a round trip can lose the starting code:
        /// RXBattery_Limits gives "Smart RX Battery", which gives
        /// SmartRxBatterySensorConfiguration, which gives back RXBattery_Cells.
        /// </summary>
        public static SensorType GetSensorTypeForConfigurationType(Type configurationType)
        {
            // Where several sensor types share a type, the first entry in the dictionary is
            // returned, for example Battery_Cells for SmartBatterySensorConfiguration. A type with
            // no entry throws.
            return ConfigurationTypeLookup.First(kvPair => kvPair.Value == configurationType).Key;
        }

        /// <summary>
        /// Alias values resolve through their target's entry, so SensorType.Vario returns
        /// VarioSensorConfiguration. Because some entries are null, a non-throwing call can still
        /// return null, and callers must check for it before using the type.
        /// </summary>
        public static Type GetConfigurationTypeForSensorType(SensorType sensorType)
        {
            return ConfigurationTypeLookup[sensorType];
        }

        /// <summary>
        /// Chains the two forward lookups. For example, SensorType.Textgen (7) gives
        /// TextGeneratorSensorConfiguration, which gives "Text Gen". A code with no
        /// ConfigurationTypeLookup entry, such as Vtx, throws KeyNotFoundException from the first
        /// step.
        /// </summary>
        public static string GetNameForSensorType(SensorType sensorType)
        {
            // For sensor types that map to null this throws, because GetNameForConfigurationType
            // is given a null key.
            return GetNameForConfigurationType(GetConfigurationTypeForSensorType(sensorType));
        }
    }
}
