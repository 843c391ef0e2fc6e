/*
 * Edits three alarm thresholds of a 14-cell LiPo monitor: a minimum cell voltage, a maximum cell
 * voltage and a maximum voltage imbalance. OnCreateView binds the three controls and fills them
 * from the stored configuration. Configure reads them back, writes into the same configuration,
 * and adds, updates or removes warnings on the model selected at construction.
 * CreateTelemetryWarning rebuilds the warnings from stored values, and SetDisplayValue passes
 * display changes to all three. The minimum and maximum share one cell-voltage attribute and
 * differ only by comparison direction, so that direction is what keeps their warnings apart.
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
    class TelemetryForteenSLipoMonitorFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// State shared between the methods: Configure writes thresholds and alarm settings into
        /// it, and CreateTelemetryWarning reads them back.
        /// </summary>
        private readonly LiPoMonitor14CellSensorConfiguration _configuration;
        /// <summary>
        /// Assigned in OnCreateView. Configure reads their text without null checks, so it needs
        /// the view to be created first.
        /// </summary>
        private TelemetryConfigurationControl _minControl;
        private TelemetryConfigurationControl _maxControl;
        private TelemetryConfigurationControl _imbalanceControl;
        /// <summary>
        /// Taken from the global model cache once in the constructor; later selection changes do
        /// not redirect this fragment's edits.
        /// </summary>
        private Model _selectedModel;

        public override ITelemetrySensorConfiguration Configuration => _configuration;

        public TelemetryForteenSLipoMonitorFragment(LiPoMonitor14CellSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryForteenSLipoMonitorFragment, container, false);

            // Bound before SetWarningModelValues below, which writes into these controls.
            _minControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minControl);
            _maxControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxControl);
            _imbalanceControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.imbalanceControl);

            SetWarningModelValues();

            return view;
        }

        private void SetWarningModelValues()
        {
            // All three controls use the LiPo voltage unit, including the imbalance control.
            _minControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.LipoVoltage);
            _maxControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.LipoVoltage);
            _imbalanceControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.LipoVoltage);

            // Min and max both load from noCellVoltage. BELOW_EQUALS versus ABOVE_EQUALS decides
            // which stored threshold and warning each control reflects.
            ConfigureFragmentHelper.SetWarningModelValues(_minControl, TeleAttributes.noCellVoltage, CompareableState.BELOW_EQUALS, UnitType.LipoVoltage, 
                _configuration.VoltsMinVal, _configuration.VoltsMinAlarmType.Value, _configuration.VoltsMinAlarmFileName, 
                _configuration.VoltsMinAlarmFrequency, _configuration.VoltsMinDict);

            ConfigureFragmentHelper.SetWarningModelValues(_maxControl, TeleAttributes.noCellVoltage, CompareableState.ABOVE_EQUALS, UnitType.LipoVoltage, 
                _configuration.VoltsMaxVal, _configuration.VoltsMaxAlarmType.Value, _configuration.VoltsMaxAlarmFileName, 
                _configuration.VoltsMaxAlarmFrequency, _configuration.VoltsMaxAlarmDict);

            // The imbalance uses its own attribute, noVoltageDelta, as an upper limit.
            ConfigureFragmentHelper.SetWarningModelValues(_imbalanceControl, TeleAttributes.noVoltageDelta, CompareableState.ABOVE_EQUALS, UnitType.LipoVoltage, 
                _configuration.ImbalanceMaxVal, _configuration.ImbalanceMaxAlarmType.Value, _configuration.ImbalanceMaxAlarmFileName, 
                _configuration.ImbalanceMaxAlarmFrequency, _configuration.ImbalanceMaxAlarmDict);
        }

        /// <summary>
        /// Processes min, max and imbalance in turn. Each one is cleared when its text is blank or
        /// whitespace; otherwise it is stored and handed to ConfigureWarning with sensorEnable and
        /// events_deleted.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            bool lipoMinIsEmpty = string.IsNullOrWhiteSpace(_minControl.TextValue);
            bool lipoMaxIsEmpty = string.IsNullOrWhiteSpace(_maxControl.TextValue);
            bool lipoImbalanceIsEmpty = string.IsNullOrWhiteSpace(_imbalanceControl.TextValue);

            if (lipoMinIsEmpty)
            {
                // Looking up by attribute plus BELOW_EQUALS finds only the minimum warning,
                // leaving any maximum warning on the same attribute in place.
                var warninEvent = ConfigureFragmentHelper.FindWarning(TeleAttributes.noCellVoltage, CompareableState.BELOW_EQUALS);
                if (warninEvent != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warninEvent);

                // Cleared thresholds are reset to float.MaxValue, the minimum included.
                _configuration.VoltsMinVal = float.MaxValue;
            }
            else
            {
                // Converted through GetProperValue with the LiPo voltage unit and false before it
                // is stored, so the configuration may hold a different figure than the control
                // shows.
                _configuration.VoltsMinVal = ConfigureFragmentHelper.GetProperValue(_minControl.Value, false, UnitType.LipoVoltage);
                _configuration.VoltsMinAlarmType = _minControl.AlarmType;
                _configuration.VoltsMinAlarmFileName = _minControl.Macro;
                // Replaces the dictionary inside the existing content object, which is then passed
                // as-is to ConfigureWarning.
                _configuration.VoltsMinDict.IContentDict = _minControl.ContentDictionary;
                _configuration.VoltsMinAlarmFrequency = _minControl.Frequency;

                // Runs after the stored fields are updated, so the warning is built from the
                // values just written. " Min" marks it as the lower limit.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.noCellVoltage, CompareableState.BELOW_EQUALS, 
                    _configuration.VoltsMinVal, _configuration.VoltsMinAlarmType.Value, _configuration.VoltsMinAlarmFileName,
                    _configuration.VoltsMinAlarmFrequency.Value, _configuration.VoltsMinDict, sensorEnable,
                    " Min", _selectedModel, events_deleted);
            }
            
            if (lipoMaxIsEmpty)
            {
                // ABOVE_EQUALS here targets only the maximum warning on the shared cell-voltage
                // attribute, so clearing the max never removes the min.
                var warninEvent = ConfigureFragmentHelper.FindWarning(TeleAttributes.noCellVoltage, CompareableState.ABOVE_EQUALS);
                if (warninEvent != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warninEvent);

                _configuration.VoltsMaxVal = float.MaxValue;
            }
            else
            {
                // Same conversion as the minimum; both limits are stored in the same units, so
                // they can be compared directly.
                _configuration.VoltsMaxVal = ConfigureFragmentHelper.GetProperValue(_maxControl.Value, false, UnitType.LipoVoltage);
                _configuration.VoltsMaxAlarmType = _maxControl.AlarmType;
                _configuration.VoltsMaxAlarmFileName = _maxControl.Macro;
                _configuration.VoltsMaxAlarmDict.IContentDict = _maxControl.ContentDictionary;
                _configuration.VoltsMaxAlarmFrequency = _maxControl.Frequency;

                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.noCellVoltage, CompareableState.ABOVE_EQUALS,
                    _configuration.VoltsMaxVal, _configuration.VoltsMaxAlarmType.Value, _configuration.VoltsMaxAlarmFileName,
                    _configuration.VoltsMaxAlarmFrequency.Value, _configuration.VoltsMaxAlarmDict, sensorEnable, 
                    " Max", _selectedModel, events_deleted);
            }

            if (lipoImbalanceIsEmpty)
            {
                // The imbalance warning is found by noVoltageDelta with ABOVE_EQUALS, separate
                // from both cell-voltage warnings.
                var warninEvent = ConfigureFragmentHelper.FindWarning(TeleAttributes.noVoltageDelta, CompareableState.ABOVE_EQUALS);
                if (warninEvent != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warninEvent);

                _configuration.ImbalanceMaxVal = float.MaxValue;
            }
            else
            {
                // Converted with the LiPo voltage unit like the other two thresholds.
                _configuration.ImbalanceMaxVal = ConfigureFragmentHelper.GetProperValue(_imbalanceControl.Value, false, UnitType.LipoVoltage);
                _configuration.ImbalanceMaxAlarmType = _imbalanceControl.AlarmType;
                _configuration.ImbalanceMaxAlarmFileName = _imbalanceControl.Macro;
                _configuration.ImbalanceMaxAlarmDict.IContentDict = _imbalanceControl.ContentDictionary;
                _configuration.ImbalanceMaxAlarmFrequency = _imbalanceControl.Frequency;

                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.noVoltageDelta, CompareableState.ABOVE_EQUALS,
                    _configuration.ImbalanceMaxVal, _configuration.ImbalanceMaxAlarmType.Value, _configuration.ImbalanceMaxAlarmFileName,
                    _configuration.ImbalanceMaxAlarmFrequency.Value, _configuration.ImbalanceMaxAlarmDict, sensorEnable, 
                    " Max", _selectedModel, events_deleted);
            }
        }
        
        /// <summary>
        /// Builds warnings only from stored values, without touching the controls. With Display
        /// true, sensorEnable equals !IsFromAutoConfig, so an auto-config call creates all three
        /// with it false. With Display false, none are created.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            bool sensorEnable = !IsFromAutoConfig && _configuration.Display;
            if (_configuration.Display)
            {
                // Minimum and maximum become separate warnings on noCellVoltage, told apart by
                // comparison direction and by the " Min" or " Max" suffix.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.noCellVoltage, CompareableState.BELOW_EQUALS,
                    _configuration.VoltsMinVal, _configuration.VoltsMinAlarmType.Value, _configuration.VoltsMinAlarmFileName,
                    _configuration.VoltsMinAlarmFrequency.Value, sensorEnable, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.noCellVoltage, CompareableState.ABOVE_EQUALS,
                    _configuration.VoltsMaxVal, _configuration.VoltsMaxAlarmType.Value, _configuration.VoltsMaxAlarmFileName,
                    _configuration.VoltsMaxAlarmFrequency.Value, sensorEnable, " Max", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.noVoltageDelta, CompareableState.ABOVE_EQUALS,
                    _configuration.ImbalanceMaxVal, _configuration.ImbalanceMaxAlarmType.Value, _configuration.ImbalanceMaxAlarmFileName,
                    _configuration.ImbalanceMaxAlarmFrequency.Value, sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Forwards the flags to all three warnings. Both cell-voltage pairs are listed because
        /// they are separate entries on the model.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.noCellVoltage, CompareableState.BELOW_EQUALS, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.noCellVoltage, CompareableState.ABOVE_EQUALS, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.noVoltageDelta, CompareableState.ABOVE_EQUALS, isChecked, remove, _selectedModel, events);
        }
    }
}
