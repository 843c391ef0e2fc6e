/*
 * Edits three telemetry alarm thresholds of a flight battery sensor: a maximum current, a maximum
 * capacity and a minimum FET temperature. OnCreateView binds three controls and fills them from
 * the stored configuration. Configure later reads the controls back, writes the values into the
 * same configuration object, and adds, updates or removes the matching warning on the model
 * selected at construction. CreateTelemetryWarning rebuilds the warnings from stored values alone,
 * and SetDisplayValue passes display changes to them. Each threshold is identified throughout by a
 * telemetry attribute paired with a comparison direction, so those pairs must match in every
 * method.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using ModelLib.GenericModel;
using ModelLib.Audio_Events;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    class TelemetryFlightPackCapacityFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// The configuration passed in is edited in place: Configure writes into it and
        /// CreateTelemetryWarning reads from it, so callers see the changes without any return
        /// value.
        /// </summary>
        private readonly FlightBatteryChargeSensorConfiguration _configuration;
        /// <summary>
        /// Bound in FindControls during OnCreateView. SetWarningModelValues and Configure
        /// dereference these fields, so neither can run before the view is created.
        /// </summary>
        private TelemetryConfigurationControl _ampMaxControl;
        private TelemetryConfigurationControl _capMaxControl;
        private TelemetryConfigurationControl _tempMinControl;
        /// <summary>
        /// Captured once in the constructor, so warnings are removed from and written to the model
        /// selected at that moment, even if the selection changes later.
        /// </summary>
        private Model _selectedModel;

        /// <summary>
        /// Exposes the concrete battery configuration through the shared configuration interface.
        /// </summary>
        public override ITelemetrySensorConfiguration Configuration => _configuration;

        public TelemetryFlightPackCapacityFragment(FlightBatteryChargeSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryFlightPackCapacity, container, false);
            
            // The controls must be bound before SetWarningModelValues, which writes labels and
            // stored values into them.
            FindControls(view);
            SetWarningModelValues();
            
            return view;
        }

        private void FindControls(View view)
        {
            _ampMaxControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.ampMaxControl);
            _capMaxControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.capMaxControl);
            _tempMinControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.tempMinControl);
        }
        
        private void SetWarningModelValues()
        {
            // Unit labels are amps for current, milliamps for capacity and temperature units for
            // the FET temperature.
            _ampMaxControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Amp);
            _capMaxControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Milliamp);
            _tempMinControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Temperature);

            // Each call loads one control from its stored threshold, alarm type, macro file,
            // frequency and content dictionary. The attribute and comparison passed here are the
            // same pairs that Configure and CreateTelemetryWarning use.
            ConfigureFragmentHelper.SetWarningModelValues(_ampMaxControl, TeleAttributes.intDcurrent, CompareableState.ABOVE_EQUALS, UnitType.Amp, 
                _configuration.AmpsMaxVal, _configuration.AmpsAlarmType.Value, _configuration.AmpsAlarmFileName, 
                _configuration.AmpsAlarmFrequency, _configuration.AmpsAlarmDictContent);

            ConfigureFragmentHelper.SetWarningModelValues(_capMaxControl, TeleAttributes.intCapacity, CompareableState.ABOVE_EQUALS, UnitType.Milliamp, 
                _configuration.CapacityMaxVal, _configuration.CapacityAlarmType.Value, _configuration.CapacityAlarmFileName, 
                _configuration.CapacityAlarmFrequency, _configuration.CapacityAlarmDictContent);

            // The temperature threshold is a lower limit, so it uses BELOW_EQUALS, while the other
            // two use ABOVE_EQUALS.
            ConfigureFragmentHelper.SetWarningModelValues(_tempMinControl, TeleAttributes.FETtemp, CompareableState.BELOW_EQUALS, UnitType.Temperature, 
                _configuration.TempMinVal, _configuration.TempAlarmType.Value, _configuration.TempAlarmFileName, 
                _configuration.TempAlarmFrequency, _configuration.TempAlarmDictContent);
        }

        /// <summary>
        /// Handles each threshold independently. Blank or whitespace text clears the threshold.
        /// Anything else stores the control's settings and hands them to ConfigureWarning, along
        /// with sensorEnable and the events_deleted list.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // Emptiness is judged on the raw text rather than on the parsed Value, so a field
            // holding only spaces counts as cleared.
            bool ampMaxIsEmpty = string.IsNullOrWhiteSpace(_ampMaxControl.TextValue);
            bool capMaxIsEmpty = string.IsNullOrWhiteSpace(_capMaxControl.TextValue);
            bool tempMinIsEmpty = string.IsNullOrWhiteSpace(_tempMinControl.TextValue);

            if (ampMaxIsEmpty)
            {
                // Clearing looks up the existing warning by attribute and comparison and removes
                // it from the selected model only when one is found. If none is found, only the
                // stored value is reset.
                var warninEvent = ConfigureFragmentHelper.FindWarning(TeleAttributes.intDcurrent, CompareableState.ABOVE_EQUALS);
                if (warninEvent != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warninEvent);
                
                // A cleared threshold is stored as float.MaxValue rather than left at its last
                // value.
                _configuration.AmpsMaxVal = float.MaxValue;
            }
            else
            {
                // The value passes through GetProperValue with UnitType.Amp and false before it is
                // stored, so the configuration holds the converted figure, not necessarily what
                // the control shows.
                _configuration.AmpsMaxVal = ConfigureFragmentHelper.GetProperValue(_ampMaxControl.Value, false, UnitType.Amp);
                _configuration.AmpsAlarmType = _ampMaxControl.AlarmType;
                _configuration.AmpsAlarmFileName = _ampMaxControl.Macro;
                // Only the dictionary inside the existing content object is replaced; the object
                // the configuration holds stays the same.
                _configuration.AmpsAlarmDictContent.IContentDict = _ampMaxControl.ContentDictionary;
                _configuration.AmpsAlarmFrequency = _ampMaxControl.Frequency;

                // Called after all fields are stored, so it receives the values just written. The
                // " Max" suffix travels with the warning.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.intDcurrent, CompareableState.ABOVE_EQUALS,
                    _configuration.AmpsMaxVal, _configuration.AmpsAlarmType.Value, _configuration.AmpsAlarmFileName,
                    _configuration.AmpsAlarmFrequency.Value, _configuration.AmpsAlarmDictContent, sensorEnable, 
                    " Max", _selectedModel, events_deleted);
            }
            
            if (capMaxIsEmpty)
            {
                var warninEvent = ConfigureFragmentHelper.FindWarning(TeleAttributes.intCapacity, CompareableState.ABOVE_EQUALS);
                if (warninEvent != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warninEvent);

                _configuration.CapacityMaxVal = float.MaxValue;
            }
            else
            {
                _configuration.CapacityMaxVal = ConfigureFragmentHelper.GetProperValue(_capMaxControl.Value, false, UnitType.Milliamp);
                _configuration.CapacityAlarmType = _capMaxControl.AlarmType;
                _configuration.CapacityAlarmFileName = _capMaxControl.Macro;
                _configuration.CapacityAlarmDictContent.IContentDict = _capMaxControl.ContentDictionary;
                _configuration.CapacityAlarmFrequency = _capMaxControl.Frequency;

                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.intCapacity, CompareableState.ABOVE_EQUALS,
                    _configuration.CapacityMaxVal, _configuration.CapacityAlarmType.Value, _configuration.CapacityAlarmFileName,
                    _configuration.CapacityAlarmFrequency.Value, _configuration.CapacityAlarmDictContent, sensorEnable, 
                    " Max", _selectedModel, events_deleted);
            }

            if (tempMinIsEmpty)
            {
                var warninEvent = ConfigureFragmentHelper.FindWarning(TeleAttributes.FETtemp, CompareableState.BELOW_EQUALS);
                if (warninEvent != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warninEvent);

                // Same reset as the other branches: this lower limit is also stored as
                // float.MaxValue when cleared.
                _configuration.TempMinVal = float.MaxValue;
            }
            else
            {
                // Converted with the temperature unit type, matching the label set in
                // SetWarningModelValues.
                _configuration.TempMinVal = ConfigureFragmentHelper.GetProperValue(_tempMinControl.Value, false, UnitType.Temperature);
                _configuration.TempAlarmType = _tempMinControl.AlarmType;
                _configuration.TempAlarmFileName = _tempMinControl.Macro;
                _configuration.TempAlarmDictContent.IContentDict = _tempMinControl.ContentDictionary;
                _configuration.TempAlarmFrequency = _tempMinControl.Frequency;

                // Passes " Min" because this is the lower-limit warning.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.FETtemp, CompareableState.BELOW_EQUALS,
                    _configuration.TempMinVal, _configuration.TempAlarmType.Value, _configuration.TempAlarmFileName,
                    _configuration.TempAlarmFrequency.Value, _configuration.TempAlarmDictContent, sensorEnable, 
                    " Min", _selectedModel, events_deleted);
            }
        }
        
        /// <summary>
        /// Builds all three warnings from stored configuration values without reading any control,
        /// so it does not depend on OnCreateView. Inside the Display check, sensorEnable reduces to
        /// !IsFromAutoConfig. With Display true, a normal call passes true and an auto-config call
        /// passes false; with Display false, nothing is created.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            bool sensorEnable = !IsFromAutoConfig && _configuration.Display;
            if (_configuration.Display)
            {
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.intDcurrent, CompareableState.ABOVE_EQUALS,
                    _configuration.AmpsMaxVal, _configuration.AmpsAlarmType.Value, _configuration.AmpsAlarmFileName,
                    _configuration.AmpsAlarmFrequency.Value, sensorEnable, " Max", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.intCapacity, CompareableState.ABOVE_EQUALS,
                    _configuration.CapacityMaxVal, _configuration.CapacityAlarmType.Value, _configuration.CapacityAlarmFileName,
                    _configuration.CapacityAlarmFrequency.Value, sensorEnable, " Max", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.FETtemp, CompareableState.BELOW_EQUALS,
                    _configuration.TempMinVal, _configuration.TempAlarmType.Value, _configuration.TempAlarmFileName,
                    _configuration.TempAlarmFrequency.Value, sensorEnable, " Min", _selectedModel, events_deleted);
            }
        }

        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            // Applies the same isChecked and remove flags to each of the three attribute and
            // comparison pairs, in the same order as the other methods.
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.intDcurrent, CompareableState.ABOVE_EQUALS, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.intCapacity, CompareableState.ABOVE_EQUALS, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.FETtemp, CompareableState.BELOW_EQUALS, isChecked, remove, _selectedModel, events);
        }
    }
}
