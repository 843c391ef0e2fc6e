/*
 * Edits the ESC sensor's telemetry settings: cell count, ESC ratio, motor pole count and three
 * alarm thresholds (minimum volts per cell, maximum amps, maximum FET temperature). OnCreateView
 * inflates the layout, finds the controls, fills the pole spinner and then copies the stored
 * configuration into them. Configure later copies the controls back into the same configuration
 * object and adds, updates or removes the matching warnings on the selected model.
 * CreateTelemetryWarning and SetDisplayValue work on those three warnings from the stored
 * configuration alone, without reading the controls. Every method shares the configuration passed
 * to the constructor and the model captured there.
 */
using System.Collections.Generic;
using AirWare.UI.Controls;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry.Configuration;
using Android.Views;
using Android.OS;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    internal class TelemetryEscSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// Edited in place: Configure writes the user's entries into this object, and the
        /// Configuration property hands the same instance to callers.
        /// </summary>
        private readonly ElectronicSpeedControlSensorConfiguration _configuration;
        private NumberTextEdit _editTextNumCells;
        private NumberTextEdit _editTextEscRatio;
        private AirWareSpinner _poleCountSpinner;
        private TelemetryConfigurationControl _ampControl;
        private TelemetryConfigurationControl _fetControl;
        private TelemetryConfigurationControl _voltControl;
        /// <summary>
        /// Model captured once in the constructor. Warnings are removed from its
        /// AudioEvent.TelemetryWarnings, and it is passed to every helper call, so a later change
        /// of selected model does not reach this fragment.
        /// </summary>
        private Model _selectedModel;
        
        public override ITelemetrySensorConfiguration Configuration
        {
            get { return _configuration; }
        }

        public TelemetryEscSensorConfigurationFragment(ElectronicSpeedControlSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        
        {
            // attachToRoot is false, so the container is used only for layout parameters and the
            // host attaches the returned view.
            var view = inflater.Inflate(Resource.Layout.TelemetryEscSensorConfigurationFragment, container, false);

            _editTextNumCells = view.FindViewById<NumberTextEdit>(Resource.Id.editTextNumCells);

            _ampControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.ampMaxControl);
            _fetControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.fetMaxControl);
            _voltControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.voltMinControl);
            _editTextEscRatio = view.FindViewById<NumberTextEdit>(Resource.Id.editTextEscRatio);
            _poleCountSpinner =
                (AirWareSpinner) view.FindViewById(Resource.Id.telemetryPolesAirWareSpinner);
            _poleCountSpinner.Title = Resources.GetString(Resource.String.AirWare_14421_9575);
            _poleCountSpinner.HelperText = Resources.GetString(Resource.String.Warning_SubTitle);
            // Must run before SetWarningModelValues, which checks the spinner's options for the
            // stored pole count; with no options yet, every stored value would fall back to 0.
            InitializePolesSpinner();
            SetWarningModelValues();
            return view;
        }
        
        /// <summary>
        /// Copies the stored configuration into the controls. Each threshold control gets its
        /// attribute, comparison state, unit type, stored value and alarm settings, so the same
        /// attribute/state pair Configure later uses is bound here.
        /// </summary>
        private void SetWarningModelValues()
        {
            _ampControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Amps);
            // The temperature limit is kept in Fahrenheit and shown in the chosen units (°C in
            // Metric), both here and in Configure.
            _fetControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Farenheit);
            _voltControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Voltage);

            // Cell count and ratio are plain numbers with no alarm attached, so they are set
            // directly.
            _editTextNumCells.Value = _configuration.NumCellsVal;
            // The volts control is populated with UnitType.TeleVoltage, while its label above uses
            // UnitType.Voltage.
            ConfigureFragmentHelper.SetWarningModelValues(_voltControl, TeleAttributes.VoltsPerCellMin, CompareableState.Min, UnitType.TeleVoltage, _configuration.VoltsPerCellMinVal, _configuration.VoltsMinAlarmType.Value, _configuration.VoltsMinAlarmFileName, _configuration.VoltsMinAlarmFrequency, _configuration.VoltsMinAlarmDict);
            ConfigureFragmentHelper.SetWarningModelValues(_ampControl, TeleAttributes.AmpsMax, CompareableState.Max, UnitType.Amps, _configuration.AmpsMaxVal, _configuration.AmpsMaxAlarmType.Value, _configuration.AmpsMaxAlarmFileName, _configuration.AmpsMaxAlarmFrequency, _configuration.AmpsMaxAlarmDict);
            // The FET control reads its frequency and dictionary from the FETAmps-named
            // properties, the same ones Configure writes back.
            ConfigureFragmentHelper.SetWarningModelValues(_fetControl, TeleAttributes.FetTempMax, CompareableState.Max, UnitType.Farenheit, _configuration.FETTempMaxVal, _configuration.FETTempsMaxAlarmType.Value, _configuration.FETTempsMaxAlarmFileName, _configuration.FETAmpsMaxAlarmFrequency, _configuration.FETAmpsMaxAlarmDict);
            
            _editTextEscRatio.Value = _configuration.Ratio;

            // A stored pole count outside the options, such as 5 or 34, selects value 0, the value
            // the option list gives to "Inh".
            if (_poleCountSpinner.GetOptions().ContainsValue(_configuration.PolesType.Value))
            {
                _poleCountSpinner.SetSelectedItem(_configuration.PolesType.Value, true);
            }
            else
            {
                _poleCountSpinner.SetSelectedItem(0, true);
            }
        }
        
        /// <summary>
        /// Builds 17 options: "Inh" mapped to 0, then the even counts 2, 4, … 32, each mapped to
        /// its own number. Keys are the displayed text and values are what gets stored.
        /// </summary>
        private void InitializePolesSpinner()
        {
            Dictionary<string, int> options = new Dictionary<string, int>();
            options.Add("Inh", 0);
            for (int i = 2; i <= 32; i += 2)
            {
                options.Add(i.ToString(), i);
            }
            _poleCountSpinner.SetOptions(options, true);
        }
        
         /// <summary>
         /// For each threshold, blank text removes the existing warning and stores a default.
         /// Otherwise the value is converted and stored with the alarm settings, and
         /// ConfigureWarning is called. The text is tested rather than Value, so an entered 0 still
         /// counts as a threshold.
         /// </summary>
         public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // All blank flags are read up front, before any configuration field changes.
            bool voltEmpty = string.IsNullOrWhiteSpace(_voltControl.TextValue);
            bool ampEmpty = string.IsNullOrWhiteSpace(_ampControl.TextValue);
            bool fetEmpty = string.IsNullOrWhiteSpace(_fetControl.TextValue);
            bool escRatioEmty = string.IsNullOrWhiteSpace(_editTextEscRatio.Text);
            bool cellNum = string.IsNullOrWhiteSpace(_editTextNumCells.Text);

            if (voltEmpty)
            {
                // Removal happens only when a matching warning exists, so clearing a field that
                // never had a warning is a no-op.
                TelemetryWarning telemetryWarning =
                    ConfigureFragmentHelper.FindWarning(TeleAttributes.VoltsPerCellMin, CompareableState.Min);
                if (telemetryWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
                }
                // A blank minimum resets the threshold to 3.6 instead of clearing it. The stored
                // alarm type, file name and frequency are left as they were.
                _configuration.VoltsPerCellMinVal = 3.6f;
            }
            else
            {
                // Every value is written to the configuration before ConfigureWarning runs,
                // because that call is given the configuration's fields rather than the control's.
                // Reordering would pass stale settings.
                _configuration.VoltsPerCellMinVal =
                    ConfigureFragmentHelper.GetProperValue(_voltControl.Value, false, UnitType.TeleVoltage);
                _configuration.VoltsMinAlarmType = _voltControl.AlarmType;
                _configuration.VoltsMinAlarmFileName = _voltControl.Macro;
                _configuration.VoltsMinAlarmDict.IContentDict = _voltControl.ContentDictionary;
                _configuration.VoltsMinAlarmFrequency = _voltControl.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.VoltsPerCellMin,
                    CompareableState.Min, _configuration.VoltsPerCellMinVal,
                    _configuration.VoltsMinAlarmType.Value, _configuration.VoltsMinAlarmFileName,
                    _configuration.VoltsMinAlarmFrequency.Value, _configuration.VoltsMinAlarmDict,
                    sensorEnable, " Min", _selectedModel, events_deleted);
            }

            if (ampEmpty)
            {
                TelemetryWarning telemetryWarning =
                    ConfigureFragmentHelper.FindWarning(TeleAttributes.AmpsMax, CompareableState.Max);
                if (telemetryWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
                }
                // float.MaxValue as a Max threshold is a limit no finite reading can exceed.
                _configuration.AmpsMaxVal = float.MaxValue;
            }
            else
            {
                _configuration.AmpsMaxVal =
                    ConfigureFragmentHelper.GetProperValue(_ampControl.Value, false, UnitType.Amps);
                _configuration.AmpsMaxAlarmType = _ampControl.AlarmType;
                _configuration.AmpsMaxAlarmFileName = _ampControl.Macro;
                _configuration.AmpsMaxAlarmDict.IContentDict = _ampControl.ContentDictionary;
                _configuration.AmpsMaxAlarmFrequency = _ampControl.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.AmpsMax,
                    CompareableState.Max, _configuration.AmpsMaxVal,
                    _configuration.AmpsMaxAlarmType.Value, _configuration.AmpsMaxAlarmFileName,
                    _configuration.AmpsMaxAlarmFrequency.Value, _configuration.AmpsMaxAlarmDict,
                    sensorEnable, " Max", _selectedModel, events_deleted);
            }
            if (fetEmpty)
            {
                TelemetryWarning telemetryWarning =
                    ConfigureFragmentHelper.FindWarning(TeleAttributes.FetTempMax, CompareableState.Max);
                if (telemetryWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
                }
                _configuration.FETTempMaxVal = float.MaxValue;
            }
            else
            {
                // The control value goes through GetProperValue with UnitType.Farenheit, matching
                // the unit used when it was displayed.
                _configuration.FETTempMaxVal = ConfigureFragmentHelper.GetProperValue(_fetControl.Value, false
                    , UnitType.Farenheit);
                _configuration.FETTempsMaxAlarmType = _fetControl.AlarmType;
                _configuration.FETTempsMaxAlarmFileName = _fetControl.Macro;
                _configuration.FETAmpsMaxAlarmDict.IContentDict = _fetControl.ContentDictionary;
                _configuration.FETAmpsMaxAlarmFrequency = _fetControl.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.FetTempMax,
                    CompareableState.Max, _configuration.FETTempMaxVal,
                    _configuration.FETTempsMaxAlarmType.Value, _configuration.FETTempsMaxAlarmFileName,
                    _configuration.FETAmpsMaxAlarmFrequency.Value, _configuration.FETAmpsMaxAlarmDict,
                    sensorEnable, " Max", _selectedModel, events_deleted);
            }
            // Blank text stores 0. Otherwise the cast truncates toward zero, so 3.7 becomes 3.
            _configuration.NumCellsVal = cellNum ? 0 : (int) _editTextNumCells.Value;
            // The spinner's selected value is stored, so "Inh" saves as 0.
            _configuration.PolesType = _poleCountSpinner.SelectedItem;
            _configuration.Ratio = escRatioEmty ? 0 : _editTextEscRatio.Value;
        }
        
        /// <summary>
        /// Rebuilds the three warnings from stored values, and only when Display is set. Inside
        /// that branch autoConfigTeleWarning equals !IsFromAutoConfig. Example: IsFromAutoConfig
        /// true with SmartSetupApplied true gives the volts warning true, while amps and FET get
        /// false.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            bool autoConfigTeleWarning = !IsFromAutoConfig && _configuration.Display;
            if (_configuration.Display)
            {
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.VoltsPerCellMin,
                    CompareableState.Min, _configuration.VoltsPerCellMinVal,
                    _configuration.VoltsMinAlarmType.Value, _configuration.VoltsMinAlarmFileName,
                    _configuration.VoltsMinAlarmFrequency.Value, _configuration.SmartSetupApplied ? true : autoConfigTeleWarning, 
                    " Min", _selectedModel, events_deleted);
                // Cleared right after the volts call, so the smart-setup override affects only
                // that warning and only once; later calls fall back to autoConfigTeleWarning.
                _configuration.SmartSetupApplied = false;
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.AmpsMax,
                    CompareableState.Max, _configuration.AmpsMaxVal,
                    _configuration.AmpsMaxAlarmType.Value, _configuration.AmpsMaxAlarmFileName,
                    _configuration.AmpsMaxAlarmFrequency.Value, autoConfigTeleWarning, 
                    " Max", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.FetTempMax,
                    CompareableState.Max, _configuration.FETTempMaxVal,
                    _configuration.FETTempsMaxAlarmType.Value, _configuration.FETTempsMaxAlarmFileName,
                    _configuration.FETAmpsMaxAlarmFrequency.Value, autoConfigTeleWarning, 
                    " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Applies the same isChecked and remove flags to all three ESC warnings, identified by
        /// attribute and comparison state.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.VoltsPerCellMin, CompareableState.Min, 
                isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.AmpsMax, CompareableState.Max, 
                isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.FetTempMax, CompareableState.Max, 
                isChecked, remove, _selectedModel, events);
        }
    }
}
