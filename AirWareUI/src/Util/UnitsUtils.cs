/*
 * Supplies display labels for telemetry unit types in a US and a metric system, each in a long
 * form read from Android string resources and a short literal form. BuildUnitLookups must run
 * first; until it has, GetUnit and GetUnitShort return an empty string. Both getters treat unit
 * system 0 or 1 as US and any other value as metric. They return an empty string for a type not in
 * the chosen table. Only the labels differ between systems: in metric, Feet reads as meters and
 * MilesPerHour as kph, and no value is converted here.
 */
using System.Collections.Generic;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Util;

public class UnitsUtils
{
    /// <summary>
    /// All four tables are static and shared across the process, and each call to BuildUnitLookups
    /// replaces them.
    /// </summary>
    static Dictionary<UnitType, string> _unitsUSLookup;
    static Dictionary<UnitType, string> _unitsMetricLookup;
    static Dictionary<UnitType, string> _unitsUSShortLookup;
    static Dictionary<UnitType, string> _unitsMetricShortLookup;

    /// <summary>
    /// Reads the long labels through the given resources, so they follow that object's current
    /// configuration. Types with no label map to an empty string rather than being left out.
    /// </summary>
    public static void BuildUnitLookups(Android.Content.Res.Resources resources)
    {
        // Celsius_DEPRECATED gets the Fahrenheit string here and the Celsius string in the metric
        // table, so the key names the data type, not the label shown.
        _unitsUSLookup = new()
        {
            { UnitType.None, "" },
            { UnitType.Mah, resources.GetString(Resource.String.UNITS_MAH) },
            { UnitType.Amps, resources.GetString(Resource.String.UNITS_AMPS) },
            { UnitType.Feet, resources.GetString(Resource.String.UNITS_FEET) },
            { UnitType.Knots, "" },
            { UnitType.MetersPerSecond_x10, "" },
            { UnitType.Celsius_DEPRECATED, resources.GetString(Resource.String.UNITS_FAHRENHEIT) },
            { UnitType.MilesPerHour, resources.GetString(Resource.String.UNITS_MPH) },
            { UnitType.Meters_x10_DEPRECATED, "" },
            { UnitType.Volts, resources.GetString(Resource.String.UNITS_VOLTS) },
            { UnitType.Milliliter, resources.GetString(Resource.String.UNITS_MILLILITER) },
            { UnitType.MilliliterPerMin, resources.GetString(Resource.String.UNITS_MILLILITER_PER_MIN) },
            { UnitType.VoltsPerCell, resources.GetString(Resource.String.UNITS_VOLTSPERCELL) },
            { UnitType.Dbm, resources.GetString(Resource.String.UNITS_DBM) },
            { UnitType.Percent, resources.GetString(Resource.String.UNITS_PERCENT) },
            { UnitType.Degrees, resources.GetString(Resource.String.UNITS_DEGREES) },
            { UnitType.DegreesPerSecond, resources.GetString(Resource.String.UNITS_DEGREEPERSEC) }
        };

        _unitsMetricLookup = new()
        {
            { UnitType.None, "" },
            { UnitType.Mah, resources.GetString(Resource.String.UNITS_MAH) },
            { UnitType.Amps, resources.GetString(Resource.String.UNITS_AMPS) },
            { UnitType.Feet, resources.GetString(Resource.String.UNITS_METERS) },
            { UnitType.Knots, "" },
            { UnitType.MetersPerSecond_x10, "" },
            { UnitType.Celsius_DEPRECATED, resources.GetString(Resource.String.UNITS_CELSIUS) },
            { UnitType.MilesPerHour, resources.GetString(Resource.String.UNITS_KPH) },
            { UnitType.Meters_x10_DEPRECATED, "" },
            { UnitType.Volts, resources.GetString(Resource.String.UNITS_VOLTS) },
            { UnitType.Milliliter, resources.GetString(Resource.String.UNITS_MILLILITER) },
            { UnitType.MilliliterPerMin, resources.GetString(Resource.String.UNITS_MILLILITER_PER_MIN) },
            { UnitType.VoltsPerCell, resources.GetString(Resource.String.UNITS_VOLTSPERCELL) },
            { UnitType.Dbm, resources.GetString(Resource.String.UNITS_DBM) },
            { UnitType.Percent, resources.GetString(Resource.String.UNITS_PERCENT) },
            { UnitType.Degrees, resources.GetString(Resource.String.UNITS_DEGREES) },
            { UnitType.DegreesPerSecond, resources.GetString(Resource.String.UNITS_DEGREEPERSEC) }
        };

        // Short labels are literals rather than resources, so they are not localized.
        _unitsUSShortLookup = new()
        {
            { UnitType.None, "" },
            { UnitType.Mah, "mAh" },
            { UnitType.Amps, "A" },
            { UnitType.Feet, "ft" },
            { UnitType.Knots, "" },
            { UnitType.MetersPerSecond_x10, "" },
            { UnitType.Celsius_DEPRECATED, "F" },
            { UnitType.MilesPerHour, "mph" },
            { UnitType.Meters_x10_DEPRECATED, "" },
            { UnitType.Volts, "V" },
            { UnitType.Milliliter, "mL" },
            { UnitType.MilliliterPerMin, "ml/M" },
            { UnitType.VoltsPerCell, "V/cell" },
            { UnitType.Dbm, "dBm" },
            { UnitType.Percent, "%" },
            { UnitType.Degrees, "Deg" },
            { UnitType.DegreesPerSecond, "Deg/s" }
        };

        _unitsMetricShortLookup = new()
        {
            { UnitType.None, "" },
            { UnitType.Mah, "mAh" },
            { UnitType.Amps, "A" },
            { UnitType.Feet, "m" },
            { UnitType.Knots, "" },
            { UnitType.MetersPerSecond_x10, "" },
            { UnitType.Celsius_DEPRECATED, "C" },
            { UnitType.MilesPerHour, "kph" },
            { UnitType.Meters_x10_DEPRECATED, "" },
            { UnitType.Volts, "V" },
            { UnitType.Milliliter, "mL" },
            { UnitType.MilliliterPerMin, "ml/M" },
            { UnitType.VoltsPerCell, "V/cell" },
            { UnitType.Dbm, "dBm" },
            { UnitType.Percent, "%" },
            { UnitType.Degrees, "Deg" },
            { UnitType.DegreesPerSecond, "Deg/s" }
        };
    }

