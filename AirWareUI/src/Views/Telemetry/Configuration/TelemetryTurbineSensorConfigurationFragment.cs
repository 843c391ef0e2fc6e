/*
 * Edits a turbine sensor's telemetry alarms: three minimum-threshold alarms (RPM, ECU voltage,
 * fuel) and one pump-status switch alarm. OnCreateView inflates the layout, binds the controls and
 * fills them from the configuration object through ConfigureFragmentHelper. Configure then reads
 * the controls back into that same configuration object and adds, updates or removes the matching
 * warnings on the selected model. CreateTelemetryWarning and SetDisplayValue act on the same four
 * attribute and comparison pairs without touching the controls. Configure needs OnCreateView to
 * have run first, because only OnCreateView assigns the control fields.
 */
using Android.OS;
using Android.Views;
using AirWare.UI.Controls;
using ModelLib;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry.Configuration;
using System.Collections.Generic;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    class TelemetryTurbineSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// The configuration passed to the constructor, which Configure changes in place; the
        /// Configuration property returns this same object.
        /// </summary>
        readonly TurbineSensorConfiguration _configuration;
        TelemetryConfigurationControl _rpmControl;
        TelemetryConfigurationControl _voltControl;
        TelemetryConfigurationControl _fuelControl;
        /// <summary>
        /// A checkbox rather than a numeric control, because the pump-status alarm is a switch
        /// condition and has no threshold.
        /// </summary>
        TelemetryConfigurationCheckbox _offConditionControl;
        /// <summary>
        /// This control is hidden in FindControls and given a unit label, but Configure never reads
        /// it back.
        /// </summary>
        TelemetryConfigurationControl _pumpVoltControl;

        /// <summary>
        /// Taken once, when the fragment is built, and used by every method; if the global
        /// selection changes later, this fragment still edits the model it captured.
        /// </summary>
        Model _selectedModel;

        public override ITelemetrySensorConfiguration Configuration => _configuration;

        public TelemetryTurbineSensorConfigurationFragment(TurbineSensorConfiguration configuration)
            : base()
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryTurbineSensorConfigurationFragment, container, false);
            // Binding must come before SetWarningModelValues, which writes to every control field
            // and would hit null fields otherwise.
            FindControls(view);

            SetWarningModelValues();

            return view;
        }

        private void FindControls(View view)
        {
            _rpmControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.rpmControl);
            _voltControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.voltControl);
            _fuelControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.fuelControl);
            _offConditionControl = view.FindViewById<TelemetryConfigurationCheckbox>(Resource.Id.offConditionControl);
            _pumpVoltControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxPumpVoltsControl);
            // Gone hides the control and also removes the space it would take in the layout.
            _pumpVoltControl.Visibility = ViewStates.Gone;
        }

        private void SetWarningModelValues()
        {
            _rpmControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.RPM);
            _voltControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Volts);
            _fuelControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Fuel);
            _pumpVoltControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Volts);

            // Each call pairs a control with its telemetry attribute, comparison kind and unit,
            // and passes the stored threshold, alarm type, file name, frequency and content
            // dictionary to show.
            ConfigureFragmentHelper.SetWarningModelValues(_rpmControl, TeleAttributes.SENSORRPM, CompareableState.LessThan, UnitType.RPM,
                _configuration.MinRPMVal, _configuration.MinRPMAlarmType.Value, _configuration.MinRPMAlarmFileName, _configuration.MinRPMAlarmFrequency, _configuration.MinAlarmDictContent);
            ConfigureFragmentHelper.SetWarningModelValues(_voltControl, TeleAttributes.ECUVOLT, CompareableState.LessThan, UnitType.Volts,
                _configuration.MinPackVoltageVal, _configuration.MinPackVoltageAlarmType.Value, _configuration.MinPackVoltageAlarmFileName, _configuration.MinPackVoltageAlarmFrequency, _configuration.MinPackVoltDict);
            ConfigureFragmentHelper.SetWarningModelValues(_fuelControl, TeleAttributes.FUEL_CMD, CompareableState.LessThan, UnitType.Fuel,
                _configuration.MinFuelVal, _configuration.MinFuelAlarmType.Value, _configuration.MinFuelAlarmFileName, _configuration.MinFuelAlarmFrequency, _configuration.MinFuelAlarmDict);
            // Converts the stored byte to the checkbox state: 0 means checked. Configure writes 0
            // when checked and 255 when unchecked, so the state survives a save and reload.
            ConfigureFragmentHelper.SetWarningModelValues(_offConditionControl, TeleAttributes.PUMP_STATUS, CompareableState.Switch, UnitType.Baseline,
                _configuration.OffConditionVal == 0, _configuration.OffConditionAlarmType.Value, _configuration.OffConditionAlarmFileName, _configuration.OffConditionAlarmFrequency, _configuration.OffConditionAlarmDict);
        }

        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // A blank or whitespace-only field means the user cleared it, which removes that alarm
            // instead of storing a value. The checks are taken once, before any changes are made.
            var removeMin = string.IsNullOrWhiteSpace(_rpmControl.TextValue);
            var removePackMin = string.IsNullOrWhiteSpace(_voltControl.TextValue);
            var removeFuelMin = string.IsNullOrWhiteSpace(_fuelControl.TextValue);

            // On removal, the warning is looked up by attribute plus LessThan comparison and
            // dropped from the model's list if one exists. The threshold is then set to
            // float.MaxValue instead of being left at its old value.
            if (removeMin)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.SENSORRPM, CompareableState.LessThan);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
                _configuration.MinRPMVal = float.MaxValue;
            }
            else
            {
                // The entered value is normalised by GetProperValue for the RPM unit before it is
                // stored.
                _configuration.MinRPMVal = ConfigureFragmentHelper.GetProperValue(_rpmControl.Value, false, UnitType.RPM);
                _configuration.MinRPMAlarmType = _rpmControl.AlarmType;
                _configuration.MinRPMAlarmFileName = _rpmControl.Macro;
                _configuration.MinAlarmDictContent.IContentDict = _rpmControl.ContentDictionary;
                _configuration.MinRPMAlarmFrequency = _rpmControl.Frequency;
                // Uses the values just written to the configuration, so the model's warning
                // matches what is stored. The " Min" suffix and the events_deleted list are passed
                // through to the helper.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.SENSORRPM, CompareableState.LessThan, _configuration.MinRPMVal, _configuration.MinRPMAlarmType.Value, _configuration.MinRPMAlarmFileName, _configuration.MinRPMAlarmFrequency.Value, _configuration.MinAlarmDictContent, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // Same clear-or-store pattern as RPM, keyed on the ECU voltage attribute.
            if (removePackMin)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.ECUVOLT, CompareableState.LessThan);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
                _configuration.MinPackVoltageVal = float.MaxValue;
            }
            else
            {
                _configuration.MinPackVoltageVal = ConfigureFragmentHelper.GetProperValue(_voltControl.Value, false, UnitType.Volts);
                _configuration.MinPackVoltageAlarmType = _voltControl.AlarmType;
                _configuration.MinPackVoltageAlarmFileName = _voltControl.Macro;
                _configuration.MinPackVoltDict.IContentDict = _voltControl.ContentDictionary;
                _configuration.MinPackVoltageAlarmFrequency = _voltControl.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.ECUVOLT, CompareableState.LessThan, _configuration.MinPackVoltageVal, _configuration.MinPackVoltageAlarmType.Value, _configuration.MinPackVoltageAlarmFileName, _configuration.MinPackVoltageAlarmFrequency.Value, _configuration.MinPackVoltDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // Same pattern again, keyed on the fuel attribute.
            if (removeFuelMin)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.FUEL_CMD, CompareableState.LessThan);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
                _configuration.MinFuelVal = float.MaxValue;
            }
            else
            {
                _configuration.MinFuelVal = ConfigureFragmentHelper.GetProperValue(_fuelControl.Value, false, UnitType.Fuel);
                _configuration.MinFuelAlarmType = _fuelControl.AlarmType;
                _configuration.MinFuelAlarmFileName = _fuelControl.Macro;
                _configuration.MinFuelAlarmDict.IContentDict = _fuelControl.ContentDictionary;
                _configuration.MinFuelAlarmFrequency = _fuelControl.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.FUEL_CMD, CompareableState.LessThan, _configuration.MinFuelVal, _configuration.MinFuelAlarmType.Value, _configuration.MinFuelAlarmFileName, _configuration.MinFuelAlarmFrequency.Value, _configuration.MinFuelAlarmDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // The switch alarm has no blank-field removal path, so it is written and configured on
            // every call. For example, checked gives 0 and unchecked gives 255, the inverse of the
            // mapping in SetWarningModelValues.
            _configuration.OffConditionVal = _offConditionControl.Checked ? (byte)0 : (byte)255;
            _configuration.OffConditionAlarmType = _offConditionControl.AlarmType;
            _configuration.OffConditionAlarmFileName = _offConditionControl.Macro;
            _configuration.OffConditionAlarmDict.IContentDict = _offConditionControl.ContentDictionary;
            _configuration.OffConditionAlarmFrequency = _offConditionControl.Frequency;
            // Passes an empty suffix instead of " Min", and the Switch comparison instead of
            // LessThan.
            ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.PUMP_STATUS, CompareableState.Switch, _configuration.OffConditionVal, _configuration.OffConditionAlarmType.Value, _configuration.OffConditionAlarmFileName, _configuration.OffConditionAlarmFrequency.Value, _configuration.OffConditionAlarmDict, sensorEnable, "", _selectedModel, events_deleted);
        }

        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            // isFirstChoice is true only for a manual call on a displayed sensor. For example,
            // IsFromAutoConfig false with Display true gives true, while any auto-config call
            // gives false.
            var isFirstChoice = !IsFromAutoConfig && _configuration.Display;
            // When the sensor is not displayed, no warnings are created at all.
            if (_configuration.Display)
            {
                // Reads the stored values directly from the configuration, not from the controls,
                // so it works without the view.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.SENSORRPM, CompareableState.LessThan, _configuration.MinRPMVal, _configuration.MinRPMAlarmType.Value, _configuration.MinRPMAlarmFileName, _configuration.MinRPMAlarmFrequency.Value, isFirstChoice, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.ECUVOLT, CompareableState.LessThan, _configuration.MinPackVoltageVal, _configuration.MinPackVoltageAlarmType.Value, _configuration.MinPackVoltageAlarmFileName, _configuration.MinPackVoltageAlarmFrequency.Value, isFirstChoice, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.FUEL_CMD, CompareableState.LessThan, _configuration.MinFuelVal, _configuration.MinFuelAlarmType.Value, _configuration.MinFuelAlarmFileName, _configuration.MinFuelAlarmFrequency.Value, isFirstChoice, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.PUMP_STATUS, CompareableState.Switch, _configuration.OffConditionVal, _configuration.OffConditionAlarmType.Value, _configuration.OffConditionAlarmFileName, _configuration.OffConditionAlarmFrequency.Value, isFirstChoice, "", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Applies the same isChecked and remove flags to all four warnings, each identified by its
        /// attribute and comparison pair as in Configure.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.SENSORRPM, CompareableState.LessThan, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.ECUVOLT, CompareableState.LessThan, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.FUEL_CMD, CompareableState.LessThan, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.PUMP_STATUS, CompareableState.Switch, isChecked, remove, _selectedModel, events);
        }
    }
}
