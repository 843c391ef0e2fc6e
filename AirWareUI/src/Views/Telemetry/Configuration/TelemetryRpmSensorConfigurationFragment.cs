/*
 * Edits the selected model's RPM telemetry settings: minimum and maximum alarm thresholds, a
 * ratio, and a pole count chosen from a spinner. OnCreateView finds the controls and builds the
 * pole options before filling anything from the stored configuration, because selecting a pole
 * value needs the options in place. Configure reads the controls back, updates or removes the MIN
 * and MAX warnings through ConfigureFragmentHelper, and stores the ratio and poles.
 * CreateTelemetryWarning and SetDisplayValue act on both warnings of the model captured at
 * construction.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using AirWare.UI.Controls;
using Android.Views;
using Android.Widget;
using AirWare;
using ModelLib.Audio_Events;
using Shared.StorageModels.Telemetry.Configuration;
using Android.Content;
using ModelLib.GenericModel;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    class TelemetryRpmSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        private readonly RpmSensorConfiguration _configuration;
        private NumberTextEdit _editTextRatio;
        private AirWareSpinner _polesSpinner;
        private TelemetryConfigurationControl _minControl, _maxControl;
        /// <summary>
        /// Taken once from the global cache in the constructor and used by every later call.
        /// </summary>
        Model _selectedModel;

        public override ITelemetrySensorConfiguration Configuration
        {
            get { return _configuration; }
        }

        public TelemetryRpmSensorConfigurationFragment(RpmSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated against the container without attaching, leaving the attach step to the
            // fragment manager.
            var view = inflater.Inflate(Resource.Layout.TelemetryRpmSensorConfigurationFragment, container, false);
            _minControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minControl);
            _maxControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxControl);
            _editTextRatio = view.FindViewById<NumberTextEdit>(Resource.Id.editTextRatio);
            _polesSpinner = (AirWareSpinner)view.FindViewById(Resource.Id.telemetryPolesAirWareSpinner);
            _polesSpinner.Title = Resources.GetString(Resource.String.AirWare_14421_9575);
            _polesSpinner.HelperText = Resources.GetString(Resource.String.Warning_SubTitle);
            InitializeSpinner();
            SetWarningModelValues();
            return view;
        }

        /// <summary>
        /// Builds 17 options: "Inh" mapped to 0, then every even count from 2 to 32 mapped to
        /// itself.
        /// </summary>
        private void InitializeSpinner()
        {
            Dictionary<string, int> spinnerValueArray = new Dictionary<string, int>();
            spinnerValueArray.Add("Inh", 0);
            for (int i = 2; i <= 32; i += 2)
            {
                spinnerValueArray.Add(i.ToString(), i);
            }
            _polesSpinner.SetOptions(spinnerValueArray, true);
        }

        private void SetWarningModelValues()
        {
            _minControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Rpm);
            _maxControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Rpm);

            ConfigureFragmentHelper.SetWarningModelValues(_minControl, TeleAttributes.RPM, CompareableState.MIN, UnitType.Rpm, _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency, _configuration.MinAlarmDict);
            ConfigureFragmentHelper.SetWarningModelValues(_maxControl, TeleAttributes.RPM, CompareableState.MAX, UnitType.Rpm, _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency, _configuration.MaxAlarmDict);

            _editTextRatio.Value = _configuration.Ratio;
            // A stored pole count outside the options, such as 3 or 34, falls back to 0, the "Inh"
            // entry.
            if (_polesSpinner.GetOptions().ContainsValue(_configuration.Poles.Value))
            {
                _polesSpinner.SetSelectedItem(_configuration.Poles.Value, true);
            }
            else
            {
                _polesSpinner.SetSelectedItem(0, true);
            }
        }

        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            bool isMinValueEmpty = string.IsNullOrWhiteSpace(_minControl.TextValue);
            bool isMaxValueEmpty = string.IsNullOrWhiteSpace(_maxControl.TextValue);
            // Emptiness of all three fields is read before any configuration field changes.
            bool isRatioEmpty = string.IsNullOrWhiteSpace(_editTextRatio.Text);

            // A blank minimum removes any RPM MIN warning and stores Single.MaxValue in place of a
            // value. Otherwise GetProperValue converts the value for the RPM unit, and it is saved
            // with its alarm settings before ConfigureWarning is called with the " Min" suffix.
            if (isMinValueEmpty)
            {
                var foundRpmMinWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.RPM, CompareableState.MIN);
                if (foundRpmMinWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(foundRpmMinWarning);
                }
                _configuration.MinVal = Single.MaxValue;
            }
            else
            {
                _configuration.MinVal = ConfigureFragmentHelper.GetProperValue(_minControl.Value, false, UnitType.Rpm);
                _configuration.MinAlarmType = _minControl.AlarmType;
                _configuration.MinAlarmFileName = _minControl.Macro;
                _configuration.MinAlarmDict.IContentDict = _minControl.ContentDictionary;
                _configuration.MinAlarmFrequency = _minControl.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.RPM, CompareableState.MIN, _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value, _configuration.MinAlarmDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }
            // The maximum follows the same steps independently of the minimum, with " Max" as the
            // suffix.
            if (isMaxValueEmpty)
            {
                var foundRpmMaxWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.RPM, CompareableState.MAX);
                if (foundRpmMaxWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(foundRpmMaxWarning);
                }
                // Single.MaxValue marks "no maximum".
                _configuration.MaxVal = Single.MaxValue;
            }
            else
            {
                _configuration.MaxVal = ConfigureFragmentHelper.GetProperValue(_maxControl.Value, false, UnitType.Rpm);
                _configuration.MaxAlarmType = _maxControl.AlarmType;
                _configuration.MaxAlarmFileName = _maxControl.Macro;
                _configuration.MaxAlarmDict.IContentDict = _maxControl.ContentDictionary;
                _configuration.MaxAlarmFrequency = _maxControl.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.RPM, CompareableState.MAX, _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value, _configuration.MaxAlarmDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }
            // A blank ratio is stored as 0. Text that Single.TryParse rejects under the current
            // culture, such as "abc", leaves the previous ratio unchanged, and a parsed value
            // replaces it.
            if (isRatioEmpty)
            {
                _configuration.Ratio = 0;
            }
            else
            {
                float floatValue;
                if (Single.TryParse(_editTextRatio.Text, out floatValue))
                {
                    _configuration.Ratio = floatValue;
                }
            }
            // Poles is overwritten from the spinner's selection on every call, whatever happened
            // to the other fields.
            _configuration.Poles = _polesSpinner.SelectedItem;
        }

        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            bool IsFromDisplay;
            // IsFromDisplay holds only when Display is set and the call is not from
            // auto-configuration; when Display is false neither warning is created.
            IsFromDisplay = !IsFromAutoConfig && _configuration.Display;
            if (_configuration.Display)
            {
                // A cleared threshold is passed on as its stored Single.MaxValue.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.RPM, CompareableState.MIN, _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value, IsFromDisplay, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.RPM, CompareableState.MAX, _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value, IsFromDisplay, " Max", _selectedModel, events_deleted);
            }
        }

        public override void SetDisplayValue(Boolean isChecked, Boolean remove, List<int> events)
        {
            // The display flag and removal choice are applied to the MIN and MAX warnings alike.
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.RPM, CompareableState.MIN, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.RPM, CompareableState.MAX, isChecked, remove, _selectedModel, events);
        }
    }
}
