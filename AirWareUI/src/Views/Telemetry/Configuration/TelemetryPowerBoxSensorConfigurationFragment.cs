/*
 * Edits four power box telemetry limits for the selected model: two voltage minimums compared with
 * Minimum and two capacity maximums compared with Maximum. OnCreateView inflates the layout,
 * FindControls binds one control per limit, and SetWarningModelValues loads each limit's stored
 * value and alarm settings into its control. Configure then handles each limit separately, writing
 * the control back into the configuration object and adding, updating or removing its warning on
 * the model captured at construction. CreateTelemetryWarning and SetDisplayValue apply the same
 * operation to all four warnings, each keyed by its attribute and comparison pair.
 */
using Android.Views;
using Android.OS;
using Shared.StorageModels.Telemetry.Configuration;
using System.Collections.Generic;
using ModelLib.Audio_Events;
using AirWare.UI.Controls;
using static Shared.StorageModels.Telemetry.Configuration.TeleAttributes;
using static Shared.StorageModels.Telemetry.Configuration.UnitType;
using static ModelLib.Audio_Events.CompareableState;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    class TelemetryPowerBoxSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// Configure writes each limit's value and alarm settings straight into this object, which
        /// the Configuration override exposes.
        /// </summary>
        private readonly PowerBoxSensorConfiguration _configuration;
        public override ITelemetrySensorConfiguration Configuration => _configuration;

        // Controls
        private TelemetryConfigurationControl _volt1Control;
        private TelemetryConfigurationControl _volt2Control;
        private TelemetryConfigurationControl _cap1Control;
        private TelemetryConfigurationControl _cap2Control;

        /// <summary>
        /// Model selected at construction and never reassigned; cleared limits have their warnings
        /// removed from its TelemetryWarnings.
        /// </summary>
        private ModelLib.GenericModel.Model _selectedModel;

        /// <summary>
        /// Takes the sensor's configuration and records the model selected at that moment; the
        /// control fields stay null until OnCreateView binds them.
        /// </summary>
        public TelemetryPowerBoxSensorConfigurationFragment(PowerBoxSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryPowerBoxSensorConfigurationFragment, container, false);

            // SetWarningModelValues reads all four controls, so FindControls must run first.
            FindControls(view);
            SetWarningModelValues();

            return view;
        }

        private void FindControls(View view)
        {
            // Each field is bound to its own layout id; an id missing from the layout would leave
            // that field null for SetWarningModelValues.
            _volt1Control = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.volt1Control);
            _volt2Control = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.volt2Control);
            _cap1Control = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.cap1Control);
            _cap2Control = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.cap2Control);
        }

        private void SetWarningModelValues()
        {
            // Both voltage controls take their unit label from VoltageMin and both capacity
            // controls from CapacityMax, the same unit types Configure passes to GetProperValue
            // when converting entries back.
            _volt1Control.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(VoltageMin);
            _volt2Control.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(VoltageMin);
            _cap1Control.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(CapacityMax);
            _cap2Control.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(CapacityMax);

            // Each call ties one control to its warning key (attribute plus Minimum or Maximum),
            // its unit type and that limit's stored value, alarm type, file, frequency and content
            // dictionary.
            ConfigureFragmentHelper.SetWarningModelValues(_volt1Control, Voltage1, Minimum, VoltageMin,
                _configuration.Voltage1Val, _configuration.Voltage1AlarmType.Value, _configuration.Voltage1AlarmFileName, _configuration.Voltage1AlarmFrequency, _configuration.Volt1Dict);
            ConfigureFragmentHelper.SetWarningModelValues(_volt2Control, Voltage2, Minimum, VoltageMin,
                _configuration.Voltage2Val, _configuration.Voltage2AlarmType.Value, _configuration.Voltage2AlarmFileName, _configuration.Voltage2AlarmFrequency, _configuration.Volt2Dict);
            ConfigureFragmentHelper.SetWarningModelValues(_cap1Control, Capacity1, Maximum, CapacityMax,
                _configuration.Capacity1Val, _configuration.Capacity1AlarmType.Value, _configuration.Capacity1AlarmFileName, _configuration.Capacity1AlarmFrequency, _configuration.Capacity1Dict);
            ConfigureFragmentHelper.SetWarningModelValues(_cap2Control, Capacity2, Maximum, CapacityMax,
                _configuration.Capacity2Val, _configuration.Capacity2AlarmType.Value, _configuration.Capacity2AlarmFileName, _configuration.Capacity2AlarmFrequency, _configuration.Capacity2Dict);

        }

        /// <summary>
        /// Each limit is handled on its own. An empty field removes that limit's warning from the
        /// model and stores float.MinValue for a voltage or float.MaxValue for a capacity; a filled
        /// field stores the converted value and its alarm settings, then updates the warning. A
        /// cleared field leaves the old alarm type, file, frequency and dictionary unchanged.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // All four cleared flags are taken from the controls' text before any configuration or
            // warning changes; whitespace-only text counts as cleared.
            bool volt1Cleared = string.IsNullOrWhiteSpace(_volt1Control.TextValue);
            bool volt2Cleared = string.IsNullOrWhiteSpace(_volt2Control.TextValue);
            bool cap1Cleared = string.IsNullOrWhiteSpace(_cap1Control.TextValue);
            bool cap2Cleared = string.IsNullOrWhiteSpace(_cap2Control.TextValue);

            if (volt1Cleared)
            {
                // The warning is looked up by the same attribute and comparison pair that
                // ConfigureWarning receives for this limit.
                var warn = ConfigureFragmentHelper.FindWarning(Voltage1, Minimum);

                if (warn != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warn);
                }

                // float.MinValue is the lowest float value, the minimum-side counterpart of the
                // float.MaxValue stored for cleared capacities.
                _configuration.Voltage1Val = float.MinValue;
            }
            else
            {
                // The entry is converted with the VoltageMin unit type, matching the control's
                // label, before it is stored.
                _configuration.Voltage1Val = ConfigureFragmentHelper.GetProperValue(_volt1Control.Value, false, VoltageMin);
                _configuration.Voltage1AlarmType = _volt1Control.AlarmType;
                _configuration.Voltage1AlarmFileName = _volt1Control.Macro;
                // The control's content dictionary is assigned into Volt1Dict's IContentDict
                // instead of replacing Volt1Dict, and that same object is then passed to
                // ConfigureWarning.
                _configuration.Volt1Dict.IContentDict = _volt1Control.ContentDictionary;
                _configuration.Voltage1AlarmFrequency = _volt1Control.Frequency;

                // ConfigureWarning receives the values just stored in the configuration, plus
                // sensorEnable; voltage warnings carry the ' Min' suffix and capacity warnings '
                // Max'.
                ConfigureFragmentHelper.ConfigureWarning(Voltage1, Minimum, _configuration.Voltage1Val, _configuration.Voltage1AlarmType.Value,
                    _configuration.Voltage1AlarmFileName, _configuration.Voltage1AlarmFrequency.Value, _configuration.Volt1Dict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // The remaining three branches repeat these steps and differ only in their fields,
            // attribute, comparison, unit type, sentinel and suffix.
            if (volt2Cleared)
            {
                var warn = ConfigureFragmentHelper.FindWarning(Voltage2, Minimum);

                if (warn != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warn);
                }

                _configuration.Voltage2Val = float.MinValue;
            }
            else
            {
                _configuration.Voltage2Val = ConfigureFragmentHelper.GetProperValue(_volt2Control.Value, false, VoltageMin);
                _configuration.Voltage2AlarmType = _volt2Control.AlarmType;
                _configuration.Voltage2AlarmFileName = _volt2Control.Macro;
                _configuration.Volt2Dict.IContentDict = _volt2Control.ContentDictionary;
                _configuration.Voltage2AlarmFrequency = _volt2Control.Frequency;

                ConfigureFragmentHelper.ConfigureWarning(Voltage2, Minimum, _configuration.Voltage2Val, _configuration.Voltage2AlarmType.Value,
                    _configuration.Voltage2AlarmFileName, _configuration.Voltage2AlarmFrequency.Value, _configuration.Volt2Dict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // A cleared first capacity removes only the warning found for Capacity1 with Maximum.
            if (cap1Cleared)
            {
                var warn = ConfigureFragmentHelper.FindWarning(Capacity1, Maximum);

                if (warn != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warn);
                }

                // Capacities are maximum limits, so a cleared capacity stores
                // float.MaxValue, like the GPS distance, which no real reading exceeds.
                _configuration.Capacity1Val = float.MaxValue;
            }
            else
            {
                // Capacities convert through the CapacityMax unit type and are configured with
                // Maximum.
                _configuration.Capacity1Val = ConfigureFragmentHelper.GetProperValue(_cap1Control.Value, false, CapacityMax);
                _configuration.Capacity1AlarmType = _cap1Control.AlarmType;
                _configuration.Capacity1AlarmFileName = _cap1Control.Macro;
                _configuration.Capacity1Dict.IContentDict = _cap1Control.ContentDictionary;
                _configuration.Capacity1AlarmFrequency = _cap1Control.Frequency;

                ConfigureFragmentHelper.ConfigureWarning(Capacity1, Maximum, _configuration.Capacity1Val, _configuration.Capacity1AlarmType.Value,
                    _configuration.Capacity1AlarmFileName, _configuration.Capacity1AlarmFrequency.Value, _configuration.Capacity1Dict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            if (cap2Cleared)
            {
                var warn = ConfigureFragmentHelper.FindWarning(Capacity2, Maximum);

                if (warn != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warn);
                }

                // Both capacities share this sentinel, so either cleared capacity reads back as
                // float.MaxValue.
                _configuration.Capacity2Val = float.MaxValue;
            }
            else
            {
                _configuration.Capacity2Val = ConfigureFragmentHelper.GetProperValue(_cap2Control.Value, false, CapacityMax);
                _configuration.Capacity2AlarmType = _cap2Control.AlarmType;
                _configuration.Capacity2AlarmFileName = _cap2Control.Macro;
                _configuration.Capacity2Dict.IContentDict = _cap2Control.ContentDictionary;
                _configuration.Capacity2AlarmFrequency = _cap2Control.Frequency;

                ConfigureFragmentHelper.ConfigureWarning(Capacity2, Maximum, _configuration.Capacity2Val, _configuration.Capacity2AlarmType.Value,
                    _configuration.Capacity2AlarmFileName, _configuration.Capacity2AlarmFrequency.Value, _configuration.Capacity2Dict, sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }

        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            bool alert;
            // Creates warnings for all four limits only when Display is set. Cleared limits are
            // passed with their float.MinValue or float.MaxValue values like any others.
            // Auto-configuration creates the warnings without alerting.
            alert = !IsFromAutoConfig && _configuration.Display;
            if (_configuration.Display)
            {
                // The four calls run in a fixed order, voltage 1 through capacity 2, each with its
                // own comparison and suffix but a shared alert flag.
                ConfigureFragmentHelper.CreateTelemetryWarning(Voltage1, Minimum, _configuration.Voltage1Val, _configuration.Voltage1AlarmType.Value,
                    _configuration.Voltage1AlarmFileName, _configuration.Voltage1AlarmFrequency.Value, alert, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(Voltage2, Minimum, _configuration.Voltage2Val, _configuration.Voltage2AlarmType.Value,
                    _configuration.Voltage2AlarmFileName, _configuration.Voltage2AlarmFrequency.Value, alert, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(Capacity1, Maximum, _configuration.Capacity1Val, _configuration.Capacity1AlarmType.Value,
                    _configuration.Capacity1AlarmFileName, _configuration.Capacity1AlarmFrequency.Value, alert, " Max", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(Capacity2, Maximum, _configuration.Capacity2Val, _configuration.Capacity2AlarmType.Value,
                    _configuration.Capacity2AlarmFileName, _configuration.Capacity2AlarmFrequency.Value, alert, " Max", _selectedModel, events_deleted);
            }
        }

        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            // Applies the same isChecked and remove flags to all four warnings; this method offers
            // no per-limit choice.
            ConfigureFragmentHelper.SetDisplayValue(Voltage1, Minimum, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(Voltage2, Minimum, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(Capacity1, Maximum, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(Capacity2, Maximum, isChecked, remove, _selectedModel, events);
        }
    }
}