    public static string GetUnit(byte unit_System, UnitType unitType)
    {
        // Null means BuildUnitLookups has not run yet.
        if (_unitsUSLookup == null || _unitsMetricLookup == null)
        {
            return string.Empty;
        }

        // Example: GetUnit(1, Feet) returns the UNITS_FEET string, while GetUnit(2, Feet) returns
        // UNITS_METERS.
        if (unit_System == 0 || unit_System == 1)
        {
            if (!_unitsUSLookup.ContainsKey(unitType))
            {
                return string.Empty;
            }
            return _unitsUSLookup[unitType];
        }
        else
        {
            if (!_unitsMetricLookup.ContainsKey(unitType))
            {
                return string.Empty;
            }
            return _unitsMetricLookup[unitType];
        }
    }

    public static string GetUnitShort(byte unit_System, UnitType unitType)
    {
        // Only the long tables are checked. The short ones are assigned right after them in
        // BuildUnitLookups from literals, so they exist once a build has finished.
        if (_unitsUSLookup == null || _unitsMetricLookup == null)
        {
            return string.Empty;
        }

        // Example: GetUnitShort(0, MilesPerHour) gives "mph", and GetUnitShort(5, MilesPerHour)
        // gives "kph".
        if (unit_System == 0 || unit_System == 1)
        {
            if (!_unitsUSShortLookup.ContainsKey(unitType))
            {
                return string.Empty;
            }
            return _unitsUSShortLookup[unitType];
        }
        else
        {
            if (!_unitsMetricShortLookup.ContainsKey(unitType))
            {
                return string.Empty;
            }
            return _unitsMetricShortLookup[unitType];
        }
    }
}
