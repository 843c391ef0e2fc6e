/*
 * Builds one shared table, filled in the private constructor, that ties each TeleAttributes value
 * to a TelemAttributeInfo holding a display name and one or more $-prefixed macro strings. Callers
 * get the instance from GetInstance, then resolve a macro string or an attribute to its info, or
 * ask for a display name. A macro lookup first finds the owning attribute by scanning the table
 * and then reuses the attribute lookup, so both paths return the stored entry's Copy rather than
 * the stored object. The table is written only while the constructor runs, and the methods after
 * it only read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Audio_Events
{
    public sealed class TelemetryDefaults
    {
        #region Attributes

        /// <summary>
        /// Lock object for the double-checked creation in GetInstance; it is static so every caller
        /// locks the same object.
        /// </summary>
        private static object syncLock = new object();
        /// <summary>
        /// Set by the static field initializer when the type is first used, so the constructor and
        /// its whole table build run at that point; an exception thrown there surfaces as a
        /// TypeInitializationException.
        /// </summary>
        private static TelemetryDefaults _instance = new TelemetryDefaults();

        #endregion

        #region Singleton implementation

        /// <summary>
        /// ThreadSafe Singleton instantiation
        /// </summary>
        public static TelemetryDefaults GetInstance()
        {
            // Because _instance is already set by its initializer, this check normally falls
            // straight through to the return; the locked path creates an instance only when the
            // field is null.
            if (_instance == null)
            {
                lock (syncLock)
                {
                    // Re-checked inside the lock so that two threads which both saw null end up
                    // creating only one instance.
                    if (_instance == null)
                    {
                        _instance = new TelemetryDefaults();
                    }
                }
            }

            return _instance;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resolves a macro string such as "$BATTERY_1_voltsPerCell" to its attribute and info;
        /// returns false with a new empty info when the scan yields Unused.
        /// </summary>
        public bool TryGetValue(string macroName, out TeleAttributes attr, out TelemAttributeInfo info)
        {
            // Scans every entry and keeps the last one whose info reports the macro, in the
            // dictionary's enumeration order, which is why insertion order in the constructor
            // decides ties. With no match, LastOrDefault yields a default pair, so Key is the
            // enum's default value.
            attr = _defaultMap.LastOrDefault(x => x.Value.ContainsMacro(macroName)).Key;

            // Only Unused is treated as not found here; a no-match Key with some other value goes
            // on to the attribute lookup below, which then reports whether that value has an
            // entry.
            if (attr == TeleAttributes.Unused) {
                info = new TelemAttributeInfo (); 
                return false;
            }

            // Example: "$BATTERY_1_voltsPerCell" is the second macro of the Battery1_volts entry,
            // so this returns true with that entry's copy, whose display name is "Batt 1 Voltage".
            return TryGetValue(attr, out info);
        }

        /// <summary>
        /// Looks up an attribute directly: true with the stored entry's Copy when present,
        /// otherwise false with a newly constructed TelemAttributeInfo, so info is assigned on
        /// every path as an out parameter must be.
        /// </summary>
        public bool TryGetValue(TeleAttributes attr, out TelemAttributeInfo info)
        {
            bool retVal = false;
            // ContainsKey comes first because the dictionary indexer throws KeyNotFoundException
            // for a missing key.
            if (_defaultMap.ContainsKey(attr))
            {
                // Hands out the value returned by the stored entry's Copy rather than the map's
                // own entry object.
                info = _defaultMap[attr].Copy();
                retVal = true;
            }
            else
            {
                info = new TelemAttributeInfo();
            }

            return retVal;
        }

        /// <summary>
        /// Returns the table's display name, or the enum's own text when the attribute has no
        /// entry. Example: Battery1_volts gives "Batt 1 Voltage"; Unused, which is never added,
        /// gives "Unused".
        /// </summary>
        public string GetDisplayName(TeleAttributes attr)
        {
            string retVal = string.Empty;
            try
            {
                if (_defaultMap.ContainsKey(attr))
                {
                    retVal = _defaultMap[attr].DisplayName;
                }
                else
                {
                    // Formatting an enum with "{0}" writes the member name, or the number when the
                    // value matches no named member.
                    retVal = string.Format("{0}", attr);
                }
            }
            catch (Exception e)
            {
                // Any exception during the lookup falls back to the same enum text instead of
                // reaching the caller.
                retVal = string.Format("{0}", attr);
            }

            return retVal;
        }

        public void RemoveEntry(string macroName)
        {
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// One entry per attribute: Dictionary.Add throws on a repeated key, so a second macro for
        /// an existing attribute must go through AddMapEntryMacro, not AddMapEntry. As an instance
        /// field initializer, it is ready before the constructor body starts adding entries.
        /// </summary>
        private Dictionary<TeleAttributes, TelemAttributeInfo> _defaultMap = new Dictionary<TeleAttributes, TelemAttributeInfo>();

        /// <summary>
        /// Private so GetInstance is the only way to reach the table; it is run by the static
        /// initializer of _instance and fills _defaultMap with all default entries.
        /// </summary>
        private TelemetryDefaults()
        {
            // Ordering of entries here is important when there are duplicates in the values they contain.  When a duplicate value is
            // requested, we look for the macro name in any of the entries in the map.  The macro name is requested by TextGen commands 
            // which are sent in from the edit manager.  If more than one entry has the same macro name, we simply get the last entry
            // in the map.  

            // RPM
            AddMapEntry(TeleAttributes.Voltage, "$RPM_volts", "Flight Pack Voltage");
            // Only the relative order of entries that share a macro matters to lookups; grouping
            // by device here affects nothing else.
            AddMapEntry(TeleAttributes.RPM_temperature, "$RPM_temperature", "Temperature");
            AddMapEntry(TeleAttributes.RPM, "$RPM", "RPM");
            AddMapEntry(TeleAttributes.RPMSpeed, "$RPM_Speed", "RPM Speed");

            // powerbox
            AddMapEntry(TeleAttributes.PowerBoxVolt1, "$POWERBOX_volt1", "PowerBox Volt1");
            AddMapEntry(TeleAttributes.PowerBoxVolt2, "$POWERBOX_volt2", "PowerBox Volt2");
            AddMapEntry(TeleAttributes.PowerBoxCapacity1, "$POWERBOX_capacity1", "PowerBox Capacity1");
            AddMapEntry(TeleAttributes.PowerBoxCapacity2, "$POWERBOX_capacity2", "PowerBox Capacity2");
            AddMapEntry(TeleAttributes.PowerBoxAlarms, "$POWERBOX_alarms", "PowerBox Alarms");

            // altimeter
            AddMapEntry(TeleAttributes.Altimeter_Altitude, "$ALTIMETER_altitude", "Altimeter Altitude");
            AddMapEntry(TeleAttributes.Altimeter_MaxAltitude, "$ALTIMETER_maxAltitude", "Max Altimeter Altitude");

            // gforce
            AddMapEntry(TeleAttributes.GForceX, "$GFORCE_X", "GFORCE X");
            AddMapEntry(TeleAttributes.GForceY, "$GFORCE_Y", "GFORCE Y");
            AddMapEntry(TeleAttributes.GForceZ, "$GFORCE_Z", "GFORCE Z");
            AddMapEntry(TeleAttributes.GForceMaxX, "$GFORCE_maxX", "GFORCE X Max");
            AddMapEntry(TeleAttributes.GForceMaxY, "$GFORCE_maxY", "GFORCE Y Max");
            AddMapEntry(TeleAttributes.GForceMaxZ, "$GFORCE_maxZ", "GFORCE Z Max");
            AddMapEntry(TeleAttributes.GForceMinX, "$GFORCE_minX", "GFORCE X Min");
            AddMapEntry(TeleAttributes.GForceMinY, "$GFORCE_minY", "GFORCE Y Min");
            AddMapEntry(TeleAttributes.GForceMinZ, "$GFORCE_minZ", "GFORCE Z Min");

            // RxPack
            AddMapEntry(TeleAttributes.RxPack_current_A, "$RxPACK_current_A", "RxPACK current_A");
            AddMapEntry(TeleAttributes.RxPack_chargeUsed_A, "$RxPACK_chargeUsed_A", "RxPACK ChargeUsed_A");
            AddMapEntry(TeleAttributes.RxPack_volts_A, "$RxPACK_volts_A", "RxPACK Volts_A");
            AddMapEntry(TeleAttributes.RxPack_current_B, "$RxPACK_current_B", "RxPACK Current_B");
            AddMapEntry(TeleAttributes.RxPack_chargeUsed_B, "$RxPACK_chargeUsed_B", "RxPACK ChargeUsed_B");
            AddMapEntry(TeleAttributes.RxPack_volts_B, "$RxPACK_volts_B", "RxPACK Volts_B");

            // FLIGHTPack
            AddMapEntry(TeleAttributes.FlightPack_current_A, "$FlightPACK_current_A", "FlightPACK Current_A");
            AddMapEntry(TeleAttributes.FlightPack_chargeUsed_A, "$FlightPACK_chargeUsed_A", "FlightPACK ChargeUsed_A");
            AddMapEntry(TeleAttributes.FlightPack_temp_A, "$FlightPACK_temp_A", "FlightPACK Temp_A");
            AddMapEntry(TeleAttributes.FlightPack_current_B, "$FlightPACK_current_B", "FlightPACK Current_B");
            AddMapEntry(TeleAttributes.FlightPack_chargeUsed_B, "$FlightPACK_chargeUsed_B", "FlightPACK ChargeUsed_B");
            AddMapEntry(TeleAttributes.FlightPack_temp_B, "$FlightPACK_temp_B", "FlightPACK Temp_B");

            // Gyro
            AddMapEntry(TeleAttributes.GyroX, "$GYRO_X", "GYRO X");
            AddMapEntry(TeleAttributes.GyroY, "$GYRO_Y", "GYRO Y");
            AddMapEntry(TeleAttributes.GyroZ, "$GYRO_Z", "GYRO Z");
            AddMapEntry(TeleAttributes.GyroMaxX, "$GYRO_maxX", "GYRO X Max");
            AddMapEntry(TeleAttributes.GyroMaxY, "$GYRO_maxY", "GYRO Y Max");
            AddMapEntry(TeleAttributes.GyroMaxZ, "$GYRO_maxZ", "GYRO Z Max");

            // Amps
            AddMapEntry(TeleAttributes.Amps, "$AMPS_current", "Amps");

            // Airspeed
            AddMapEntry(TeleAttributes.Airspeed_airspeed, "$AIRSPEED_airspeed", "Airspeed");
            AddMapEntry(TeleAttributes.Airspeed_maxAirspeed, "$AIRSPEED_maxAirspeed", "Airspeed Max");

            // Vario
            AddMapEntry(TeleAttributes.Vario_altitude, "$VARIO_altitude", "Vario Altitude");
            // The enum name says 250ms while the macro and display text say 0250ms; macro lookups
            // are given the macro string, never the enum name.
            AddMapEntry(TeleAttributes.Vario_delta_250ms, "$VARIO_delta_0250ms", "Var Delta 0250ms");
            AddMapEntry(TeleAttributes.Vario_delta_500ms, "$VARIO_delta_0500ms", "Var Delta 0500ms");
            AddMapEntry(TeleAttributes.Vario_delta_1000ms, "$VARIO_delta_1000ms", "Var Delta 1000ms");
            AddMapEntry(TeleAttributes.Vario_delta_1500ms, "$VARIO_delta_1500ms", "Var Delta 1500ms");
            AddMapEntry(TeleAttributes.Vario_delta_2000ms, "$VARIO_delta_2000ms", "Var Delta 2000ms");
            AddMapEntry(TeleAttributes.Vario_delta_3000ms, "$VARIO_delta_3000ms", "Var Delta 3000ms");

            // Turbine
             AddMapEntry(TeleAttributes.Turbine_status, "$TURBINE_status", "TURBINE_status");
             AddMapEntry(TeleAttributes.Turbine_throttle, "$TURBINE_throttle", "TURBINE_throttle");
             AddMapEntry(TeleAttributes.Turbine_packVoltage, "$TURBINE_packVoltage", "TURBINE_packVoltage");
             AddMapEntry(TeleAttributes.Turbine_pumpVoltage, "$TURBINE_pumpVoltage", "TURBINE_pumpVoltage");
             AddMapEntry(TeleAttributes.Turbine_RPM, "$TURBINE_RPM", "TURBINE RPM");
             AddMapEntry(TeleAttributes.Turbine_EGT, "$TURBINE_EGT", "TURBINE EGT");
             AddMapEntry(TeleAttributes.Turbine_offCondition, "$TURBINE_offCondition", "TURBINE_OFF_COND");
            
            // ESC
            AddMapEntry(TeleAttributes.ESC_RPM, "$ESC_RPM", "ESC RPM");
            AddMapEntry(TeleAttributes.ESC_voltsInput, "$ESC_voltsInput", "ESC Volts Input");
            AddMapEntry(TeleAttributes.ESC_tempFET, "$ESC_tempFET", "ESC Temp. FET");
            AddMapEntry(TeleAttributes.ESC_currentMotor, "$ESC_currentMotor", "ESC Curr. Motor");
            AddMapEntry(TeleAttributes.ESC_tempBEC, "$ESC_tempBEC", "ESC Temp. BEC");
            AddMapEntry(TeleAttributes.ESC_currentBEC, "$ESC_currentBEC", "ESC Current BEC");
            AddMapEntry(TeleAttributes.ESC_voultsBEC, "$ESC_voultsBEC", "ESC Volts BEC");
            AddMapEntry(TeleAttributes.ESC_throttle, "$ESC_throttle", "ESC Throttle");
            AddMapEntry(TeleAttributes.ESC_powerOut, "$ESC_powerOut", "ESC Power Out");

            // Alpha6
            AddMapEntry(TeleAttributes.Alpha6_volts, "$ALPHA6_volts", "Alpha6 Volts");
            AddMapEntry(TeleAttributes.Alpha6_state_FM, "$ALPHA6_state_FM", "Alpha6 State FM");
            AddMapEntry(TeleAttributes.Alpha6_gainRoll, "$ALPHA6_gainRoll", "Gain Roll");
            AddMapEntry(TeleAttributes.Alpha6_gainPitch, "$ALPHA6_gainPitch", "Gain Pitch");
            AddMapEntry(TeleAttributes.Alpha6_gainYaw, "$ALPHA6_gainYaw", "Gain Yaw");
            AddMapEntry(TeleAttributes.Alpha6_attRoll, "$ALPHA6_attRoll", "Att Roll");
            AddMapEntry(TeleAttributes.Alpha6_attPitch, "$ALPHA6_attPitch", "Att Pitch");
            AddMapEntry(TeleAttributes.Alpha6_attYaw, "$ALPHA6_attYaw", "Att Yaw");

            // LipoMon6
            AddMapEntry(TeleAttributes.LipoMon6_voltage, "$LIPOMON6_voltage", "Lipo6 Voltage");
            AddMapEntry(TeleAttributes.LipoMon6_temp, "$LIPOMON6_temp", "Lipo6 Temp");
            AddMapEntry(TeleAttributes.LipoMon6_imbalance, "$LIPOMON6_imbalance", "Lipo6 Imbal");

            // LipoMon14
            AddMapEntry(TeleAttributes.LipoMon14_voltage, "$LIPOMON14_voltage", "Lipo14 Voltage");
            AddMapEntry(TeleAttributes.LipoMon14_imbalance, "$LIPOMON14_imbalance", "Lipo14 Imbal");

            // TextGen
            AddMapEntry(TeleAttributes.TextGen_lineNumber, "$TEXTGEN_lineNumber", "TextGen LineNo");
            AddMapEntry(TeleAttributes.TextGen_text, "$TEXTGEN_text", "TextGen Text");

            // UD1
            AddMapEntry(TeleAttributes.UD1_sField1, "$UD1_sField1", "UD1 sField1");
            AddMapEntry(TeleAttributes.UD1_sField2, "$UD1_sField2", "UD1 sField2");
            AddMapEntry(TeleAttributes.UD1_sField3, "$UD1_sField3", "UD1 sField3");
            AddMapEntry(TeleAttributes.UD1_uField1, "$UD1_uField1", "UD1 uField1");
            AddMapEntry(TeleAttributes.UD1_uField2, "$UD1_uField2", "UD1 uField2");
            AddMapEntry(TeleAttributes.UD1_uField3, "$UD1_uField3", "UD1 uField3");
            AddMapEntry(TeleAttributes.UD1_uField4, "$UD1_uField4", "UD1 uField4");

            // UD2
            AddMapEntry(TeleAttributes.UD2_sField1, "$UD2_sField1", "UD2 sField1");
            AddMapEntry(TeleAttributes.UD2_sField2, "$UD2_sfield2", "UD2 sfield2");
            AddMapEntry(TeleAttributes.UD2_uField1, "$UD2_uField1", "UD2 uField1");
            AddMapEntry(TeleAttributes.UD2_uField2, "$UD2_uField2", "UD2 uField2");
            AddMapEntry(TeleAttributes.UD2_uField3, "$UD2_uField3", "UD2 uField3");
            AddMapEntry(TeleAttributes.UD2_u32Field, "$UD2_u32Field", "UD2 u32Field");

            // UD3
            AddMapEntry(TeleAttributes.UD3_sField1, "$UD3_sField1", "UD3 sField1");
            AddMapEntry(TeleAttributes.UD3_sField2, "$UD3_sField2", "UD3 sField2");
            AddMapEntry(TeleAttributes.UD3_uField1, "$UD3_uField1", "UD3 uField1");
            AddMapEntry(TeleAttributes.UD3_uField2, "$UD3_uField2", "UD3 uField2");
            AddMapEntry(TeleAttributes.UD3_uField3, "$UD3_uField3", "UD3 uField3");
            AddMapEntry(TeleAttributes.UD3_s32Field, "$UD3_s32Field", "UD3 u32Field");

            // UD4
            AddMapEntry(TeleAttributes.UD4_uField1, "$UD4_uField1", "UD4 uField1");
            AddMapEntry(TeleAttributes.UD4_s32Field, "$UD4_s32Field", "UD4 u32Field");
            AddMapEntry(TeleAttributes.UD4_u32Field1, "$UD4_u32Field1", "UD4 u32Field1");
            AddMapEntry(TeleAttributes.UD4_u32Field2, "$UD4_u32Field2", "UD4 u32Field2");

            // GPS Location
             AddMapEntry(TeleAttributes.GPSLocation_altitude, "$GPSLOC_altitude", "GPS Altitude");
             AddMapEntry(TeleAttributes.GPSLocation_latitude, "$GPSLOC_latitude", "Latitude");
             AddMapEntry(TeleAttributes.GPSLocation_longitude, "$GPSLOC_longitude", "Longitude");
             AddMapEntry(TeleAttributes.GPSLocation_course, "$GPSLOC_course", "Course");
             AddMapEntry(TeleAttributes.GPSLocation_HDOP, "$GPSLOC_HDOP", "HDOP");

             // GPS Stats
             AddMapEntry(TeleAttributes.GPSStat_speed, "$GPSSTAT_speed", "GPS Speed");
             AddMapEntry(TeleAttributes.GPSStat_UTC, "$GPSSTAT_UTC", "UTC");
             AddMapEntry(TeleAttributes.GPSStat_numSats, "$GPSSTAT_numSats", "GPS No of Satellites");

             // GPS Distance
             AddMapEntry(TeleAttributes.GPS_distance, "$GPS_distance", "Distance");

             // QOS
             AddMapEntry(TeleAttributes.QOS_A, "$QOS_A", "Remote Receiver A");
             AddMapEntry(TeleAttributes.QOS_B, "$QOS_B", "Remote Receiver B");
             AddMapEntry(TeleAttributes.QOS_L, "$QOS_L", "Remote Receiver L");
             AddMapEntry(TeleAttributes.QOS_R, "$QOS_R", "Remote Receiver R");
             AddMapEntry(TeleAttributes.QOS_F, "$QOS_F", "Frame Loss");
             AddMapEntry(TeleAttributes.QOS_H, "$QOS_H", "Holds");

             // Signal Strength
             AddMapEntry(TeleAttributes.RxVoltage, "$RxVoltage", "RX Voltage");

             AddMapEntry(TeleAttributes.SignalStrength, "$SignalStrength", "Strength");

             // AS3X
             AddMapEntry(TeleAttributes.AS3X_GainRoll, "$AS3X_gainRoll", "AS3X Gain Roll");
             AddMapEntry(TeleAttributes.AS3X_GainPitch, "$AS3X_gainPitch", "AS3X Gain Pitch");
             AddMapEntry(TeleAttributes.AS3X_GainYaw, "$AS3X_gainYaw", "AS3X Gain Yaw");
             AddMapEntry(TeleAttributes.AS3X_HeadRoll, "$AS3X_headRoll", "AS3X Head Roll");
             AddMapEntry(TeleAttributes.AS3X_HeadPitch, "$AS3X_headPitch", "AS3X Head Pitch");
             AddMapEntry(TeleAttributes.AS3X_HeadYaw, "$AS3X_headYaw", "AS3X Head Yaw");
             AddMapEntry(TeleAttributes.AS3X_ActiveRoll, "$AS3X_activeRoll", "AS3X Active Roll");
             AddMapEntry(TeleAttributes.AS3X_ActivePitch, "$AS3X_activePitch", "AS3X Active Pitch");
             AddMapEntry(TeleAttributes.AS3X_ActiveYaw, "$AS3X_activeYaw", "AS3X Active Yaw");

             // Lap Timer
             AddMapEntry(TeleAttributes.LapTimer_lapNumber, "$LAP_lapNumber", "Lap Number");
             AddMapEntry(TeleAttributes.LapTimer_gateNumber, "$LAP_gateNumber", "Gate Number");
             AddMapEntry(TeleAttributes.LapTimer_lastLapTime, "$LAP_lastLapTime", "Last Lap Time");
             AddMapEntry(TeleAttributes.LapTimer_gateTime, "$LAP_gateTime", "Gate Time");

            // RPM
            AddMapEntry(TeleAttributes.RPM_temperature_min, "$RPM_temperature_min", "Min Temperature");
            AddMapEntry(TeleAttributes.RPM_temperature_max, "$RPM_temperature_max", "Max Temperature");
            AddMapEntry(TeleAttributes.RPM_min, "$RPM_min", "Min RPM");
            AddMapEntry(TeleAttributes.RPM_max, "$RPM_max", "Max RPM");

            // RX Voltage
            AddMapEntry(TeleAttributes.RxVoltage_min, "$RxVoltage_min", "Min RX Voltage");
            AddMapEntry(TeleAttributes.RxVoltage_max, "$RxVoltage_max", "Max RX Voltage");

             // Altitude
            AddMapEntry(TeleAttributes.Altitude_min, "$Altitude_min", "Min Altitude");
            AddMapEntry(TeleAttributes.Altitude_max, "$Altitude_max", "Max Altitude");

            // Speed
            AddMapEntry(TeleAttributes.Speed_min, "$Speed_min", "Min Speed");
            AddMapEntry(TeleAttributes.Speed_max, "$Speed_max", "Max Speed");

            // Current 
            AddMapEntry(TeleAttributes.Current_min, "$Current_min", "Min Current");
            AddMapEntry(TeleAttributes.Current_max, "$Current_max", "Max Current");

            // Voltage
            AddMapEntry(TeleAttributes.Voltage_min, "$RPM_volts_min", "Flight Pack Min Volts");
            AddMapEntry(TeleAttributes.Voltage_max, "$RPM_volts_max", "Flight Pack Max Volts");


            // Turbine WeCon
            AddMapEntry(TeleAttributes.TurbineWeCon_fuelVolume, "$TURBINE_RestFuelVolumeInTankML", "Turb. Rest Fuel Vol");
            AddMapEntry(TeleAttributes.TurbineWeCon_fuelFlow, "$TURBINE_FuelFlowRateMLMin", "Turb. Fuel Flow Rate");

            // Battery 1 
            AddMapEntry(TeleAttributes.Battery1_current, "$BATTERY_1_current", "Batt 1 Current");
            AddMapEntry(TeleAttributes.Battery1_imbalance, "$BATTERY_1_imbalance", "Batt 1 Imb");
            AddMapEntry(TeleAttributes.Battery1_temp, "$BATTERY_1_temp", "Batt 1 Temp");
            AddMapEntry(TeleAttributes.Battery1_volts, "$BATTERY_1_volts", "Batt 1 Voltage");

            // Battery 2
            AddMapEntry(TeleAttributes.Battery2_current, "$BATTERY_2_current", "Batt 2 Current");
            AddMapEntry(TeleAttributes.Battery2_imbalance, "$BATTERY_2_imbalance", "Batt 2 Imb");
            AddMapEntry(TeleAttributes.Battery2_temp, "$BATTERY_2_temp", "Batt 2 Temp");
            AddMapEntry(TeleAttributes.Battery2_volts, "$BATTERY_2_volts", "Batt 2 Voltage");

            // Battery 1-2
            AddMapEntryMacro(TeleAttributes.Battery1_volts, "$BATTERY_1_voltsPerCell");
            AddMapEntryMacro(TeleAttributes.Battery2_volts, "$BATTERY_2_voltsPerCell");

            // Battery 1-2 percent
            AddMapEntry(TeleAttributes.Battery1_percent, "$BATTERY_1_percent", "Batt 1 Percent");
            AddMapEntry(TeleAttributes.Battery2_percent, "$BATTERY_2_percent", "Batt 2 Percent");

            // Battery 1-2 lowest cell
            AddMapEntry(TeleAttributes.Battery1_lowestCell, "$BATTERY_1_lowestCell", "Batt 1 Lowest Cell");
            AddMapEntry(TeleAttributes.Battery2_lowestCell, "$BATTERY_2_lowestCell", "Batt 2 Lowest Cell");

            // BATTERY catch all 
            AddMapEntry(TeleAttributes.Battery_imbalance, "$BATTERY_imbalance", "Battery Imbalance");
            // Battery_volts is keyed by a voltsPerCell macro from the start, unlike Battery1_volts
            // and Battery2_volts, which got that form as a second macro.
            AddMapEntry(TeleAttributes.Battery_volts, "$BATTERY_voltsPerCell", "Battery Startup Voltage");

            // Receiver battery 1
            AddMapEntry(TeleAttributes.RxBattery1_current, "$RXBATTERY_1_current", "RX Batt 1 Current");
            AddMapEntry(TeleAttributes.RxBattery1_imbalance, "$RXBATTERY_1_imbalance", "RX Batt 1 Imb");
            AddMapEntry(TeleAttributes.RxBattery1_temp, "$RXBATTERY_1_temp", "RX Batt 1 Temp");
            AddMapEntry(TeleAttributes.RxBattery1_volts, "$RXBATTERY_1_volts", "RX Batt 1 Voltage");

            // Receiver battery 2
            AddMapEntry(TeleAttributes.RxBattery2_current, "$RXBATTERY_2_current", "RX Batt 2 Current");
            AddMapEntry(TeleAttributes.RxBattery2_imbalance, "$RXBATTERY_2_imbalance", "RX Batt 2 Imb");
            AddMapEntry(TeleAttributes.RxBattery2_temp, "$RXBATTERY_2_temp", "RX Batt 2 Temp");
            AddMapEntry(TeleAttributes.RxBattery2_volts, "$RXBATTERY_2_volts", "RX Batt 2 Voltage");

            // Receiver battery 1-2
            AddMapEntryMacro(TeleAttributes.RxBattery1_volts, "$RXBATTERY_1_voltsPerCell");
            AddMapEntryMacro(TeleAttributes.RxBattery2_volts, "$RXBATTERY_2_voltsPerCell");

            // Receiver battery 1-2 percent
            AddMapEntry(TeleAttributes.RxBattery1_percent, "$RXBATTERY_1_percent", "RX Batt 1 Percent");
            AddMapEntry(TeleAttributes.RxBattery2_percent, "$RXBATTERY_2_percent", "RX Batt 2 Percent");
                                                                   
            // Receiver battery catch all
            AddMapEntry(TeleAttributes.RxBattery_imbalance, "$RXBATTERY_imbalance", "RX Battery Imbalance");
            AddMapEntry(TeleAttributes.RxBattery_volts, "$RXBATTERY_voltsPerCell", "RX Battery Startup Voltage");

            // Receiver batery  temp
            AddMapEntry(TeleAttributes.RxBattery_temp, "$RXBATTERY_temperature", "RX Batt Temp");

            // UAV properties..  Don't format altitude or speed
            AddMapEntry(TeleAttributes.UAV_altitude, "$Altitude", "Altitude");
            AddMapEntry(TeleAttributes.UAV_speed, "$Speed", "Speed");
            AddMapEntry(TeleAttributes.UAV_current, "$Current", "Current");

        }
        
        /// <summary>
        /// Creates a fresh info with the display name, attaches the single macro and stores it; a
        /// repeated attr makes Dictionary.Add throw ArgumentException, which inside the constructor
        /// makes the type fail to initialize.
        /// </summary>
        private void AddMapEntry(TeleAttributes attr, string macroStr, string dispName)
        {
            var newEntry = new TelemAttributeInfo
            {
                DisplayName = dispName,
            };
            newEntry.AddMacro(macroStr);
            _defaultMap.Add(attr, newEntry);
        }

        // It is possible in the telemetry output to have two variables point to a single attribute,
        // so we need to try and handle that case of adding another macro for the same attribute.
        private void AddMapEntryMacro(TeleAttributes attr, string macroStr)
        {
            // When attr has no entry yet, the macro is discarded without error, so each call must
            // come after the AddMapEntry for the same attribute.
            if (_defaultMap.ContainsKey(attr))
            {
                var curEntry = _defaultMap[attr];
                // Only the macro list is extended; the display name set by AddMapEntry stays as it
                // was.
                curEntry.AddMacro(macroStr);
            }
        }


        #endregion
        }
    }
