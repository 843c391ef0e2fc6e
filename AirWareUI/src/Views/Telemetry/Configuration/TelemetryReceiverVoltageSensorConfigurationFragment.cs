/*
 * Edits the selected model's receiver-voltage telemetry alarms: a minimum and a maximum threshold,
 * each with its own alarm type, sound file, frequency and content dictionary. The view fills the
 * two controls from the stored configuration. Configure later reads them back, writes the values
 * into the configuration, and creates or updates a warning through ConfigureFragmentHelper, or
 * removes the warning when a field is blank. CreateTelemetryWarning and SetDisplayValue act on
 * both warnings together, and all of these use the model captured when the fragment was
 * constructed.
 */
using System;
using System.Collections.Generic;
using AirWare.UI.Controls;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare;
using ModelLib.Audio_Events;
using Shared.StorageModels.Telemetry.Configuration;
using Android.Content;
using ModelLib.GenericModel;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    class TelemetryReceiverVoltageSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        private readonly ReceiverVoltageSensorConfiguration _configuration;
        private TelemetryConfigurationControl _minControl, _maxControl;
        /// <summary>
        /// Taken once from the global cache in the constructor, so a later change of selection does
        /// not reach this fragment.
        /// </summary>
        Model _selectedModel;

        public override ITelemetrySensorConfiguration Configuration
        {
            get { return _configuration; }
        }

        public TelemetryReceiverVoltageSensorConfigurationFragment(ReceiverVoltageSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with no parent, so the returned view gets no layout parameters from a
            // container.
            var view = inflater.Inflate(Resource.Layout.TelemetryReceiverVoltageSensorConfigurationFragment, null);
            FindControls(view);
            // Must follow FindControls, since it writes into both controls.
            SetWarningModelValues();
            return view;
        }

        private void FindControls(View view)
        {
            _minControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minControl);
            _maxControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxControl);
        }

        private void SetWarningModelValues()
        {
            _minControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Voltage);
            _maxControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Voltage);

            // Each control is filled from its own set of min or max fields, keyed by ReceiverVolt
            // with the MIN or MAX comparison.
            ConfigureFragmentHelper.SetWarningModelValues(_minControl, TeleAttributes.ReceiverVolt, CompareableState.MIN, UnitType.Voltage, _configuration.RXVoltMinVal, _configuration.RXVoltMinAlarmType.Value, _configuration.RXVoltMinAlarmFileName, _configuration.RXVoltMinAlarmFrequency, _configuration.RxVoltMinAlarmDict);
            ConfigureFragmentHelper.SetWarningModelValues(_maxControl, TeleAttributes.ReceiverVolt, CompareableState.MAX, UnitType.Voltage, _configuration.RXVoltMaxVal, _configuration.RXVoltMaxAlarmType.Value, _configuration.RXVoltMaxAlarmFileName, _configuration.RXVoltMaxAlarmFrequency, _configuration.RxVoltMaxAlarmDict);
        }


        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // Blank or whitespace-only text means that threshold was cleared.
            bool isMinValueEmpty = string.IsNullOrWhiteSpace(_minControl.TextValue);
            bool isMaxValueEmpty = string.IsNullOrWhiteSpace(_maxControl.TextValue);

            // A cleared minimum drops any existing ReceiverVolt MIN warning from the model and
            // stores Single.MaxValue in place of a value, leaving the other min alarm fields as
            // they were.
            if (isMinValueEmpty)
            {
                var foundReceiverVoltMinWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.ReceiverVolt, CompareableState.MIN);
                if (foundReceiverVoltMinWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(foundReceiverVoltMinWarning);
                }
                _configuration.RXVoltMinVal = Single.MaxValue;
            }
            else
            {
                // The control's value goes through GetProperValue for the voltage unit before it
                // is stored. The alarm settings are copied next, so ConfigureWarning receives the
                // stored values, with " Min" as the label suffix.
                _configuration.RXVoltMinVal = ConfigureFragmentHelper.GetProperValue(_minControl.Value, false, UnitType.Voltage);
                _configuration.RXVoltMinAlarmType = _minControl.AlarmType;
                _configuration.RXVoltMinAlarmFileName = _minControl.Macro;
                _configuration.RxVoltMinAlarmDict.IContentDict = _minControl.ContentDictionary;
                _configuration.RXVoltMinAlarmFrequency = _minControl.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.ReceiverVolt, CompareableState.MIN, _configuration.RXVoltMinVal, _configuration.RXVoltMinAlarmType.Value, _configuration.RXVoltMinAlarmFileName, _configuration.RXVoltMinAlarmFrequency.Value, _configuration.RxVoltMinAlarmDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }
            // The maximum is handled the same way, independently of the minimum, so one can be
            // cleared while the other is kept.
            if (isMaxValueEmpty)
            {
                var foundReceiverVoltMaxWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.ReceiverVolt, CompareableState.MAX);
                if (foundReceiverVoltMaxWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(foundReceiverVoltMaxWarning);
                }
                _configuration.RXVoltMaxVal = Single.MaxValue;
            }
            else
            {
                _configuration.RXVoltMaxVal = ConfigureFragmentHelper.GetProperValue(_maxControl.Value, false, UnitType.Voltage);
                _configuration.RXVoltMaxAlarmType = _maxControl.AlarmType;
                _configuration.RXVoltMaxAlarmFileName = _maxControl.Macro;
                _configuration.RxVoltMaxAlarmDict.IContentDict = _maxControl.ContentDictionary;
                _configuration.RXVoltMaxAlarmFrequency = _maxControl.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.ReceiverVolt, CompareableState.MAX, _configuration.RXVoltMaxVal, _configuration.RXVoltMaxAlarmType.Value, _configuration.RXVoltMaxAlarmFileName, _configuration.RXVoltMaxAlarmFrequency.Value, _configuration.RxVoltMaxAlarmDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }

        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            bool IsFromDisplay;
            // IsFromDisplay is true only when Display is set and the call is not from
            // auto-configuration; with Display false nothing is created at all.
            IsFromDisplay = !IsFromAutoConfig && _configuration.Display;
            if (_configuration.Display)
            {
                // Both thresholds are passed as stored, so a cleared one arrives here as
                // Single.MaxValue.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.ReceiverVolt, CompareableState.MIN, _configuration.RXVoltMinVal, _configuration.RXVoltMinAlarmType.Value, _configuration.RXVoltMinAlarmFileName, _configuration.RXVoltMinAlarmFrequency.Value, IsFromDisplay, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.ReceiverVolt, CompareableState.MAX, _configuration.RXVoltMaxVal, _configuration.RXVoltMaxAlarmType.Value, _configuration.RXVoltMaxAlarmFileName, _configuration.RXVoltMaxAlarmFrequency.Value, IsFromDisplay, " Max", _selectedModel, events_deleted);
            }
        }

        public override void SetDisplayValue(Boolean isChecked, Boolean remove, List<int> events)
        {
            // The same display flag and removal choice apply to the MIN and MAX warnings alike.
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.ReceiverVolt, CompareableState.MIN, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.ReceiverVolt, CompareableState.MAX, isChecked, remove, _selectedModel, events);
        }
    }
}
