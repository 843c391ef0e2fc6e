/*
 * Edits the alarm thresholds of a smart battery sensor: an imbalance maximum, a voltage minimum
 * and a voltage maximum. Each threshold is held as the first ConfigurationItem of a list in the
 * SmartBatterySensorConfiguration passed to the constructor. OnCreateView inflates the layout,
 * finds the three TelemetryConfigurationControl views and fills them from the configuration
 * through SetWarningHelper. Configure later reads the controls back into the items and into the
 * selected model's telemetry warnings, so it needs OnCreateView to have run first; until then the
 * control fields are null. CreateTelemetryWarning and SetDisplayValue work from the stored items
 * and the model alone and never read the controls.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using AirWare.UI.Controls;
using ModelLib.Audio_Events;
using Shared.StorageModels.Telemetry.Configuration;
using static Shared.StorageModels.Telemetry.Configuration.TeleAttributes;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    class TelemetrySmartBatterySensorConfigurationFragment : TelemetryConfigurationFragment
    {
        private readonly SmartBatterySensorConfiguration _configuration;
        /// <summary>
        /// Fetched once at construction and readonly, so every later warning change goes to this
        /// model even if the selected model changes afterwards.
        /// </summary>
        private readonly ModelLib.GenericModel.Model _selectedModel;

        private TelemetryConfigurationControl _imbalanceMax;
        private TelemetryConfigurationControl _voltsMin;
        private TelemetryConfigurationControl _voltsMax;


        #region Constructors
        public TelemetrySmartBatterySensorConfigurationFragment(SmartBatterySensorConfiguration configuration)
        {
            // Configuration
            _configuration = configuration;

            // Model
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }
        #endregion Constructors

        #region Public Members

        public override Shared.StorageModels.Telemetry.Configuration.ITelemetrySensorConfiguration Configuration
        {
            get { return _configuration; }
        }

        #endregion Public Members

        #region Fragment Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryBatterySensorConfigurationFragment,
                container, false);

            // Find Controls by Id
            _voltsMin = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.voltMinControl1);
            _voltsMax = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.voltMaxControl1);
            _imbalanceMax = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.imbalanceControl1);


            // Configure Controls                    
            SetWarningModelValues();

            return view;
        }

        #endregion Fragment Lifecycle

        #region Configuration Helper Methods

        /// <summary>
        /// Copies one control back into its ConfigurationItem and into the model's warning for the
        /// same attribute and comparison. A blank or whitespace-only entry removes any matching
        /// warning from the selected model, stores float.MaxValue as the item value and returns.
        /// Otherwise the value, alarm type, macro, content dictionary and frequency are copied
        /// before ConfigureWarning is called with them.
        /// </summary>
        private void ConfigureHelper(TelemetryConfigurationControl control,
               UnitType type, TeleAttributes attribute, CompareableState comparison, bool sensorEnable,
               List<int> events_deleted, string suffix, ConfigurationItem configItem)
        {
            // If text is empty, delete from warnings and revert object
            if (string.IsNullOrWhiteSpace(control.TextValue))
            {
                var warn = ConfigureFragmentHelper.FindWarning(attribute, comparison);
                if (warn != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warn);
                }
                configItem.Value = float.MaxValue;
                return;
            }

            // Configure model from control values
            configItem.Value = ConfigureFragmentHelper.GetProperValue(control.Value, false, type);
            configItem.AlarmType = control.AlarmType;
            configItem.Macro = control.Macro;
            configItem.Dictionary.IContentDict = control.ContentDictionary;
            configItem.Frequency = control.Frequency;

            // Configure Warnings
            ConfigureFragmentHelper.ConfigureWarning(attribute, comparison, configItem.Value, configItem.AlarmType.Value,
                configItem.Macro, configItem.Frequency.Value, configItem.Dictionary, sensorEnable, suffix, _selectedModel,
                events_deleted);
        }

        /// <summary>
        /// Creates a warning from an item exactly as stored, without reading any control;
        /// warningEnable is passed through unchanged.
        /// </summary>
        private void CreateWarningHelper(TeleAttributes attribute, CompareableState comparison,
            bool warningEnable, List<int> events_deleted, string suffix, ConfigurationItem configItem)
        {
            // Create Warnings
            ConfigureFragmentHelper.CreateTelemetryWarning(
                attribute, comparison, configItem.Value, configItem.AlarmType.Value, configItem.Macro,
                configItem.Frequency.Value, warningEnable, suffix, _selectedModel, events_deleted);
        }

        /// <summary>
        /// Fills one control from its stored item: the unit label first, then the threshold, alarm
        /// type, macro, frequency and dictionary through the shared helper.
        /// </summary>
        private void SetWarningHelper(TelemetryConfigurationControl control,
            UnitType type, TeleAttributes attribute, CompareableState comparison,
            ConfigurationItem configItem)
        {
            control.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(type);

            ConfigureFragmentHelper.SetWarningModelValues(control, attribute, comparison, type,
                configItem.Value, configItem.AlarmType.Value, configItem.Macro,
                configItem.Frequency, configItem.Dictionary);
        }

        #endregion Configuration Helper Methods

        #region Configuration Methods

        /// <summary>
        /// Rows are filled in the same order as in Configure below: imbalance above threshold,
        /// voltage below threshold, then voltage above threshold. Indexing with 0 means each list
        /// must hold at least one item.
        /// </summary>
        private void SetWarningModelValues()
        {
            SetWarningHelper(
                _imbalanceMax, UnitType.Volts, ImbalanceMax, CompareableState.AboveThresh, _configuration.ImbalanceMax[0]);

            SetWarningHelper(
                _voltsMin, UnitType.V, Voltage, CompareableState.BelowThresh, _configuration.VoltageMin[0]);

            SetWarningHelper(
                _voltsMax, UnitType.V, Voltage, CompareableState.AboveThresh, _configuration.VoltageMax[0]);
        }

        /// <summary>
        /// Runs ConfigureHelper for all three controls with one shared sensorEnable flag and
        /// events_deleted list. The two voltage rows share the Voltage attribute and are told apart
        /// by their comparison and by the " Min" and " Max" suffixes.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            ConfigureHelper(
                _imbalanceMax, UnitType.Volts, ImbalanceMax, CompareableState.AboveThresh, sensorEnable,
                events_deleted, "", _configuration.ImbalanceMax[0]);

            ConfigureHelper(
                _voltsMin, UnitType.Volts, Voltage, CompareableState.BelowThresh, sensorEnable,
                events_deleted, " Min", _configuration.VoltageMin[0]);

            ConfigureHelper(
                _voltsMax, UnitType.Volts, Voltage, CompareableState.AboveThresh, sensorEnable,
                events_deleted, " Max", _configuration.VoltageMax[0]);
        }

        /// <summary>
        /// Warnings are created only while the configuration's Display flag is true. When the call
        /// comes from auto configuration, the imbalance warning is created with its enable flag
        /// false. Otherwise it takes Display, which is true inside this branch. The two voltage
        /// warnings are passed true either way.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            var display = IsFromAutoConfig ? false : _configuration.Display;
            if (_configuration.Display)
            {
                CreateWarningHelper(ImbalanceMax, CompareableState.AboveThresh, display,
                    events_deleted, " Max", _configuration.ImbalanceMax[0]);

                CreateWarningHelper(Voltage, CompareableState.BelowThresh, true, 
                    events_deleted, " Min", _configuration.VoltageMin[0]);

                CreateWarningHelper(Voltage, CompareableState.AboveThresh, true, 
                    events_deleted, " Max", _configuration.VoltageMax[0]);
            }
        }

        /// <summary>
        /// Applies the same isChecked and remove flags to each of the three attribute and
        /// comparison pairs this sensor uses, on the model captured at construction.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            ConfigureFragmentHelper.SetDisplayValue(ImbalanceMax, CompareableState.AboveThresh,
               isChecked, remove, _selectedModel, events);

            ConfigureFragmentHelper.SetDisplayValue(Voltage, CompareableState.BelowThresh,
                isChecked, remove, _selectedModel, events);

            ConfigureFragmentHelper.SetDisplayValue(Voltage, CompareableState.AboveThresh,
                isChecked, remove, _selectedModel, events);
        }

        #endregion Configuration Methods
    }
}
