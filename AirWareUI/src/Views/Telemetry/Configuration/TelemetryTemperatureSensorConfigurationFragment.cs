/*
 * Lets the user edit a temperature sensor's low and high warning limits, then writes them back to
 * the configuration and to the selected model's telemetry warnings. The constructor keeps the
 * configuration and captures the selected model. OnCreateView finds the two limit controls and
 * fills them from the configuration. Configure, CreateTelemetryWarning and SetDisplayValue then
 * pass each limit to ConfigureFragmentHelper under TeleAttributes.Temp, Min first and Max second.
 * Configure reads the controls, so it must run only after OnCreateView has assigned them; before
 * that both control fields are null.
 */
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
using AirWare.UI.Views.Audio_Events;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    internal class TelemetryTemperatureSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        private readonly TemperatureSensorConfiguration _configuration;
        TelemetryConfigurationControl _minControl;
        TelemetryConfigurationControl _maxControl;
        /// <summary>
        /// Captured once in the constructor, so every later warning change in this fragment goes to
        /// this model, even if another model is selected afterwards.
        /// </summary>
        ModelLib.GenericModel.Model _selectedModel;
        public override ITelemetrySensorConfiguration Configuration => _configuration;

        public TelemetryTemperatureSensorConfigurationFragment(TemperatureSensorConfiguration configuration) : base() {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            var view = inflater.Inflate(Resource.Layout.TelemetryTemperatureSensorConfigurationFragment, container, false);
            _minControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minControl);
            _maxControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxControl);
            SetWarningModelValues();
            return view;
        }

        /// <summary>
        /// Labels both controls in Celsius and loads each one from its own side of the
        /// configuration: value, alarm type, alarm file, frequency and content dictionary.
        /// MinAlarmType and MaxAlarmType are read with .Value, so this throws
        /// InvalidOperationException if either has no value.
        /// </summary>
        private void SetWarningModelValues() {
            _minControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Celsius);
            _maxControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Celsius);
            ConfigureFragmentHelper.SetWarningModelValues(_minControl, TeleAttributes.Temp, CompareableState.Min, UnitType.Celsius, _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency, _configuration.MinDictContent);
            ConfigureFragmentHelper.SetWarningModelValues(_maxControl, TeleAttributes.Temp, CompareableState.Max, UnitType.Celsius, _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency, _configuration.MaXDictContent);

        }

        /// <summary>
        /// Saves each limit on its own. A blank field removes any existing warning for that limit
        /// from the selected model and stores float.MaxValue. A filled field converts the control
        /// value, copies the control's alarm settings into the configuration and lets
        /// ConfigureWarning apply them, passing sensorEnable and events_deleted through.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted) {
            bool isminvalEmpty = string.IsNullOrWhiteSpace(_minControl.TextValue);
            bool ismaxvalEmpty = string.IsNullOrWhiteSpace(_maxControl.TextValue);
            
            if (isminvalEmpty) {
                TelemetryWarning warn = ConfigureFragmentHelper.FindWarning(TeleAttributes.Temp, CompareableState.Min);
                if (warn != null) {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warn);
                }
                _configuration.MinVal = float.MaxValue;
            }
            else {
                // The false flag is used when storing a value read from a control; the vario
                // fragment passes true when loading a stored value into a control.
                var properValue = ConfigureFragmentHelper.GetProperValue(_minControl.Value, false, UnitType.Celsius);
                _configuration.MinVal = properValue;
                _configuration.MinAlarmType = _minControl.AlarmType;
                _configuration.MinAlarmFileName = _minControl.Macro;
                _configuration.MinDictContent.IContentDict = _minControl.ContentDictionary;
                _configuration.MinAlarmFrequency = _minControl.Frequency;
                // The Min state and the " Min" suffix identify this warning; the Max branch below
                // repeats the same steps with Max and " Max".
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.Temp, CompareableState.Min, _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value, _configuration.MinDictContent, sensorEnable, " Min", _selectedModel, events_deleted);
            }
            if (ismaxvalEmpty) {
                TelemetryWarning warn = ConfigureFragmentHelper.FindWarning(TeleAttributes.Temp, CompareableState.Max);
                if (warn != null) {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warn);
                }
                _configuration.MaxVal = float.MaxValue;
            }
            else {
                var maxProperValue = ConfigureFragmentHelper.GetProperValue(_maxControl.Value, false, UnitType.Celsius);
                _configuration.MaxVal = maxProperValue;
                _configuration.MaxAlarmType = _maxControl.AlarmType;
                _configuration.MaxAlarmFileName = _maxControl.Macro;
                _configuration.MaXDictContent.IContentDict = _maxControl.ContentDictionary;
                _configuration.MaxAlarmFrequency = _maxControl.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.Temp, CompareableState.Max, _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value, _configuration.MaXDictContent, sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Builds both warnings only when Display is set. Inside that check Display is true, so
        /// ResetCount is the opposite of IsFromAutoConfig: a manual call passes true and an
        /// auto-configuration call passes false. Limits left blank by Configure still come through
        /// here as float.MaxValue.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false) {
            bool ResetCount = IsFromAutoConfig ?false : _configuration.Display;
            if (_configuration.Display) {
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.Temp, CompareableState.Min, _configuration.MinVal, _configuration.MinAlarmType.Value, _configuration.MinAlarmFileName, _configuration.MinAlarmFrequency.Value, ResetCount, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.Temp, CompareableState.Max, _configuration.MaxVal, _configuration.MaxAlarmType.Value, _configuration.MaxAlarmFileName, _configuration.MaxAlarmFrequency.Value, ResetCount, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Forwards the check state and remove flag to the helper for both temperature limits, so
        /// the Min and Max warnings change together.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events) {
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Temp, CompareableState.Min, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.Temp, CompareableState.Max, isChecked, remove, _selectedModel, events);
        }
    }
}
