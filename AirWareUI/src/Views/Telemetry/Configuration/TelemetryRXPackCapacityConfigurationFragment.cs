/*
 * Edits the alarm settings for a receiver battery sensor with two packs, A and B. Each pack has a
 * maximum current, a maximum capacity and a minimum voltage threshold, and there are three
 * checkbox alerts. OnCreateView inflates the layout, finds the nine controls and fills them from
 * the configuration object given to the constructor. Configure later reads the controls back into
 * that same object. For each threshold it either removes the matching warning from the selected
 * model's audio events, when the field is blank, or hands the values to
 * ConfigureFragmentHelper.ConfigureWarning. CreateTelemetryWarning and SetDisplayValue work from
 * the stored configuration and the six attribute/comparison pairs alone, without reading any
 * control.
 */
using Android.OS;
using Android.Views;
using AirWare.UI.Controls;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry.Configuration;
using System.Collections.Generic;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    /// <summary>
    /// Fragment for Capacity Sensor Telemetry Configuration Menu
    /// </summary>
    class TelemetryRXPackCapacityConfigurationFragment : TelemetryConfigurationFragment
    {
        #region Private Members
        /// <summary>
        /// Configuration given at construction. SetWarningModelValues reads from it, Configure
        /// writes the edited values back into it, and the Configuration property returns it.
        /// </summary>
        private readonly ReceiverBatteryChargeSensorConfiguration _configuration;

        /// <summary>
        /// Threshold controls for pack A: current maximum, capacity maximum and voltage minimum.
        /// They stay null until OnCreateView has run.
        /// </summary>
        private TelemetryConfigurationControl _ampsMaxAControl;
        private TelemetryConfigurationControl _capMaxAControl;
        private TelemetryConfigurationControl _voltsMinAControl;

        /// <summary>
        /// Same three threshold controls for pack B, bound to the RBATTB attributes instead of
        /// RBATTA.
        /// </summary>
        private TelemetryConfigurationControl _ampsMaxBControl;
        private TelemetryConfigurationControl _capMaxBControl;
        private TelemetryConfigurationControl _voltsMinBControl;

        /// <summary>
        /// Checkbox alerts that carry an alarm type, a macro file name, a content dictionary, a
        /// frequency and a checked state. Configure copies these straight into the configuration
        /// without creating any telemetry warning.
        /// </summary>
        private TelemetryConfigurationCheckbox _voltSafeAControl;
        private TelemetryConfigurationCheckbox _voltSafeBControl;
        private TelemetryConfigurationCheckbox _powerSafeControl; 

        /// <summary>
        /// Model whose AudioEvent.TelemetryWarnings list loses entries in Configure when a
        /// threshold field is cleared. It is also passed to every helper call that creates or
        /// updates a warning.
        /// </summary>
        private Model _selectedModel;
        #endregion

        #region Constructors
        public TelemetryRXPackCapacityConfigurationFragment(ReceiverBatteryChargeSensorConfiguration configuration) : base()
        {
            _configuration = configuration;
            // The selected model is read only once, here. If the selection changes after
            // construction, this fragment still works on the model captured at this point.
            _selectedModel = UI.Globals.GlobalModelCache.getSelectedModel();
        }

        /// <summary>
        /// Builds the view, binds every control field, then loads the stored values. Configure and
        /// SetWarningModelValues dereference these fields, so this method must run before either of
        /// them.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflate the layout for this fragment
            View view = inflater.Inflate(Resource.Layout.TelemetryRXPackCapacitySensorConfigurationFragment, container, false);

            //Find Controls
            _ampsMaxAControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.ampsMaxAControl);
            _capMaxAControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.capMaxAControl);
            _voltsMinAControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.voltsMinAControl);


            // The pack B lookups mirror pack A; each resource id must exist in the inflated layout
            // or the field stays null.
            _ampsMaxBControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.ampsMaxBControl);
            _capMaxBControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.capMaxBControl);
            _voltsMinBControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.voltsMinBControl);

            // Checkbox controls are looked up by their own ids, which are named differently from
            // the threshold control ids.
            _voltSafeAControl = view.FindViewById<TelemetryConfigurationCheckbox>(Resource.Id.voltageSafeA);
            _voltSafeBControl = view.FindViewById<TelemetryConfigurationCheckbox>(Resource.Id.voltageSafeB);
            _powerSafeControl = view.FindViewById<TelemetryConfigurationCheckbox>(Resource.Id.powerSafeControl);

            // Runs only after all nine FindViewById calls, because it writes to every control
            // field.
            SetWarningModelValues();  

            return view;
        }

        /// <summary>
        /// This method sets the UI bindings based on the stored configuration
        /// </summary>
        private void SetWarningModelValues()
        {
            // Unit labels come from the same UnitType values that are later passed to
            // GetProperValue, so the label shown matches the unit used when parsing.
            _ampsMaxAControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.AMPS);
            _capMaxAControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.AMPHOUR);
            _voltsMinAControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.VOLTS);

            _ampsMaxBControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.AMPS);
            _capMaxBControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.AMPHOUR);
            _voltsMinBControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.VOLTS);

            // Each call pairs a control with its telemetry attribute, its comparison direction and
            // its unit, plus the stored threshold and alarm settings. Voltage minimums use
            // LESS_THAN; current and capacity maximums use GREATER_THAN. The stored alarm type
            // must be non-null, since .Value is read on it.
            ConfigureFragmentHelper.SetWarningModelValues(_voltsMinAControl, TeleAttributes.RBATTA_VOLTAGE, CompareableState.LESS_THAN, UnitType.VOLTS, _configuration.VoltsMinVal_A, _configuration.VoltsAlarmType_A.Value, _configuration.VoltsAlarmFileName_A, _configuration.VoltsAlarmFrequency_A, _configuration.VoltsAlarmTypeA_Dict);
            ConfigureFragmentHelper.SetWarningModelValues(_voltsMinBControl, TeleAttributes.RBATTB_VOLTAGE, CompareableState.LESS_THAN, UnitType.VOLTS, _configuration.VoltsMinVal_B, _configuration.VoltsAlarmType_B.Value, _configuration.VoltsAlarmFileName_B, _configuration.VoltsAlarmFrequency_B, _configuration.VoltsAlarmTypeB_Dict);
            ConfigureFragmentHelper.SetWarningModelValues(_ampsMaxAControl, TeleAttributes.RBATTA_AMPS, CompareableState.GREATER_THAN, UnitType.AMPS, _configuration.AmpsMaxVal_A, _configuration.AmpsAlarmType_A.Value, _configuration.AmpsAlarmFileName_A, _configuration.AmpsAlarmFrequency_A, _configuration.AmpsAlarmTypeA_Dict);
            ConfigureFragmentHelper.SetWarningModelValues(_ampsMaxBControl, TeleAttributes.RBATTB_AMPS, CompareableState.GREATER_THAN, UnitType.AMPS, _configuration.AmpsMaxVal_B, _configuration.AmpsAlarmType_B.Value, _configuration.AmpsAlarmFileName_B, _configuration.AmpsAlarmFrequency_B, _configuration.AmpsAlarmTypeB_Dict);
            ConfigureFragmentHelper.SetWarningModelValues(_capMaxAControl, TeleAttributes.RBATTA_CAPACITY, CompareableState.GREATER_THAN, UnitType.AMPHOUR, _configuration.CapacityMaxVal_A, _configuration.CapacityAlarmType_A.Value, _configuration.CapacityAlarmFileName_A, _configuration.CapacityAlarmFrequency_A, _configuration.CapacityAlarmTypeA_Dict);
            ConfigureFragmentHelper.SetWarningModelValues(_capMaxBControl, TeleAttributes.RBATTB_CAPACITY, CompareableState.GREATER_THAN, UnitType.AMPHOUR, _configuration.CapacityMaxVal_B, _configuration.CapacityAlarmType_B.Value, _configuration.CapacityAlarmFileName_B, _configuration.CapacityAlarmFrequency_B, _configuration.CapacityAlarmTypeB_Dict);

            //Power Safe
            _configuration.PowerSafeAlertsRxVoltageDict.IContentDict[_powerSafeControl.AlarmType.Value] = _configuration.PowerSafeAlertsRxVoltageAlarmFileName;

            // The dictionary write just before this line is keyed by the control's alarm type as
            // it stands before this call, and holds the stored file name. This call then sets the
            // control to the stored alarm type, and the control receives the whole dictionary a
            // few lines later.
            _powerSafeControl.SetAlarmType(_configuration.PowerSafeAlertsRxVoltageAlarmType.Value);
            _powerSafeControl.Macro = _configuration.PowerSafeAlertsRxVoltageAlarmFileName;
            _powerSafeControl.ContentDictionary = _configuration.PowerSafeAlertsRxVoltageDict.IContentDict;
            _powerSafeControl.SetFrequency(_configuration.PowerSafeAlertsRxVoltageAlarmFrequency);
            _powerSafeControl.Checked = _configuration.PowerSafeAlertsRxVoltage;

            // Voltage-safe A follows the same sequence as power-safe, using PowerSafeVoltageDict.
            // Configure writes the control's dictionary back into that same property, so the
            // pairing must stay matched in both methods.
            _configuration.PowerSafeVoltageDict.IContentDict[_voltSafeAControl.AlarmType.Value] = _configuration.PowerSafeAlertsVoltageAAlarmFileName;
            _voltSafeAControl.SetAlarmType(_configuration.PowerSafeAlertsVoltageAAlarmType.Value);
            _voltSafeAControl.Macro = _configuration.PowerSafeAlertsVoltageAAlarmFileName;
            _voltSafeAControl.ContentDictionary = _configuration.PowerSafeVoltageDict.IContentDict;
            _voltSafeAControl.SetFrequency(_configuration.PowerSafeAlertsVoltageAAlarmFrequency);
            _voltSafeAControl.Checked = _configuration.PowerSafeAlertsVoltageA;

            // Voltage-safe B uses PowerSafeAlertsVoltageDict, which is a different property from
            // the PowerSafeVoltageDict used for A.
            _configuration.PowerSafeAlertsVoltageDict.IContentDict[_voltSafeBControl.AlarmType.Value] = _configuration.PowerSafeAlertsVoltageBAlarmFileName;
            _voltSafeBControl.SetAlarmType(_configuration.PowerSafeAlertsVoltageBAlarmType.Value);
            _voltSafeBControl.Macro = _configuration.PowerSafeAlertsVoltageBAlarmFileName;
            _voltSafeBControl.ContentDictionary = _configuration.PowerSafeAlertsVoltageDict.IContentDict;
            _voltSafeBControl.SetFrequency(_configuration.PowerSafeAlertsVoltageBAlarmFrequency);
            _voltSafeBControl.Checked = _configuration.PowerSafeAlertsVoltageB;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Saves the six thresholds in the fixed order A amps, A volts, A capacity, B amps, B
        /// volts, B capacity, then the three checkbox alerts. sensorEnable and events_deleted are
        /// passed unchanged to every ConfigureWarning call.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // Emptiness is judged on TextValue, while parsing below reads Value. A field holding
            // only whitespace counts as empty, so its warning is removed.
            bool isAmpAMaxAlertEmpty = string.IsNullOrWhiteSpace(_ampsMaxAControl.TextValue);
            bool isBattAVoltageSagAlertEmpty = string.IsNullOrWhiteSpace(_voltsMinAControl.TextValue);
            bool isCapacityAlertEmpty = string.IsNullOrWhiteSpace(_capMaxAControl.TextValue);

            bool isAmpBMaxAlertEmpty = string.IsNullOrWhiteSpace(_ampsMaxBControl.TextValue);
            bool isBattBVoltageSagAlertEmpty = string.IsNullOrWhiteSpace(_voltsMinBControl.TextValue);
            bool isCapacity2AlertEmpty = string.IsNullOrWhiteSpace(_capMaxBControl.TextValue);

            //RX Batt Max Audio alerts
            //If Telemetry config fields are empty then remove the config
            if (isAmpAMaxAlertEmpty)
            {
                // Looks up the existing warning by attribute and comparison direction. A null
                // result means there is nothing to remove from the model.
                TelemetryWarning tw = ConfigureFragmentHelper.FindWarning(TeleAttributes.RBATTA_AMPS, CompareableState.GREATER_THAN);
                if(tw != null)//If its null then no need to eremove since it doesn't exist anyways
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(tw);

                // A cleared field stores float.MaxValue as the threshold. The previous alarm type,
                // file name, dictionary and frequency stay in the configuration unchanged.
                _configuration.AmpsMaxVal_A = float.MaxValue;
            }
            else//parse, validate and submit
            {
                // The value is converted through GetProperValue with the field's unit before it is
                // stored. ConfigureWarning then receives the stored, converted number rather than
                // the raw control value.
                _configuration.AmpsMaxVal_A = ConfigureFragmentHelper.GetProperValue(_ampsMaxAControl.Value, false, UnitType.AMPS);
                _configuration.AmpsAlarmType_A = _ampsMaxAControl.AlarmType;
                _configuration.AmpsAlarmFileName_A = _ampsMaxAControl.Macro;
                _configuration.AmpsAlarmTypeA_Dict.IContentDict = _ampsMaxAControl.ContentDictionary;
                _configuration.AmpsAlarmFrequency_A = _ampsMaxAControl.Frequency;

                // The alarm type and frequency read with .Value here were just copied from the
                // control, so the control must hold non-null values for both. The suffix " Max" is
                // passed for upper thresholds.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.RBATTA_AMPS, CompareableState.GREATER_THAN, _configuration.AmpsMaxVal_A, _configuration.AmpsAlarmType_A.Value,
                       _configuration.AmpsAlarmFileName_A, _configuration.AmpsAlarmFrequency_A.Value, _configuration.AmpsAlarmTypeA_Dict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            //RX Batt Min Audio alerts
            //If Telemetry config fields are empty then remove the config
            if (isBattAVoltageSagAlertEmpty)
            {
                // The voltage minimum is looked up with LESS_THAN. Searching with GREATER_THAN
                // would not find the warning that SetWarningModelValues bound to this control.
                TelemetryWarning tw = ConfigureFragmentHelper.FindWarning(TeleAttributes.RBATTA_VOLTAGE, CompareableState.LESS_THAN);
                if (tw != null)//If its null then no need to eremove since it doesn't exist anyways
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(tw);

                // A cleared voltage minimum is also stored as float.MaxValue, the same value used
                // for cleared maximums.
                _configuration.VoltsMinVal_A = float.MaxValue;
            }
            else//parse, validate and submit
            {
                _configuration.VoltsMinVal_A = ConfigureFragmentHelper.GetProperValue(_voltsMinAControl.Value, false, UnitType.VOLTS);
                _configuration.VoltsAlarmType_A = _voltsMinAControl.AlarmType;
                _configuration.VoltsAlarmFileName_A = _voltsMinAControl.Macro;
                _configuration.VoltsAlarmTypeA_Dict.IContentDict = _voltsMinAControl.ContentDictionary;
                _configuration.VoltsAlarmFrequency_A = _voltsMinAControl.Frequency;

                // Lower thresholds pass the suffix " Min" where upper thresholds pass " Max".
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.RBATTA_VOLTAGE, CompareableState.LESS_THAN, _configuration.VoltsMinVal_A, _configuration.VoltsAlarmType_A.Value,
                    _configuration.VoltsAlarmFileName_A, _configuration.VoltsAlarmFrequency_A.Value, _configuration.VoltsAlarmTypeA_Dict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            //RX Batt Max Audio alerts
            //If Telemetry config fields are empty then remove the config
            if (isCapacityAlertEmpty)
            {
                // Capacity A is removed under RBATTA_CAPACITY with GREATER_THAN, matching the pair
                // used when the warning is configured.
                TelemetryWarning tw = ConfigureFragmentHelper.FindWarning(TeleAttributes.RBATTA_CAPACITY, CompareableState.GREATER_THAN);
                if (tw != null)//If its null then no need to eremove since it doesn't exist anyways
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(tw);

                _configuration.CapacityMaxVal_A = float.MaxValue;
            }
            else//parse, validate and submit
            {
                _configuration.CapacityMaxVal_A = ConfigureFragmentHelper.GetProperValue(_capMaxAControl.Value, false, UnitType.AMPHOUR);
                _configuration.CapacityAlarmType_A = _capMaxAControl.AlarmType;
                _configuration.CapacityAlarmFileName_A = _capMaxAControl.Macro;
                _configuration.CapacityAlarmTypeA_Dict.IContentDict = _capMaxAControl.ContentDictionary;
                _configuration.CapacityAlarmFrequency_A = _capMaxAControl.Frequency;

                // Capacity is converted with UnitType.AMPHOUR and configured as an upper
                // threshold.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.RBATTA_CAPACITY, CompareableState.GREATER_THAN, _configuration.CapacityMaxVal_A, _configuration.CapacityAlarmType_A.Value,
                    _configuration.CapacityAlarmFileName_A, _configuration.CapacityAlarmFrequency_A.Value, _configuration.CapacityAlarmTypeA_Dict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            //RX Batt Max Audio alerts
            //If Telemetry config fields are empty then remove the config
            if (isAmpBMaxAlertEmpty)
            {
                // Pack B repeats the pack A steps on the RBATTB attributes and the B fields of the
                // configuration.
                TelemetryWarning tw = ConfigureFragmentHelper.FindWarning(TeleAttributes.RBATTB_AMPS, CompareableState.GREATER_THAN);
                if (tw != null)//If its null then no need to eremove since it doesn't exist anyways
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(tw);

                _configuration.AmpsMaxVal_B = float.MaxValue;
            }
            else//parse, validate and submit
            {
                _configuration.AmpsMaxVal_B = ConfigureFragmentHelper.GetProperValue(_ampsMaxBControl.Value, false, UnitType.AMPS);
                _configuration.AmpsAlarmType_B = _ampsMaxBControl.AlarmType;
                _configuration.AmpsAlarmFileName_B = _ampsMaxBControl.Macro;
                _configuration.AmpsAlarmTypeB_Dict.IContentDict = _ampsMaxBControl.ContentDictionary;
                _configuration.AmpsAlarmFrequency_B = _ampsMaxBControl.Frequency;

                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.RBATTB_AMPS, CompareableState.GREATER_THAN, _configuration.AmpsMaxVal_B, _configuration.AmpsAlarmType_B.Value,
                       _configuration.AmpsAlarmFileName_B, _configuration.AmpsAlarmFrequency_B.Value, _configuration.AmpsAlarmTypeB_Dict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            //RX Batt Min Audio alerts
            //If Telemetry config fields are empty then remove the config
            if (isBattBVoltageSagAlertEmpty)
            {
                // Voltage B uses LESS_THAN, mirroring voltage A.
                TelemetryWarning tw = ConfigureFragmentHelper.FindWarning(TeleAttributes.RBATTB_VOLTAGE, CompareableState.LESS_THAN);
                if (tw != null)//If its null then no need to eremove since it doesn't exist anyways
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(tw);

                _configuration.VoltsMinVal_B = float.MaxValue;
            }
            else//parse, validate and submit
            {
                _configuration.VoltsMinVal_B = ConfigureFragmentHelper.GetProperValue(_voltsMinBControl.Value, false, UnitType.VOLTS);
                _configuration.VoltsAlarmType_B = _voltsMinBControl.AlarmType;
                _configuration.VoltsAlarmFileName_B = _voltsMinBControl.Macro;
                _configuration.VoltsAlarmTypeB_Dict.IContentDict = _voltsMinBControl.ContentDictionary;
                _configuration.VoltsAlarmFrequency_B = _voltsMinBControl.Frequency;

                // Same call shape as voltage A, but it reads the B alarm fields and
                // VoltsAlarmTypeB_Dict.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.RBATTB_VOLTAGE, CompareableState.LESS_THAN, _configuration.VoltsMinVal_B, _configuration.VoltsAlarmType_B.Value,
                    _configuration.VoltsAlarmFileName_B, _configuration.VoltsAlarmFrequency_B.Value, _configuration.VoltsAlarmTypeB_Dict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            //RX Batt Max Audio alerts
            //If Telemetry config fields are empty then remove the config
            if (isCapacity2AlertEmpty)
            {
                // Capacity B is the last threshold handled; the checkbox alerts follow.
                TelemetryWarning tw = ConfigureFragmentHelper.FindWarning(TeleAttributes.RBATTB_CAPACITY, CompareableState.GREATER_THAN);
                if (tw != null)//If its null then no need to eremove since it doesn't exist anyways
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(tw);

                _configuration.CapacityMaxVal_B = float.MaxValue;
            }
            else//parse, validate and submit
            {
                _configuration.CapacityMaxVal_B = ConfigureFragmentHelper.GetProperValue(_capMaxBControl.Value, false, UnitType.AMPHOUR);
                _configuration.CapacityAlarmType_B = _capMaxBControl.AlarmType;
                _configuration.CapacityAlarmFileName_B = _capMaxBControl.Macro;
                _configuration.CapacityAlarmTypeB_Dict.IContentDict = _capMaxBControl.ContentDictionary;
                _configuration.CapacityAlarmFrequency_B = _capMaxBControl.Frequency;

                // Uses CapacityAlarmTypeB_Dict, which Configure filled from the control just
                // above.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.RBATTB_CAPACITY, CompareableState.GREATER_THAN, _configuration.CapacityMaxVal_B, _configuration.CapacityAlarmType_B.Value,
                    _configuration.CapacityAlarmFileName_B, _configuration.CapacityAlarmFrequency_B.Value, _configuration.CapacityAlarmTypeB_Dict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            //Voltage Safe
            _configuration.PowerSafeAlertsVoltageA = _voltSafeAControl.Checked;
            // The checkbox settings are copied whether or not the box is checked, so alarm type,
            // file name and frequency are kept even when the alert is off.
            _configuration.PowerSafeAlertsVoltageAAlarmType = _voltSafeAControl.AlarmType;
            _configuration.PowerSafeAlertsVoltageAAlarmFileName = _voltSafeAControl.Macro;
            _configuration.PowerSafeAlertsVoltageAAlarmFrequency = _voltSafeAControl.Frequency;
            // Writes into PowerSafeVoltageDict, the same property SetWarningModelValues read for
            // this control.
            _configuration.PowerSafeVoltageDict.IContentDict = _voltSafeAControl.ContentDictionary;


            _configuration.PowerSafeAlertsVoltageB = _voltSafeBControl.Checked;
            _configuration.PowerSafeAlertsVoltageBAlarmType = _voltSafeBControl.AlarmType;
            _configuration.PowerSafeAlertsVoltageBAlarmFileName = _voltSafeBControl.Macro;
            _configuration.PowerSafeAlertsVoltageBAlarmFrequency = _voltSafeBControl.Frequency;
            // Writes into PowerSafeAlertsVoltageDict, matching the property read for voltage-safe
            // B.
            _configuration.PowerSafeAlertsVoltageDict.IContentDict = _voltSafeBControl.ContentDictionary;

            //Power Safe
            _configuration.PowerSafeAlertsRxVoltage = _powerSafeControl.Checked;
            // Power-safe settings come last. None of the three checkbox blocks touches the model's
            // TelemetryWarnings.
            _configuration.PowerSafeAlertsRxVoltageAlarmType = _powerSafeControl.AlarmType;
            _configuration.PowerSafeAlertsRxVoltageAlarmFileName = _powerSafeControl.Macro;
            _configuration.PowerSafeAlertsRxVoltageAlarmFrequency = _powerSafeControl.Frequency;
            _configuration.PowerSafeAlertsRxVoltageDict.IContentDict = _powerSafeControl.ContentDictionary;
        }

        //Create the alert for the specified sensor
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            // Warnings start enabled only for a non-auto-config call on a displayed sensor.
            // Example: IsFromAutoConfig true and Display true give false, so the six warnings are
            // created disabled.
            bool IsEnabled = (!IsFromAutoConfig && _configuration.Display) ? true : false;

            // When Display is false, no warning is created at all. Thresholds cleared in Configure
            // reach the helper as float.MaxValue, because the stored values are passed as they
            // are.
            if (_configuration.Display)
            {
                // Reads only the stored configuration, never the controls, so the values must
                // already have been saved by Configure or loaded from storage. Every alarm type
                // and frequency used here must be non-null.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.RBATTA_AMPS, CompareableState.GREATER_THAN, _configuration.AmpsMaxVal_A, _configuration.AmpsAlarmType_A.Value,
                       _configuration.AmpsAlarmFileName_A, _configuration.AmpsAlarmFrequency_A.Value, IsEnabled, " Max", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.RBATTA_VOLTAGE, CompareableState.LESS_THAN, _configuration.VoltsMinVal_A, _configuration.VoltsAlarmType_A.Value,
                    _configuration.VoltsAlarmFileName_A, _configuration.VoltsAlarmFrequency_A.Value, IsEnabled, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.RBATTA_CAPACITY, CompareableState.GREATER_THAN, _configuration.CapacityMaxVal_A, _configuration.CapacityAlarmType_A.Value,
                    _configuration.CapacityAlarmFileName_A, _configuration.CapacityAlarmFrequency_A.Value, IsEnabled, " Max", _selectedModel, events_deleted);

                // Pack B warnings are created with the same IsEnabled flag and suffixes as pack A.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.RBATTB_AMPS, CompareableState.GREATER_THAN, _configuration.AmpsMaxVal_B, _configuration.AmpsAlarmType_B.Value,
                       _configuration.AmpsAlarmFileName_B, _configuration.AmpsAlarmFrequency_B.Value, IsEnabled, " Max", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.RBATTB_VOLTAGE, CompareableState.LESS_THAN, _configuration.VoltsMinVal_B, _configuration.VoltsAlarmType_B.Value,
                    _configuration.VoltsAlarmFileName_B, _configuration.VoltsAlarmFrequency_B.Value, IsEnabled, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.RBATTB_CAPACITY, CompareableState.GREATER_THAN, _configuration.CapacityMaxVal_B, _configuration.CapacityAlarmType_B.Value,
                    _configuration.CapacityAlarmFileName_B, _configuration.CapacityAlarmFrequency_B.Value, IsEnabled, " Max", _selectedModel, events_deleted);
            }
        }

        //set the display value for the specified sensor
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            // Applies the same isChecked and remove flags to all six attribute/comparison pairs.
            // No control is touched, so this can run before OnCreateView.
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.RBATTA_VOLTAGE, CompareableState.LESS_THAN, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.RBATTA_AMPS, CompareableState.GREATER_THAN, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.RBATTA_CAPACITY, CompareableState.GREATER_THAN, isChecked, remove, _selectedModel, events);

            // The B pairs use the same comparison directions as A: LESS_THAN for voltage and
            // GREATER_THAN for amps and capacity.
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.RBATTB_VOLTAGE, CompareableState.LESS_THAN, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.RBATTB_AMPS, CompareableState.GREATER_THAN, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.RBATTB_CAPACITY, CompareableState.GREATER_THAN, isChecked, remove, _selectedModel, events);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exposes the configuration object given to the constructor through the base type's
        /// interface. After Configure has run, it holds the edited values.
        /// </summary>
        public override ITelemetrySensorConfiguration Configuration
        {
            get { return _configuration; }
        }
        #endregion
    }
}
