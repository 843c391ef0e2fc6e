/*
 * Lets the user edit a voltage sensor's low and high warning limits and its LiPo cell count, then
 * writes them back to the configuration and to the selected model's telemetry warnings.
 * OnCreateView finds the two limit controls and the cell spinner, fills the spinner and loads the
 * configuration. Only then does it subscribe to the spinner, so that picking a cell count rewrites
 * both limits. Configure, CreateTelemetryWarning and SetDisplayValue pass each limit to
 * ConfigureFragmentHelper under TeleAttributes.Voltage, Min before Max. Unlike the temperature
 * fragment, Configure stores voltage values without GetProperValue conversion.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;

using Shared.StorageModels.Telemetry.Configuration;
using AirWare.UI.Util;
using AirWare.UI.Views.Telemetry;
using ModelLib.Audio_Events;
using System.Linq;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    internal class TelemetryVoltageSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        private readonly VoltSensorConfiguration _configuration;
        AirWareSpinner _lipoSpinner;
        TelemetryConfigurationControl _minControl;
        TelemetryConfigurationControl _maxControl;
        /// <summary>
        /// Captured once in the constructor, so warnings removed or configured later go to this
        /// model.
        /// </summary>
        ModelLib.GenericModel.Model _selectedModel;
        public override ITelemetrySensorConfiguration Configuration => _configuration;

        public TelemetryVoltageSensorConfigurationFragment(VoltSensorConfiguration configuration) : base() {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            var view = inflater.Inflate(Resource.Layout.TelemetryVoltageSensorConfigurationFragment, container, false);
            _minControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minControl);
            _maxControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxControl);
            this._lipoSpinner = (AirWareSpinner)view.FindViewById(Resource.Id.lipoCountSpinner);
            this._lipoSpinner.Title = Resources.GetString(Resource.String.AirWare_14404_9545);
            this._lipoSpinner.HelperText = Resources.GetString(Resource.String.Warning_SubTitle);
            InitializeSpinner();
            
            SetWarningModelValues();
            // Any ItemSelected raised synchronously by the SetSelectedItem call in
            // SetWarningModelValues happens before this subscription. The stored limits are
            // therefore shown rather than being replaced by values computed from the cell count.
            _lipoSpinner.ItemSelected += TelemetryVoltageAirWareSpinnerThirdRowItemSelected;
            return view;
        }

        /// <summary>
        /// Derives both limits from the selected cell count e.Value: the low limit is e.Value times
        /// 3, and the high limit is e.Value times 4.2 plus 0.2. For 3 cells that gives 9 and 12.8;
        /// for 1 cell it gives 3 and 4.4. Any limits typed earlier are overwritten.
        /// </summary>
        private void TelemetryVoltageAirWareSpinnerThirdRowItemSelected(object sender, KeyValuePair<string, int> e) {
            _minControl.Value = (e.Value * 3);
            _maxControl.Value = (float)((e.Value * 4.2) + 0.2);
        }

        /// <summary>
        /// MinDictionary and MaxDictonary serve as the content dictionaries for the two limits, and
        /// a stored cell count of 0 selects 1. Alarm types are read with .Value, so this throws
        /// InvalidOperationException when one has no value.
        /// </summary>
        private void SetWarningModelValues() {
            _minControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Volt);
            _maxControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Volt);
            ConfigureFragmentHelper.SetWarningModelValues(_minControl, TeleAttributes.Voltage, CompareableState.Min, UnitType.Volt, _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency, _configuration.MinDictionary);
            ConfigureFragmentHelper.SetWarningModelValues(_maxControl, TeleAttributes.Voltage, CompareableState.Max, UnitType.Volt, _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency, _configuration.MaxDictonary);
            _lipoSpinner.SetSelectedItem(_configuration.LipoVal.Value == 0 ? 1 : _configuration.LipoVal.Value, true);
        }

        /// <summary>
        /// Option labels come from string resources and map to cell counts 1 to 12. Zero is not
        /// among the options, and SetWarningModelValues maps a stored 0 to 1.
        /// </summary>
        private void InitializeSpinner() {
            var LipoDictionary = new Dictionary<string, int>
              {
                    { Resources.GetString(Resource.String.LiPo_Option_One), 1 },
                    { Resources.GetString(Resource.String.LiPo_Option_Two), 2 },
                    { Resources.GetString(Resource.String.LiPo_Option_Three), 3 },
                    { Resources.GetString(Resource.String.LiPo_Option_Four), 4 },
                    { Resources.GetString(Resource.String.LiPo_Option_Five), 5 },
                    { Resources.GetString(Resource.String.LiPo_Option_Six), 6 },
                    { Resources.GetString(Resource.String.LiPo_Option_Seven), 7 },
                    { Resources.GetString(Resource.String.LiPo_Option_Eight), 8 },
                    { Resources.GetString(Resource.String.LiPo_Option_Nine), 9 },
                    { Resources.GetString(Resource.String.LiPo_Option_Ten), 10 },
                    { Resources.GetString(Resource.String.LiPo_Option_Eleven), 11 },
                    { Resources.GetString(Resource.String.LiPo_Option_Tweleve), 12 }
                };
            _lipoSpinner.SetOptions(LipoDictionary, true);
        }

        /// <summary>
        /// The cell count is saved first, whatever the limits hold. A blank low field removes any
        /// existing Voltage Min warning from the selected model and stores float.MaxValue. A filled
        /// field stores the raw control value and alarm settings, then calls ConfigureWarning with
        /// them, passing sensorEnable and events_deleted through. The controls are read directly,
        /// so OnCreateView must have run first.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted) {
            bool isminvalEmpty = string.IsNullOrWhiteSpace(_minControl.TextValue);
            bool ismaxvalEmpty = string.IsNullOrWhiteSpace(_maxControl.TextValue);
            _configuration.LipoVal = _lipoSpinner.SelectedItem;
            if (isminvalEmpty) {
                TelemetryWarning warn = ConfigureFragmentHelper.FindWarning(TeleAttributes.Voltage, CompareableState.Min);
                if (warn != null) {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warn);
                }
                _configuration.MinVal = float.MaxValue;
            }
            else {
                _configuration.MinVal = _minControl.Value;
                _configuration.MinAlarmType = _minControl.AlarmType;
                _configuration.MinAlarmFileName = _minControl.Macro;
                _configuration.MinAlarmFrequency = _minControl.Frequency;
                // The configuration keeps its MinDictionary object; only that object's
                // IContentDict is set from the control.
                _configuration.MinDictionary.IContentDict = _minControl.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.Voltage, CompareableState.Min, _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value, _configuration.MinDictionary, sensorEnable, " Min", _selectedModel, events_deleted);
            }
            // A blank high limit removes the high warning and stores float.MaxValue, like the
            // blank low value.
            if (ismaxvalEmpty) {
                TelemetryWarning warn = ConfigureFragmentHelper.FindWarning(TeleAttributes.Voltage, CompareableState.Max);
                if (warn != null) {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warn);
                }
                _configuration.MaxVal = float.MaxValue;
            }
            else {
                _configuration.MaxVal = _maxControl.Value;
                _configuration.MaxAlarmType = _maxControl.AlarmType;
                _configuration.MaxAlarmFileName = _maxControl.Macro;
                _configuration.MaxAlarmFrequency = _maxControl.Frequency;
                _configuration.MaxDictonary.IContentDict = _maxControl.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.Voltage, CompareableState.Max, _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value, _configuration.MaxDictonary, sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Both warnings are built only when Display is set. Inside that check ResetCount equals
        /// !IsFromAutoConfig, so a manual call passes true and an auto-configuration call passes
        /// false. A limit left blank by Configure is passed as float.MaxValue.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false) {
            bool ResetCount = IsFromAutoConfig ? false : _configuration.Display;
            if (_configuration.Display) {
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.Voltage, CompareableState.Min, _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value, ResetCount, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.Voltage, CompareableState.Max, _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value, ResetCount, " Max", _selectedModel, events_deleted);
            }
        }
        /// <summary>
        /// Applies the same check state and remove flag to the Min and Max voltage warnings through
        /// the helper.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events) {
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Voltage, CompareableState.Min, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Voltage, CompareableState.Max, isChecked, remove, _selectedModel, events);
        }
    }
}
