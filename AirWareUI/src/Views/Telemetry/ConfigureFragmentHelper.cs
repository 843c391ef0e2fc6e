/*
 * Creates, updates, looks up and removes telemetry warnings on the selected model, and fills
 * telemetry configuration controls from a stored warning or from caller defaults. The Create and
 * Configure methods go through CreateWarningHelper, which reuses a warning found by FindWarning
 * for the same event id and comparison, or builds a new one; only new warnings are added to the
 * model's list. Each public change appends the warning's event id to the caller's events list.
 * Unit helpers read the global telemetry unit system and treat stored values as imperial. The
 * lookup table at the end maps each sensor configuration type to the fragment type that edits it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Audio_Events;
using AirWare.UI.Views.Telemetry.Configuration;
using ModelLib;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Newtonsoft.Json;
using Shared;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;

namespace AirWare.UI.Views.Telemetry
{
    public class ConfigureFragmentHelper
    {
        /// <summary>
        /// Builds or updates the warning, then assigns the dictionary's IContentDict as its value
        /// storage; CreateTelemetryWarning does the same without touching the dictionary.
        /// </summary>
        public static void ConfigureWarning(TeleAttributes eventID, CompareableState comparison, float compareVal
            , int alarmType, string macro, int frequency, DictionaryContent dictionary, bool warningEnable, string nameSuffix
            , Model selectedModel, List<int> events)
        {
            TelemetryWarning warning = CreateWarningHelper(eventID, comparison, compareVal, alarmType, macro, frequency, warningEnable, nameSuffix, out bool warningFound);
            warning.Warning.dictValueStorage = dictionary.IContentDict;
            // Adding only when no match was found keeps one warning per event id and comparison.
            // FindWarning searches the globally selected model, so this holds only when
            // selectedModel is that same model.
            if (!warningFound) selectedModel.AudioEvent.TelemetryWarnings.Add(warning);
            // The id is appended on every call, so the list can hold duplicates when a sensor is
            // configured more than once.
            events.Add(warning.AssociatedAttribute.EventId);
        }
        public static void CreateTelemetryWarning(TeleAttributes eventID, CompareableState comparison, float compareVal
            , int alarmType, string macro, int frequency, bool warningEnable, string nameSuffix
            , Model selectedModel, List<int> events)
        {
            TelemetryWarning warning = CreateWarningHelper(eventID, comparison, compareVal, alarmType, macro, frequency, warningEnable, nameSuffix, out bool warningFound);
            if (!warningFound) selectedModel.AudioEvent.TelemetryWarnings.Add(warning);
            events.Add(warning.AssociatedAttribute.EventId);
        }
        /// <summary>
        /// Shared body of the two creators. A match from FindWarning is re-enabled and overwritten;
        /// otherwise a new warning is keyed by event id and comparison. Both paths then set
        /// threshold, report type, macro, enable flag, display name and repeat interval.
        /// warningFound tells the caller whether the warning still has to be added to the model.
        /// </summary>
        private static TelemetryWarning CreateWarningHelper(TeleAttributes eventID, CompareableState comparison, float compareVal
            , int alarmType, string macro, int frequency, bool warningEnable, string nameSuffix
            , out bool warningFound)
        {
            int sensorId = Convert.ToInt32(eventID);
            TelemetryWarning warning = FindWarning(eventID, comparison);
            warningFound = warning != null;
            if (warningFound)
            { // already found add to existing attributes and warning object
                // An existing warning may have been turned off, so it is switched back on before
                // being refreshed.
                warning.IsWarningDisable = false;
            }
            else
            { // create new attributes and warning object
                warning = new TelemetryWarning();
                warning.AssociatedAttribute.EventId = sensorId;
                warning.AssociatedAttribute.ComparableState = comparison;
            }
            // warning - attributes
            warning.AssociatedAttribute.AssociatedEvent = ValidEventType.Telemetry;
            // compareVal is stored exactly as passed, with no unit conversion.
            warning.AssociatedAttribute.Thrashold = compareVal;
            // warning - attributes - warning
            warning.Warning.type = GetWarningReportType(alarmType);
            warning.Warning.data = macro;
            warning.Enable = warningEnable;
            // set metadata
            string nm = CommonProperty.GetSensorTypeName(sensorId);
            // The display name is the localized sensor type name with nameSuffix appended
            // directly, with no separator added.
            warning.SensorName = TelemetryUtils.GetSensorLangValue(nm) + nameSuffix;
            int repeatLook = frequency;
            // frequency is turned into the stored RepeatTime by CommonProperty.GetWarningInterval.
            // The fill methods below map it back through WarningReportFrequency.
            warning.AssociatedAttribute.RepeatTime = CommonProperty.GetWarningInterval(repeatLook);
            return warning;
        }
        public static TelemetryWarning FindWarning(TeleAttributes eventId, CompareableState state)
        {
            int id = Convert.ToInt32(eventId);
            return FindWarning(id, state);
        }
        /// <summary>
        /// Returns the first warning on the globally selected model whose event id and comparison
        /// both match, or null when there is none.
        /// </summary>
        public static TelemetryWarning FindWarning(int eventId, CompareableState state)
        {
            Predicate<TelemetryWarning> match = (p) => p.AssociatedAttribute.EventId == eventId
                && p.AssociatedAttribute.ComparableState == state;
            return Globals.GlobalModelCache.getSelectedModel().AudioEvent.TelemetryWarnings.Find(match);
        }
        public static string GetUnitLabel(UnitType type)
        {
            // Any unit system at or above Metric counts as metric, and only distance, temperature,
            // speed and horizontal speed labels change with it.
            bool isMetric = TelemetryHandler.GetInstance().Unit_System >= UnitConversion.UnitTypes.Metric;
            switch (type)
            {
                case UnitType.Gravity: return "g";
                case UnitType.Capacity: return "mAh";
                case UnitType.Current: return "A";
                case UnitType.Distance: return isMetric ? "m" : "ft";
                case UnitType.FuelFlow: return "mL/M";
                case UnitType.RPM: return "RPM";
                case UnitType.Temperature: return isMetric ? "°C" : "°F";
                case UnitType.Speed: return isMetric ? "km/h" : "MPH";
                case UnitType.HSpeed: return isMetric ? "m/s" : "ft/s";
                case UnitType.Volt: return "V";
                case UnitType.Volume: return "mL";
                // VSpeed is labelled per cell voltage, not a vertical rate.
                case UnitType.VSpeed: return "V/Cell";
                case UnitType.Percentage: return "%";
                default: return "";
            }
        }
        /// <summary>
        /// Converts between stored imperial values and metric display values. fromConfig true
        /// converts stored to metric (miles to km, feet to meters, °F to °C), and false converts
        /// back. With an imperial unit system, or any other unit type, the value comes back
        /// unchanged.
        /// </summary>
        public static float GetProperValue(float value, bool fromConfig, UnitType type)
        {
            bool isMetric = TelemetryHandler.GetInstance().Unit_System >= UnitConversion.UnitTypes.Metric;
            if (!isMetric) return value;

            switch (type)
            {
                case UnitType.Speed:
                    return fromConfig ? (float)UnitConversion.MilesToKM(value) : (float)UnitConversion.KmToMiles(value);
                case UnitType.Distance:
                // Distance and HSpeed both use the feet/meter conversion.
                case UnitType.HSpeed:
                    return fromConfig ? (float)UnitConversion.FeetsToMeter(value) : (float)UnitConversion.MeterToFeets(value);
                case UnitType.Temperature:
                    return fromConfig ? (float)UnitConversion.FahrenheitToCelcius(value) : (float)UnitConversion.CelciusToFarhrenheit(value);
                default: return value;
            }
        }
        /// <summary>
        /// Decodes a 1–11 alarm code. For example, 5 gives TalkValue with PlaySound added, and 7
        /// gives TalkValueAndName with PlaySound. Every other code, 0 included, gives Confifurable.
        /// </summary>
        public static WarningReportTypes GetWarningReportType(int val)
        {
            switch (val)
            {
                case 1: return WarningReportTypes.PlaySound;
                case 2: return WarningReportTypes.TalkName;
                case 3: return WarningReportTypes.TalkStateAndName;
                case 4: return WarningReportTypes.TalkValue;
                case 5: return WarningReportTypes.TalkValue | WarningReportTypes.PlaySound;
                case 6: return WarningReportTypes.TalkValueAndName;
                case 7: return WarningReportTypes.TalkValueAndName | WarningReportTypes.PlaySound;
                case 8: return WarningReportTypes.TalkValueAndStateAndName;
                case 9: return WarningReportTypes.TalkValueAndStateAndName | WarningReportTypes.PlaySound;
                case 10: return WarningReportTypes.TalkCustomMacroWithSpeaker;
                case 11: return WarningReportTypes.TalkCustomMacroPhoneOnly;
                default: return WarningReportTypes.Confifurable;
            }
        }
        /// <summary>
        /// Sets the matching warning's Enable flag and can also remove it from selectedModel. When
        /// no warning matches, nothing changes and no id is added to events.
        /// </summary>
        public static void SetDisplayValue(TeleAttributes eventID, CompareableState comparison, bool isChecked
           , bool remove, Model selectedModel, List<int> events)
        {
            TelemetryWarning warning = FindWarning(eventID, comparison);
            if (warning != null)
            {
                warning.Enable = isChecked;
                if (remove) selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
                events.Add(warning.AssociatedAttribute.EventId);
            }
        }
        /// <summary>
        /// Fills a numeric configuration control. A stored warning supplies its converted
        /// threshold, decoded type, macro, dictionary and frequency; otherwise the caller's
        /// defaults are used. In both cases EnsureValidDictionary runs last.
        /// </summary>
        public static void SetWarningModelValues(TelemetryConfigurationControl control
           , TeleAttributes eventID, CompareableState comparison, UnitType unitType, float value
           , int alarmType, string macro, KeyValuePair<string, int> frequency, DictionaryContent dictionary)
        {
            int id = Convert.ToInt32(eventID);
            TelemetryWarning warning = FindWarning(eventID, comparison);
            if (warning != null)
            {
                control.Value = GetProperValue(warning.AssociatedAttribute.Thrashold, true, unitType);
                try
                {
                    // The stored type's integer value is decoded again as an alarm code and
                    // written back to the warning, so the model is changed just by displaying it.
                    warning.Warning.type = GetWarningReportType((int)warning.Warning.type); // update to new org type
                    control.SetAlarmType((int)warning.Warning.type);
                }
                catch (Exception) { warning.Warning.type = WarningReportTypes.Confifurable; control.SetAlarmType((int)warning.Warning.type); }
                control.Macro = warning.Warning.data;
                control.ContentDictionary = warning.Warning.dictValueStorage;
                // A RepeatTime missing from WarningReportFrequency falls back to a frequency of 1.
                control.SetFrequency(CommonProperty.WarningReportFrequency.ContainsKey(warning.AssociatedAttribute.RepeatTime) ? CommonProperty.WarningReportFrequency[warning.AssociatedAttribute.RepeatTime] : 1);
            }
            else
            {
                // This writes the macro into slot 2 of the caller's dictionary, which the control
                // then receives.
                dictionary.IContentDict[2] = macro;
                control.Value = GetProperValue(value, true, unitType);
                try
                {
                    control.SetAlarmType((int)GetWarningReportType(alarmType));
                }
                catch (Exception) { control.SetAlarmType(12); }
                control.Macro = macro;
                control.ContentDictionary = dictionary.IContentDict;
                control.SetFrequency(frequency);
            }

            EnsureValidDictionary(control);
        }

        /// <summary>
        /// Copies the control's macro into any empty slot at indices 2, 5, 8 and 11. Slots that
        /// already hold text keep it, and nothing happens when there is no macro.
        /// </summary>
        private static void EnsureValidDictionary(TelemetryConfigurationControl control)
        {
            // if control has a macro, ensure the dictionary is pulling the callout as well
            if (string.IsNullOrEmpty(control.Macro)) return;

            int[] indices = new[] { 2, 5, 8, 11 };

            foreach (var i in indices)
            {
                if (string.IsNullOrEmpty(control.ContentDictionary[i]))
                {
                    control.ContentDictionary[i] = control.Macro;
                }
            }
        }

        /// <summary>
        /// Checkbox version of the filler above. It follows the same stored-or-default logic, but
        /// it takes a bool default and does not run EnsureValidDictionary.
        /// </summary>
        public static void SetWarningModelValues(TelemetryConfigurationCheckbox control
           , TeleAttributes eventID, CompareableState comparison, UnitType unitType, bool value
           , int alarmType, string macro, KeyValuePair<string, int> frequency, DictionaryContent dictionary)
        {
            int id = Convert.ToInt32(eventID);
            TelemetryWarning warning = FindWarning(eventID, comparison);

            if (warning != null)
            {
                // A stored threshold of 0 shows as checked; any other threshold shows as
                // unchecked.
                control.Checked = warning.AssociatedAttribute.Thrashold == 0;
                try
                {
                    warning.Warning.type = GetWarningReportType((int)warning.Warning.type); // update to new org type
                    control.SetAlarmType((int)warning.Warning.type);
                }
                catch (Exception) { warning.Warning.type = WarningReportTypes.Confifurable; control.SetAlarmType((int)warning.Warning.type); }
                control.Macro = warning.Warning.data;
                control.ContentDictionary = warning.Warning.dictValueStorage;
                control.SetFrequency(CommonProperty.WarningReportFrequency.ContainsKey(warning.AssociatedAttribute.RepeatTime) ? CommonProperty.WarningReportFrequency[warning.AssociatedAttribute.RepeatTime] : 1);
            }
            else
            {
                dictionary.IContentDict[2] = macro;
                control.Checked = value;
                try
                {
                    control.SetAlarmType((int)GetWarningReportType(alarmType));
                }
                catch (Exception) { control.SetAlarmType(12); }
                control.Macro = macro;
                control.ContentDictionary = dictionary.IContentDict;
                control.SetFrequency(frequency);
            }
        }

        /// <summary>
        /// Several types, such as As3x, Alpha6, Gyroscope and TextGenerator, map to
        /// TelemetryEmptyFragment. Reading a type that is not listed with the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<Type, Type> SensorTypeToFragmentTypeLookup = new Dictionary<Type, Type>()
        {
            { typeof(RpmSensorConfiguration), typeof(TelemetryRpmSensorConfigurationFragment) },
            { typeof(ReceiverVoltageSensorConfiguration), typeof(TelemetryReceiverVoltageSensorConfigurationFragment) },
            { typeof(FlightLogSensorConfiguration), typeof(TelemetryFlightLogSensorConfigurationFragment) },
            { typeof(VoltSensorConfiguration), typeof(TelemetryVoltageSensorConfigurationFragment) },
            { typeof(AmperageSensorConfiguration), typeof(TelemetryAmperageSensorConfigurationFragment) },
            { typeof(TemperatureSensorConfiguration), typeof(TelemetryTemperatureSensorConfigurationFragment) },
            { typeof(GForceSensorConfiguration), typeof(TelemetryGForceSensorConfigurationFragment) },
            { typeof(GpsSensorConfiguration), typeof(TelemetryGPSSensorConfigurationFragment) },
            { typeof(ReceiverBatteryChargeSensorConfiguration), typeof(TelemetryRXPackCapacityConfigurationFragment) },
            { typeof(AirspeedSensorConfiguration), typeof(TelemetryAirSpeedSensorConfigurationFragment) },
            { typeof(AltitudeSensorConfiguration), typeof(TelemetryAltitudeSensorConfigurationFragment) },
            { typeof(VarioSensorConfiguration), typeof(TelemetryVarioSensorConfigurationFragment) },
            { typeof(ElectronicSpeedControlSensorConfiguration), typeof(TelemetryEscSensorConfigurationFragment) },
            { typeof(FlightBatteryChargeSensorConfiguration), typeof(TelemetryFlightPackCapacityFragment) },
            { typeof(LiPoMonitor6CellSensorConfiguration), typeof(TelemetrySixSLipoMonitorFragment) },
            { typeof(LiPoMonitor14CellSensorConfiguration), typeof(TelemetryForteenSLipoMonitorFragment) },
            { typeof(As3xSensorConfiguration), typeof(TelemetryEmptyFragment) },
            { typeof(Alpha6SensorConfiguration), typeof(TelemetryEmptyFragment) },
            { typeof(GyroscopeSensorConfiguration), typeof(TelemetryEmptyFragment) },
            { typeof(UserDefinedOneSensorConfiguration), typeof(TelemetryUserDefinedOneSensorConfigurationFragment) },
            { typeof(UserDefinedTwoSensorConfiguration), typeof(TelemetryUserDefinedTwoSensorConfigurationFragment) },
            { typeof(UserDefinedThreeSensorConfiguration), typeof(TelemetryUserDefinedThreeSensorConfigurationFragment) },
            { typeof(UserDefinedFourSensorConfiguration), typeof(TelemetryUserDefinedFourSensorConfigurationFragment) },
            { typeof(TurbineSensorConfiguration), typeof(TelemetryTurbineSensorConfigurationFragment) },
            { typeof(PowerBoxSensorConfiguration), typeof(TelemetryPowerBoxSensorConfigurationFragment) },
            { typeof(SmartBatterySensorConfiguration), typeof(TelemetrySmartBatterySensorConfigurationFragment) },
            { typeof(SmartRxBatterySensorConfiguration), typeof(TelemetrySmartRxBatterySensorConfigurationFragment) },
            { typeof(TextGeneratorSensorConfiguration), typeof(TelemetryEmptyFragment) }
        };
    }
}
