/*
 * Android fragments that let the user edit telemetry alarm thresholds for one sensor each: a smart
 * receiver battery, airspeed, altitude and amperage, plus a placeholder with no controls. Each
 * fragment holds the sensor's configuration object and the model that was selected when the
 * fragment was built. OnCreateView inflates the layout, finds the threshold controls and fills
 * them from the configuration through ConfigureFragmentHelper. Configure later reads the controls
 * back: an empty field removes the matching warning from the model, and a filled one is copied
 * into the configuration and handed to the helper. CreateTelemetryWarning rebuilds warnings from
 * the stored configuration alone, and SetDisplayValue forwards a display toggle for each
 * threshold.
 */
using System;
using System.Collections.Generic;
using AirWare.UI.Controls;
using Android.OS;
using Android.Views;
using ModelLib.Audio_Events;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    /// <summary>
    /// Edits four smart battery thresholds: maximum imbalance, maximum temperature, and a minimum
    /// and maximum voltage. Each threshold keeps its settings in its own ConfigurationItem, so the
    /// shared helpers below do the per-threshold work. The four public overrides all repeat the
    /// same attribute and comparison pairs. This matters because a warning is looked up by that
    /// pair alone.
    /// </summary>
    class TelemetrySmartRxBatterySensorConfigurationFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// Configuration object that is read when the views are filled and written by Configure.
        /// The same instance is exposed through Configuration, so callers see every change
        /// Configure makes.
        /// </summary>
        readonly SmartRxBatterySensorConfiguration _configuration;

        /// <summary>
        /// These four control fields stay null until OnCreateView assigns them. Configure and
        /// SetWarningModelValues dereference them, so Configure must only run after the view has
        /// been created.
        /// </summary>
        TelemetryConfigurationControl _imbalanceMax;
        TelemetryConfigurationControl _voltsMin;
        TelemetryConfigurationControl _voltsMax;
        TelemetryConfigurationControl _tempMax;

        /// <summary>
        /// The model whose telemetry warnings are edited. It is captured once in the constructor,
        /// so if a different model is selected later, this fragment still works on the first one.
        /// </summary>
        readonly ModelLib.GenericModel.Model _selectedModel;

        /// <summary>
        /// Returns the same instance that was passed to the constructor, not a copy.
        /// </summary>
        public override ITelemetrySensorConfiguration Configuration => _configuration;

        public TelemetrySmartRxBatterySensorConfigurationFragment(SmartRxBatterySensorConfiguration configuration)
        {
            _configuration = configuration;
            // Reads the global model cache at construction time, not at view creation, so the
            // model is fixed before any view exists.
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout is inflated with attachToRoot false. The fragment host attaches the
            // returned view itself.
            var view = inflater.Inflate(Resource.Layout.TelemetrySmartRxBatterySensorConfigurationFragment, container, false);

            // The controls are looked up by id in the freshly inflated view. If an id is missing
            // from the layout, the field stays null and SetWarningModelValues fails on it.
            _voltsMin = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.voltMinControl1);
            _voltsMax = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.voltMaxControl1);
            _imbalanceMax = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.imbalanceControl1);
            _tempMax = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.tempControl1);

            // The controls are filled only after all four lookups are done, because
            // SetWarningModelValues touches every control field.
            SetWarningModelValues();

            return view;
        }

        /// <summary>
        /// Saves one threshold from its control into configItem and updates the model's warning for
        /// it. A blank field is treated as a request to remove the threshold: the warning found for
        /// this attribute and comparison is deleted, the value is set to float.MaxValue, and the
        /// method returns before any alarm settings are copied. A filled field copies the converted
        /// value, alarm type, macro, content dictionary and frequency, then calls ConfigureWarning.
        /// The order matters because ConfigureWarning receives the values just written to
        /// configItem.
        /// </summary>
        void ConfigureHelper(TelemetryConfigurationControl control, UnitType type,
            TeleAttributes attribute, CompareableState comparison, bool sensorEnable,
            List<int> events_deleted, string suffix, ConfigurationItem configItem)
        {
            // Whitespace counts as empty, so a field holding only spaces removes the threshold
            // just as a cleared one does.
            if (String.IsNullOrWhiteSpace(control.TextValue))
            {
                // FindWarning is given only the attribute and comparison. For the two voltage
                // thresholds, the comparison is the only thing that tells minimum and maximum
                // apart.
                var warning = ConfigureFragmentHelper.FindWarning(attribute, comparison);

                if (warning != null)
                {
                    // If no warning exists yet, nothing is removed. The value below is still
                    // overwritten either way.
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
                }

                // On this early return the alarm type, macro, frequency and dictionary in
                // configItem keep their previous values. Only the numeric value is replaced.
                configItem.Value = float.MaxValue;

                return;
            }

            // The raw control value is converted through GetProperValue for the given unit type
            // before it is stored. Later code, including CreateTelemetryWarning, uses this stored
            // value and not the control's.
            configItem.Value = ConfigureFragmentHelper.GetProperValue(control.Value, false, type);

            // AlarmType and Frequency are read with .Value in the call below. Each must therefore
            // hold a value after this copy, or the nullable access throws
            // InvalidOperationException.
            configItem.AlarmType = control.AlarmType;
            configItem.Macro = control.Macro;
            // Only the inner content dictionary is replaced. The Dictionary object itself stays
            // the same and is what gets passed to ConfigureWarning.
            configItem.Dictionary.IContentDict = control.ContentDictionary;
            configItem.Frequency = control.Frequency;

            // The suffix and events_deleted are passed through unchanged. sensorEnable comes
            // straight from the caller of Configure.
            ConfigureFragmentHelper.ConfigureWarning(attribute, comparison,
                configItem.Value, configItem.AlarmType.Value, configItem.Macro, configItem.Frequency.Value, configItem.Dictionary, 
                sensorEnable, suffix, _selectedModel, events_deleted);

        }

        /// <summary>
        /// Builds a warning from the values already stored in configItem and never reads a control,
        /// so it works even when no view has been created. The .Value reads need AlarmType and
        /// Frequency to hold values.
        /// </summary>
        void CreateWarningHelper(TeleAttributes attribute, CompareableState comparison,
            bool warningEnable, List<int> events_deleted, string suffix, ConfigurationItem configItem)
        {
            ConfigureFragmentHelper.CreateTelemetryWarning(attribute, comparison,
                 configItem.Value, configItem.AlarmType.Value, configItem.Macro, configItem.Frequency.Value,
                 warningEnable, suffix, _selectedModel, events_deleted);
        }

        /// <summary>
        /// Fills one control from configItem. The unit label is set first, then the helper loads
        /// the value and alarm settings for the given attribute and comparison.
        /// </summary>
        void SetWarningHelper(TelemetryConfigurationControl control, UnitType type, 
            TeleAttributes attribute, CompareableState comparison, ConfigurationItem configItem)
        {
            control.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(type);
            ConfigureFragmentHelper.SetWarningModelValues(control, attribute, comparison, type,
                                           configItem.Value, configItem.AlarmType.Value, configItem.Macro, 
                                           configItem.Frequency, configItem.Dictionary);
        }

        /// <summary>
        /// Called from OnCreateView once all four controls are assigned. The argument lists follow
        /// the same attribute and comparison pairs that Configure and SetDisplayValue use.
        /// </summary>
        void SetWarningModelValues()
        {
            SetWarningHelper(_imbalanceMax, UnitType.Volts, TeleAttributes.Battery1ImbalanceMax, CompareableState.GreaterThan, 
                             _configuration.ImbalanceMax);      
            SetWarningHelper(_tempMax, UnitType.Temperature, TeleAttributes.Battery1TemperatureMax, CompareableState.GreaterThan, 
                             _configuration.TemperatureMax);      
            // The two voltage controls share Battery1Voltage. Only LessThan and GreaterThan
            // separate the minimum warning from the maximum one.
            SetWarningHelper(_voltsMin, UnitType.Voltage, TeleAttributes.Battery1Voltage, CompareableState.LessThan, 
                             _configuration.VoltageMin);      
            SetWarningHelper(_voltsMax, UnitType.Voltage, TeleAttributes.Battery1Voltage, CompareableState.GreaterThan, 
                             _configuration.VoltageMax);      
        }

        //In this method we take the attributes set by user data within the fragment, and update our model's telemetry warning.
        //The general idea here, is  -we.found.a.telemetry warning, and we.update.it to match what the user changed. Some 
        //warnings we didn't find because they aren't ones we have previously made when the user went to configure them via import
        //or by editing telemetry values. If those aren't found, we make new ones according to the users changes.
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // Each call handles one threshold on its own. A blank field in one control removes
            // only that threshold's warning and leaves the others as they are.
            ConfigureHelper(_imbalanceMax, UnitType.Volts, TeleAttributes.Battery1ImbalanceMax, CompareableState.GreaterThan,
                            sensorEnable, events_deleted, "", _configuration.ImbalanceMax);
            ConfigureHelper(_tempMax, UnitType.Temperature, TeleAttributes.Battery1TemperatureMax, CompareableState.GreaterThan,
                            sensorEnable, events_deleted, "", _configuration.TemperatureMax);
            ConfigureHelper(_voltsMin, UnitType.Volts, TeleAttributes.Battery1Voltage, CompareableState.LessThan,
                            sensorEnable, events_deleted, " Min", _configuration.VoltageMin);
            ConfigureHelper(_voltsMax, UnitType.Volts, TeleAttributes.Battery1Voltage, CompareableState.GreaterThan,
                            sensorEnable, events_deleted, " Max", _configuration.VoltageMax);
        }

        /// <summary>
        /// Recreates the four warnings from the stored configuration. When Display is false, no
        /// warning is created at all.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            // isDisplay combines the display setting with the origin of the call. For example,
            // with Display true and IsFromAutoConfig true, the warnings are still created, but
            // isDisplay is false.
            bool isDisplay = !IsFromAutoConfig && _configuration.Display;

            // This check uses Display on its own, not isDisplay. An auto-config call therefore
            // still creates warnings as long as Display is true.
            if (_configuration.Display)
            {
                CreateWarningHelper(TeleAttributes.Battery1ImbalanceMax, CompareableState.GreaterThan,
                                    isDisplay, events_deleted, " Max", _configuration.ImbalanceMax);
                CreateWarningHelper(TeleAttributes.Battery1TemperatureMax, CompareableState.GreaterThan,
                                    isDisplay, events_deleted, " Max", _configuration.TemperatureMax);
                CreateWarningHelper(TeleAttributes.Battery1Voltage, CompareableState.LessThan,
                                    true, events_deleted, " Min", _configuration.VoltageMin);
                CreateWarningHelper(TeleAttributes.Battery1Voltage, CompareableState.GreaterThan,
                                    true, events_deleted, " Max", _configuration.VoltageMax);               
            }
        }

        /// <summary>
        /// Applies one display toggle to all four thresholds of this sensor. It uses the same
        /// attribute and comparison pairs as above and passes the same events list to each call.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Battery1ImbalanceMax, CompareableState.GreaterThan, 
                                                    isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Battery1TemperatureMax, CompareableState.GreaterThan, 
                                                    isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Battery1Voltage, CompareableState.LessThan, 
                                                    isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Battery1Voltage, CompareableState.GreaterThan, 
                                                    isChecked, remove, _selectedModel, events);
        }
    }

    /// <summary>
    /// Edits an airspeed minimum and maximum. Each threshold is stored in separate Min and Max
    /// properties on the configuration, so the steps ConfigureHelper does elsewhere are written out
    /// inline here, once per side.
    /// </summary>
    class TelemetryAirSpeedSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// Read when the controls are filled and written by Configure. It is also exposed as
        /// Configuration.
        /// </summary>
        readonly AirspeedSensorConfiguration _configuration;

        TelemetryConfigurationControl _minControl;
        TelemetryConfigurationControl _maxControl;
        /// <summary>
        /// Assigned only in the constructor, so the model selected at that time is the one whose
        /// warnings are changed.
        /// </summary>
        ModelLib.GenericModel.Model _selectedModel;

        public override ITelemetrySensorConfiguration Configuration => _configuration;

        public TelemetryAirSpeedSensorConfigurationFragment(AirspeedSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        /// <summary>
        /// The controls are found by id and then filled. Configure must not run before this,
        /// because it reads both controls.
        /// </summary>
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.TelemetryAirSpeedSensorConfigurationFragment, container, false);

            _minControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minControl);
            _maxControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxControl);

            SetWarningModelValues();

            return view;
        }

        /// <summary>
        /// Each control's unit label is set before its values are loaded. The minimum uses LessThan
        /// and the maximum GreaterThan on the same AirSpeed attribute.
        /// </summary>
        void SetWarningModelValues()
        {
            _minControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.AirSpeed);
            _maxControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.AirSpeed);
            ConfigureFragmentHelper.SetWarningModelValues(_minControl, TeleAttributes.AirSpeed, CompareableState.LessThan, UnitType.AirSpeed,
                                           _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, 
                                           _configuration.MinAlarmFrequency, _configuration.MinAlarmDictContent);
            ConfigureFragmentHelper.SetWarningModelValues(_maxControl, TeleAttributes.AirSpeed, CompareableState.GreaterThan, UnitType.AirSpeed,
                                           _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, 
                                           _configuration.MaxAlarmFrequency, _configuration.MaxAlarmDictContent);
        }

        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // Both fields are checked first, and each side is then handled on its own. Clearing
            // only the minimum removes the minimum warning and still saves the maximum.
            bool minEmpty = String.IsNullOrWhiteSpace(_minControl.TextValue);
            bool maxEmpty = String.IsNullOrWhiteSpace(_maxControl.TextValue);

            if (minEmpty)
            {
                // The warning is looked up by attribute and comparison. If none is found, only the
                // stored value changes.
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.AirSpeed, CompareableState.LessThan);

                if (warning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
                }

                // After the value is replaced, the previous alarm type, file name, frequency and
                // dictionary remain in the configuration.
                _configuration.MinVal = float.MaxValue;
            }
            else
            {
                // The value is converted for the AirSpeed unit before it is stored, and the
                // warning call below reuses the stored result.
                _configuration.MinVal = ConfigureFragmentHelper.GetProperValue(_minControl.Value, false, UnitType.AirSpeed);

                // MinAlarmType and MinAlarmFrequency are read with .Value in the call below, so
                // both must hold values once they are copied from the control.
                _configuration.MinAlarmType = _minControl.AlarmType;
                _configuration.MinAlarmFileName = _minControl.Macro;
                _configuration.MinAlarmFrequency = _minControl.Frequency;
                _configuration.MinAlarmDictContent.IContentDict = _minControl.ContentDictionary;

                // The warning is given the values just stored, with the suffix " Min" and the
                // sensorEnable flag from the caller.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.AirSpeed, CompareableState.LessThan, 
                    _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value, _configuration.MinAlarmDictContent,
                    sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // Mirrors the minimum branch, using GreaterThan, the Max properties and the suffix "
            // Max".
            if (maxEmpty)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.AirSpeed, CompareableState.GreaterThan);

                if (warning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
                }

                _configuration.MaxVal = float.MaxValue;
            }
            else
            {
                _configuration.MaxVal = ConfigureFragmentHelper.GetProperValue(_maxControl.Value, false, UnitType.AirSpeed);

                _configuration.MaxAlarmType = _maxControl.AlarmType;
                _configuration.MaxAlarmFileName = _maxControl.Macro;
                _configuration.MaxAlarmFrequency = _maxControl.Frequency;
                _configuration.MaxAlarmDictContent.IContentDict = _maxControl.ContentDictionary;

                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.AirSpeed, CompareableState.GreaterThan, 
                    _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value, _configuration.MaxAlarmDictContent,
                    sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Builds both warnings from the stored minimum and maximum without reading the controls,
        /// so it does not depend on OnCreateView.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            // isDisplay is false for auto-config calls even when Display is true. The outer check
            // below still uses Display alone.
            bool isDisplay = !IsFromAutoConfig && _configuration.Display;

            if (_configuration.Display)
            {
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.AirSpeed, CompareableState.LessThan,
                                                    _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value,
                                                    isDisplay, " Min", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.AirSpeed, CompareableState.GreaterThan,
                                                    _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value, 
                                                    isDisplay, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Toggles display for both airspeed warnings. They are identified by AirSpeed plus
        /// LessThan or GreaterThan.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.AirSpeed, CompareableState.LessThan, 
                                                    isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.AirSpeed, CompareableState.GreaterThan, 
                                                    isChecked, remove, _selectedModel, events);
        }
    }

    /// <summary>
    /// Edits an altitude minimum and maximum in the same way the airspeed fragment does, but with
    /// the Length unit type and the MinAlarmDict and MaxAlarmDict properties.
    /// </summary>
    class TelemetryAltitudeSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        readonly AltitudeSensorConfiguration _configuration;

        TelemetryConfigurationControl _minControl;
        TelemetryConfigurationControl _maxControl;
        ModelLib.GenericModel.Model _selectedModel;

        public override ITelemetrySensorConfiguration Configuration => _configuration;

        /// <summary>
        /// Keeps the configuration and captures the model selected at this moment. Every later
        /// warning change goes to that model.
        /// </summary>
        public TelemetryAltitudeSensorConfigurationFragment(AltitudeSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        /// <summary>
        /// Configure needs this method to have run first, because it reads both controls that are
        /// assigned here.
        /// </summary>
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.TelemetryAltitudeSensorConfigurationFragment, container, false);

            _minControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minControl);
            _maxControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxControl);

            SetWarningModelValues();

            return view;
        }

        /// <summary>
        /// Loads both controls with Length unit labels and the stored values, keyed by Altitude
        /// with LessThan for the minimum and GreaterThan for the maximum.
        /// </summary>
        void SetWarningModelValues()
        {
            _minControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Length);
            _maxControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Length);
            ConfigureFragmentHelper.SetWarningModelValues(_minControl, TeleAttributes.Altitude, CompareableState.LessThan, UnitType.Length,
                                           _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, 
                                           _configuration.MinAlarmFrequency, _configuration.MinAlarmDict);
            ConfigureFragmentHelper.SetWarningModelValues(_maxControl, TeleAttributes.Altitude, CompareableState.GreaterThan, UnitType.Length,
                                           _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, 
                                           _configuration.MaxAlarmFrequency, _configuration.MaxAlarmDict);
        }

        /// <summary>
        /// Each side is saved or cleared on its own, depending on whether its field is blank or
        /// holds only whitespace.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            bool minEmpty = String.IsNullOrWhiteSpace(_minControl.TextValue);
            bool maxEmpty = String.IsNullOrWhiteSpace(_maxControl.TextValue);

            // A blank minimum deletes the Altitude LessThan warning, if one exists, before the
            // stored value is replaced.
            if (minEmpty)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.Altitude, CompareableState.LessThan);

                if (warning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
                }

                // When the minimum is blank, it is stored as float.MinValue, and the alarm
                // settings for that side are left unchanged.
                _configuration.MinVal = float.MinValue;
            }
            else
            {
                _configuration.MinVal = ConfigureFragmentHelper.GetProperValue(_minControl.Value, false, UnitType.Length);

                _configuration.MinAlarmType = _minControl.AlarmType;
                _configuration.MinAlarmFileName = _minControl.Macro;
                _configuration.MinAlarmDict.IContentDict = _minControl.ContentDictionary;
                _configuration.MinAlarmFrequency = _minControl.Frequency;

                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.Altitude, CompareableState.LessThan, 
                        _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value, _configuration.MinAlarmDict,
                       sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // Mirrors the minimum branch, using GreaterThan, the Max properties and the suffix "
            // Max".
            if(maxEmpty)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.Altitude, CompareableState.GreaterThan);

                if (warning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
                }

                // When the maximum is blank, it is stored as float.MaxValue.
                _configuration.MaxVal = float.MaxValue;
            }
            else
            {
                _configuration.MaxVal = ConfigureFragmentHelper.GetProperValue(_maxControl.Value, false, UnitType.Length);

                _configuration.MaxAlarmType = _maxControl.AlarmType;
                _configuration.MaxAlarmFileName = _maxControl.Macro;
                _configuration.MaxAlarmDict.IContentDict = _maxControl.ContentDictionary;
                _configuration.MaxAlarmFrequency = _maxControl.Frequency;

                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.Altitude, CompareableState.GreaterThan, 
                    _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value, _configuration.MaxAlarmDict,
                    sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Recreates both altitude warnings from the stored values if Display is set. For
        /// auto-config calls, the display flag passed on is false.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            bool isDisplay = !IsFromAutoConfig && _configuration.Display;

            if (_configuration.Display)
            {
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.Altitude, CompareableState.LessThan, 
                        _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value, 
                        isDisplay, " Min", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.Altitude, CompareableState.GreaterThan, 
                    _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value,
                    isDisplay, " Max", _selectedModel, events_deleted);

            }
        }

        /// <summary>
        /// Forwards one display toggle to both altitude warnings, in the same order as above.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Altitude, CompareableState.LessThan, 
                                                    isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Altitude, CompareableState.GreaterThan, 
                                                    isChecked, remove, _selectedModel, events);
        }
    }

    /// <summary>
    /// Edits an amperage minimum and maximum with the Amperes unit type. Its structure matches the
    /// airspeed and altitude fragments.
    /// </summary>
    class TelemetryAmperageSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        readonly AmperageSensorConfiguration _configuration;

        TelemetryConfigurationControl _minControl;
        TelemetryConfigurationControl _maxControl;
        ModelLib.GenericModel.Model _selectedModel;

        public override ITelemetrySensorConfiguration Configuration => _configuration;

        /// <summary>
        /// Stores the configuration and fixes the target model at construction time.
        /// </summary>
        public TelemetryAmperageSensorConfigurationFragment(AmperageSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        /// <summary>
        /// Both controls are assigned here. Configure reads them, so it must run after this method.
        /// </summary>
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.TelemetryAmperageSensorConfigurationFragment, container, false);

            _minControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minControl);
            _maxControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxControl);

            SetWarningModelValues();

            return view;
        }

        /// <summary>
        /// Sets Amperes unit labels, then fills each control from the stored values for Amperage
        /// with LessThan or GreaterThan.
        /// </summary>
        void SetWarningModelValues()
        {
            _minControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Amperes);
            _maxControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Amperes);
            ConfigureFragmentHelper.SetWarningModelValues(_minControl, TeleAttributes.Amperage, CompareableState.LessThan, UnitType.Amperes,
                                           _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, 
                                           _configuration.MinAlarmFrequency, _configuration.MinAlarmDict);
            ConfigureFragmentHelper.SetWarningModelValues(_maxControl, TeleAttributes.Amperage, CompareableState.GreaterThan, UnitType.Amperes,
                                           _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, 
                                           _configuration.MaxAlarmFrequency, _configuration.MaxAlarmDict);
        }

        /// <summary>
        /// Reads both controls. A blank side removes its warning, and a filled side stores the
        /// converted value and alarm settings and then updates the warning.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            bool minEmpty = String.IsNullOrWhiteSpace(_minControl.TextValue);
            bool maxEmpty = String.IsNullOrWhiteSpace(_maxControl.TextValue);

            // A blank minimum finds and removes the Amperage LessThan warning, then replaces only
            // the stored minimum value.
            if (minEmpty)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.Amperage, CompareableState.LessThan);

                if (warning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
                }

                _configuration.MinVal = float.MaxValue;
            }
            else
            {
                _configuration.MinVal = ConfigureFragmentHelper.GetProperValue(_minControl.Value, false, UnitType.Amperes);

                _configuration.MinAlarmType = _minControl.AlarmType;
                _configuration.MinAlarmFileName = _minControl.Macro;
                _configuration.MinAlarmDict.IContentDict = _minControl.ContentDictionary;
                _configuration.MinAlarmFrequency = _minControl.Frequency;

                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.Amperage, CompareableState.LessThan, 
                    _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value, _configuration.MinAlarmDict,
                    sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // Mirrors the minimum branch, using GreaterThan, the Max properties and the suffix "
            // Max".
            if (maxEmpty)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.Amperage, CompareableState.GreaterThan);

                if (warning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
                }

                _configuration.MaxVal = float.MaxValue;
            }
            else
            {
                _configuration.MaxVal = ConfigureFragmentHelper.GetProperValue(_maxControl.Value, false, UnitType.Amperes);

                _configuration.MaxAlarmType = _maxControl.AlarmType;
                _configuration.MaxAlarmFileName = _maxControl.Macro;
                _configuration.MaxAlarmDict.IContentDict = _maxControl.ContentDictionary;
                _configuration.MaxAlarmFrequency = _maxControl.Frequency;

                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.Amperage, CompareableState.GreaterThan, 
                    _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value, _configuration.MaxAlarmDict,
                    sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Rebuilds both amperage warnings from the configuration when Display is true. The display
        /// flag passed on is false for auto-config calls.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            bool isDisplay = !IsFromAutoConfig && _configuration.Display;

            if (_configuration.Display)
            {
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.Amperage, CompareableState.LessThan, 
                        _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value, 
                        isDisplay, " Min", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.Amperage, CompareableState.GreaterThan, 
                    _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value,
                    isDisplay, " Max", _selectedModel, events_deleted);

            }
        }

        /// <summary>
        /// Sends the same display toggle to both amperage warnings.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Amperage, CompareableState.LessThan, 
                                                    isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Amperage, CompareableState.GreaterThan, 
                                                    isChecked, remove, _selectedModel, events);
        }
    }

    /// <summary>
    /// Some SensorConfigurations Do Not have a UI element attached yet
    /// use this as a place holder when required.
    /// </summary>
    class TelemetryEmptyFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// Kept only so Configuration can return it. Nothing in this fragment reads or changes it.
        /// </summary>
        readonly ITelemetrySensorConfiguration _configuration;

        public override ITelemetrySensorConfiguration Configuration => _configuration;

        /// <summary>
        /// Accepts any sensor configuration type, because nothing here depends on specific fields.
        /// </summary>
        public TelemetryEmptyFragment(ITelemetrySensorConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Inflates a layout that has no threshold controls. No fields are assigned, and no helper
        /// is called.
        /// </summary>
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.TelemetryEmptyFragment, container, false);
        }

        /// <summary>
        /// Does nothing, so the model's warnings and the configuration are left as they were,
        /// whatever the flag and list hold.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
        }

        /// <summary>
        /// Does nothing. No warning is created, even when the configuration's display setting is
        /// on.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
        }

        /// <summary>
        /// Does nothing, so a display toggle never affects warnings for sensors that use this
        /// fragment.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
        }
    }
}
