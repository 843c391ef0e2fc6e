/*
 * Edits the alarm limits of a user-defined telemetry sensor with six fields (SField1, SField2,
 * UField1, UField2, UField3 and S32). Each field is shown in a TelemetryUserDefConfigControl that
 * has a Min half and a Max half. OnCreateView inflates the layout, binds the controls and fills
 * them from one UserDefinedThreeSensorConfiguration. Configure reads the controls back, saves
 * names and non-blank limits, and for each limit either removes the model's matching warning or
 * passes the limit to ConfigureFragmentHelper.ConfigureWarning. CreateTelemetryWarning rebuilds
 * all twelve warnings from the stored values, so control edits reach it only after Configure, and
 * SetDisplayValue toggles the same twelve attribute and comparison pairs.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Newtonsoft.Json;
using Shared.StorageModels.Telemetry.Configuration;
using View = Android.Views.View;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    /// <summary>
    /// Each field pairs a TeleAttributes value with two comparisons: less_than for the Min half and
    /// Greater_than for the Max half. That pairing is repeated in every method, so adding a field
    /// needs a control, configuration properties and matching entries in all four methods.
    /// </summary>
    class TelemetryUserDefinedThreeSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// Shared with callers through the Configuration property below. Configure changes this
        /// same instance in place rather than building a new one, so callers see the edits.
        /// </summary>
        private readonly UserDefinedThreeSensorConfiguration _configuration;

        // Warning Control Regions; Must be non-null for control to save settings for persistence.
        private TelemetryUserDefConfigControl _sField1;
        private TelemetryUserDefConfigControl _sField2;
        private TelemetryUserDefConfigControl _uField1;
        private TelemetryUserDefConfigControl _uField2;
        private TelemetryUserDefConfigControl _uField3;
        private TelemetryUserDefConfigControl _s32Field;

        /// <summary>
        /// Configure copies this box's text into the configuration every time, even when it is
        /// blank.
        /// </summary>
        private EditText _sensorName;

        /// <summary>
        /// Set only in the constructor and never refreshed. Every warning that this fragment adds
        /// or removes therefore goes to the model that was selected when the fragment was created,
        /// even if the selection changes later.
        /// </summary>
        private Model _selectedModel;
        public override ITelemetrySensorConfiguration Configuration => _configuration;

        /// <summary>
        /// Only stores the configuration and captures the selected model. The views come later in
        /// OnCreateView, so Configure must not run before the view has been created.
        /// </summary>
        public TelemetryUserDefinedThreeSensorConfigurationFragment(UserDefinedThreeSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        /// <summary>
        /// Returns the inflated layout with every control already filled from the configuration.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment host adds the returned view to the
            // container itself.
            var fragmentView = inflater.Inflate(Resource.Layout.TelemetryUserDefinedThreeSensorConfigurationFragment, container, false);
            // The controls must be bound before SetWarningModelValues runs, because it writes to
            // every control field without null checks.
            FindControls(fragmentView);
            SetWarningModelValues();
            
            return fragmentView;
        }

        /// <summary>
        /// FindViewById returns null when the layout lacks an id. Later methods use all seven
        /// fields without checks, so every id must exist in this layout.
        /// </summary>
        private void FindControls(View view)
        {
            _sField1 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.sField1);
            _sField2 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.sField2);
            _uField1 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.uField1);
            _uField2 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.uField2);
            _uField3 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.uField3);
            _s32Field = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.s32Field);

            // The sensor name box is a plain EditText, not a TelemetryUserDefConfigControl.
            _sensorName = view.FindViewById<EditText>(Resource.Id.nameEditText);
        }

        /// <summary>
        /// Copies the stored configuration into the controls in this order: the six field names,
        /// then the sensor name, then twelve limit calls, one for each control half.
        /// </summary>
        private void SetWarningModelValues()
        {
            // Configure reads these names back from the controls unchanged, so a name edited in a
            // control is saved only when Configure runs.
            _sField1.Name = _configuration.SField1Name;
            _sField2.Name = _configuration.SField2Name;
            _uField1.Name = _configuration.UField1Name;
            _uField2.Name = _configuration.UField2Name;
            _uField3.Name = _configuration.UField3Name;
            _s32Field.Name = _configuration.S32FieldName;

            // A null name leaves the text supplied by the layout in place. An empty string would
            // still overwrite it.
            if (_configuration.SensorName != null)
            {
                _sensorName.Text = _configuration.SensorName;
            }

            // Each call passes one control half, the field's attribute, the comparison for that
            // half, UnitType.Retrieved_From_Sensor and the stored value, alarm type, file name,
            // frequency and content. The alarm type is unwrapped with .Value, so it must already
            // hold a value when the view is created. The frequency is passed as stored.
            ConfigureFragmentHelper.SetWarningModelValues(_sField1.Min, TeleAttributes.SField1, CompareableState.less_than, UnitType.Retrieved_From_Sensor, _configuration.SField1MinVal, 
                _configuration.SField1MinAlarmType.Value, _configuration.SField1MinAlarmFileName, _configuration.SField1MinAlarmFrequency, _configuration.SField1MinDictContent);
            // The Max half always takes Greater_than, as the Min half takes less_than. Swapping
            // the two would load one limit into the other box.
            ConfigureFragmentHelper.SetWarningModelValues( _sField1.Max, TeleAttributes.SField1, CompareableState.Greater_than, UnitType.Retrieved_From_Sensor, _configuration.SField1MaxVal, 
                _configuration.SField1MaxAlarmType.Value, _configuration.SField1MaxAlarmFileName, _configuration.SField1MaxAlarmFrequency, _configuration.SField1MaxDictContent);
            
            ConfigureFragmentHelper.SetWarningModelValues( _sField2.Min, TeleAttributes.SField2, CompareableState.less_than, UnitType.Retrieved_From_Sensor, _configuration.SField2MinVal, 
                _configuration.SField2MinAlarmType.Value, _configuration.SField2MinAlarmFileName, _configuration.SField2MinAlarmFrequency, _configuration.SField2MinDictContent);
            ConfigureFragmentHelper.SetWarningModelValues(_sField2.Max, TeleAttributes.SField2, CompareableState.Greater_than, UnitType.Retrieved_From_Sensor, _configuration.SField2MaxVal, 
                _configuration.SField2MaxAlarmType.Value, _configuration.SField2MaxAlarmFileName, _configuration.SField2MaxAlarmFrequency, _configuration.SField2MaxDictContent);

            ConfigureFragmentHelper.SetWarningModelValues( _uField1.Min, TeleAttributes.UField1, CompareableState.less_than, UnitType.Retrieved_From_Sensor, _configuration.UField1MinVal, 
                _configuration.UField1MinAlarmType.Value, _configuration.UField1MinAlarmFileName, _configuration.UField1MinAlarmFrequency, _configuration.UField1MinDictContent);
            ConfigureFragmentHelper.SetWarningModelValues(_uField1.Max, TeleAttributes.UField1, CompareableState.Greater_than, UnitType.Retrieved_From_Sensor, _configuration.UField1MaxVal, 
                _configuration.UField1MaxAlarmType.Value, _configuration.UField1MaxAlarmFileName, _configuration.UField1MaxAlarmFrequency, _configuration.UField1MaxDictContent);
            
            ConfigureFragmentHelper.SetWarningModelValues( _uField2.Min, TeleAttributes.UField2, CompareableState.less_than, UnitType.Retrieved_From_Sensor, _configuration.UField2MinVal, 
                _configuration.UField2MinAlarmType.Value, _configuration.UField2MinAlarmFileName, _configuration.UField2MinAlarmFrequency, _configuration.UField2MinDictContent);
            ConfigureFragmentHelper.SetWarningModelValues(_uField2.Max, TeleAttributes.UField2, CompareableState.Greater_than, UnitType.Retrieved_From_Sensor, _configuration.UField2MaxVal, 
                _configuration.UField2MaxAlarmType.Value, _configuration.UField2MaxAlarmFileName, _configuration.UField2MaxAlarmFrequency, _configuration.UField2MaxDictContent);

            ConfigureFragmentHelper.SetWarningModelValues( _uField3.Min, TeleAttributes.UField3, CompareableState.less_than, UnitType.Retrieved_From_Sensor, _configuration.UField3MinVal, 
                _configuration.UField3MinAlarmType.Value, _configuration.UField3MinAlarmFileName, _configuration.UField3MinAlarmFrequency, _configuration.UField3MinDictContent);
            ConfigureFragmentHelper.SetWarningModelValues(_uField3.Max, TeleAttributes.UField3, CompareableState.Greater_than, UnitType.Retrieved_From_Sensor, _configuration.UField3MaxVal, 
                _configuration.UField3MaxAlarmType.Value, _configuration.UField3MaxAlarmFileName, _configuration.UField3MaxAlarmFrequency, _configuration.UField3MaxDictContent);

            // The S32 field uses the S32 attribute, but its configuration properties carry the
            // S32Field prefix.
            ConfigureFragmentHelper.SetWarningModelValues( _s32Field.Min, TeleAttributes.S32, CompareableState.less_than, UnitType.Retrieved_From_Sensor, _configuration.S32FieldMinVal, 
                _configuration.S32FieldMinAlarmType.Value, _configuration.S32FieldMinAlarmFileName, _configuration.S32FieldMinAlarmFrequency, _configuration.S32FieldMinDictContent);
            ConfigureFragmentHelper.SetWarningModelValues(_s32Field.Max, TeleAttributes.S32, CompareableState.Greater_than, UnitType.Retrieved_From_Sensor, _configuration.S32FieldMaxVal, 
                _configuration.S32FieldMaxAlarmType.Value, _configuration.S32FieldMaxAlarmFileName, _configuration.S32FieldMaxAlarmFrequency, _configuration.S32FieldMaxDictContent);
        }

        /// <summary>
        /// Writes the controls back into the configuration and the selected model. sensorEnable and
        /// events_deleted are only forwarded to ConfigureWarning for each non-blank limit. The
        /// twelve limits are handled in a fixed order: SField1, SField2, UField1, UField2, UField3
        /// and then S32, with Min before Max.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // A limit counts as set only when its box holds text other than whitespace. For
            // example, "  " is treated as blank, so its warning is removed rather than saved.
            var isSField1MinWarningEmpty = string.IsNullOrWhiteSpace(_sField1.Min.TextValue);
            var isSField1MaxWarningEmpty = string.IsNullOrWhiteSpace(_sField1.Max.TextValue);

            var isSField2MinWarningEmpty = string.IsNullOrWhiteSpace(_sField2.Min.TextValue);
            var isSField2MaxWarningEmpty = string.IsNullOrWhiteSpace(_sField2.Max.TextValue);

            var isUField1MinWarningEmpty = string.IsNullOrWhiteSpace(_uField1.Min.TextValue);
            var isUField1MaxWarningEmpty = string.IsNullOrWhiteSpace(_uField1.Max.TextValue);

            var isUField2MinWarningEmpty = string.IsNullOrWhiteSpace(_uField2.Min.TextValue);
            var isUField2MaxWarningEmpty = string.IsNullOrWhiteSpace(_uField2.Max.TextValue);

            var isUField3MinWarningEmpty = string.IsNullOrWhiteSpace(_uField3.Min.TextValue);
            var isUField3MaxWarningEmpty = string.IsNullOrWhiteSpace(_uField3.Max.TextValue);

            var isS32MinWarningEmpty = string.IsNullOrWhiteSpace(_s32Field.Min.TextValue);
            var isS32MaxWarningEmpty = string.IsNullOrWhiteSpace(_s32Field.Max.TextValue);

            // The sensor name and the six field names are saved every time, whatever state the
            // limits are in.
            _configuration.SensorName = _sensorName.Text;

            _configuration.SField1Name = _sField1.Name;
            _configuration.SField2Name = _sField2.Name;
            _configuration.UField1Name = _uField1.Name;
            _configuration.UField2Name = _uField2.Name;
            _configuration.UField3Name = _uField3.Name;
            _configuration.S32FieldName = _s32Field.Name;

            // For a blank limit, the existing warning for this attribute and comparison is dropped
            // from the model's TelemetryWarnings. The stored SField1Min values keep what they held
            // before; they are not cleared.
            if (isSField1MinWarningEmpty)
            {
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField1, CompareableState.less_than);
                // FindWarning can return null when no such warning exists. Removal happens only
                // for a found event, so a blank box with no warning changes nothing.
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                // For a non-blank limit, the control's value, alarm type, macro (stored as the
                // alarm file name) and frequency are copied first, because the ConfigureWarning
                // call below reads them back from the configuration.
                _configuration.SField1MinVal = _sField1.Min.Value;
                _configuration.SField1MinAlarmType = _sField1.Min.AlarmType;
                _configuration.SField1MinAlarmFileName = _sField1.Min.Macro;
                _configuration.SField1MinAlarmFrequency = _sField1.Min.Frequency;
                
                // Only the IContentDict property is replaced, so SField1MinDictContent must
                // already be non-null. The same holds for every other DictContent object used
                // below.
                _configuration.SField1MinDictContent.IContentDict = _sField1.Min.ContentDictionary;
                // The frequency is unwrapped with .Value here but not in SetWarningModelValues, so
                // the control must supply a frequency whenever a limit is entered. Besides the
                // comparison, the label " Min" or " Max" is the only argument that differs between
                // the two halves of one field.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.SField1, CompareableState.less_than, _configuration.SField1MinVal, _configuration.SField1MinAlarmType.Value, _configuration.SField1MinAlarmFileName, _configuration.SField1MinAlarmFrequency.Value, _configuration.SField1MinDictContent, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // The Max half follows the same blank-or-save steps, looked up and configured with
            // Greater_than.
            if (isSField1MaxWarningEmpty)
            {
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField1, CompareableState.Greater_than);
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                _configuration.SField1MaxVal = _sField1.Max.Value;
                _configuration.SField1MaxAlarmType = _sField1.Max.AlarmType;
                _configuration.SField1MaxAlarmFileName = _sField1.Max.Macro;
                _configuration.SField1MaxAlarmFrequency = _sField1.Max.Frequency;
                _configuration.SField1MaxDictContent.IContentDict = _sField1.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.SField1, CompareableState.Greater_than, _configuration.SField1MaxVal, _configuration.SField1MaxAlarmType.Value, _configuration.SField1MaxAlarmFileName, _configuration.SField1MaxAlarmFrequency.Value, _configuration.SField1MaxDictContent, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            // SField2 repeats the SField1 steps with its own controls and properties.
            if (isSField2MinWarningEmpty)
            {
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField2, CompareableState.less_than);
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                _configuration.SField2MinVal = _sField2.Min.Value;
                _configuration.SField2MinAlarmType = _sField2.Min.AlarmType;
                _configuration.SField2MinAlarmFileName = _sField2.Min.Macro;
                _configuration.SField2MinAlarmFrequency = _sField2.Min.Frequency;
                _configuration.SField2MinDictContent.IContentDict = _sField2.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.SField2, CompareableState.less_than, _configuration.SField2MinVal, _configuration.SField2MinAlarmType.Value, _configuration.SField2MinAlarmFileName, _configuration.SField2MinAlarmFrequency.Value, _configuration.SField2MinDictContent, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            if (isSField2MaxWarningEmpty)
            {
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField2, CompareableState.Greater_than);
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                _configuration.SField2MaxVal = _sField2.Max.Value;
                _configuration.SField2MaxAlarmType = _sField2.Max.AlarmType;
                _configuration.SField2MaxAlarmFileName = _sField2.Max.Macro;
                _configuration.SField2MaxAlarmFrequency = _sField2.Max.Frequency;
                _configuration.SField2MaxDictContent.IContentDict = _sField2.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.SField2, CompareableState.Greater_than, _configuration.SField2MaxVal, _configuration.SField2MaxAlarmType.Value, _configuration.SField2MaxAlarmFileName, _configuration.SField2MaxAlarmFrequency.Value, _configuration.SField2MaxDictContent, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            // The three UField blocks follow the same blank-or-save pattern. Each block must pair
            // its own control with its own TeleAttributes value, because a mismatched pair would
            // remove or overwrite another field's warning.
            if (isUField1MinWarningEmpty)
            {
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField1, CompareableState.less_than);
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                _configuration.UField1MinVal = _uField1.Min.Value;
                _configuration.UField1MinAlarmType = _uField1.Min.AlarmType;
                _configuration.UField1MinAlarmFileName = _uField1.Min.Macro;
                _configuration.UField1MinAlarmFrequency = _uField1.Min.Frequency;
                _configuration.UField1MinDictContent.IContentDict = _uField1.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField1, CompareableState.less_than, _configuration.UField1MinVal, _configuration.UField1MinAlarmType.Value, _configuration.UField1MinAlarmFileName, _configuration.UField1MinAlarmFrequency.Value, _configuration.UField1MinDictContent, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            if (isUField1MaxWarningEmpty)
            {
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField1, CompareableState.Greater_than);
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                _configuration.UField1MaxVal = _uField1.Max.Value;
                _configuration.UField1MaxAlarmType = _uField1.Max.AlarmType;
                _configuration.UField1MaxAlarmFileName = _uField1.Max.Macro;
                _configuration.UField1MaxAlarmFrequency = _uField1.Max.Frequency;
                _configuration.UField1MaxDictContent.IContentDict = _uField1.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField1, CompareableState.Greater_than, _configuration.UField1MaxVal, _configuration.UField1MaxAlarmType.Value, _configuration.UField1MaxAlarmFileName, _configuration.UField1MaxAlarmFrequency.Value, _configuration.UField1MaxDictContent, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            if (isUField2MinWarningEmpty)
            {
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField2, CompareableState.less_than);
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                _configuration.UField2MinVal = _uField2.Min.Value;
                _configuration.UField2MinAlarmType = _uField2.Min.AlarmType;
                _configuration.UField2MinAlarmFileName = _uField2.Min.Macro;
                _configuration.UField2MinAlarmFrequency = _uField2.Min.Frequency;
                _configuration.UField2MinDictContent.IContentDict = _uField2.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField2, CompareableState.less_than, _configuration.UField2MinVal, _configuration.UField2MinAlarmType.Value, _configuration.UField2MinAlarmFileName, _configuration.UField2MinAlarmFrequency.Value, _configuration.UField2MinDictContent, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            if (isUField2MaxWarningEmpty)
            {
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField2, CompareableState.Greater_than);
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                _configuration.UField2MaxVal = _uField2.Max.Value;
                _configuration.UField2MaxAlarmType = _uField2.Max.AlarmType;
                _configuration.UField2MaxAlarmFileName = _uField2.Max.Macro;
                _configuration.UField2MaxAlarmFrequency = _uField2.Max.Frequency;
                _configuration.UField2MaxDictContent.IContentDict = _uField2.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField2, CompareableState.Greater_than, _configuration.UField2MaxVal, _configuration.UField2MaxAlarmType.Value, _configuration.UField2MaxAlarmFileName, _configuration.UField2MaxAlarmFrequency.Value, _configuration.UField2MaxDictContent, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            if (isUField3MinWarningEmpty)
            {
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField3, CompareableState.less_than);
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                _configuration.UField3MinVal = _uField3.Min.Value;
                _configuration.UField3MinAlarmType = _uField3.Min.AlarmType;
                _configuration.UField3MinAlarmFileName = _uField3.Min.Macro;
                _configuration.UField3MinAlarmFrequency = _uField3.Min.Frequency;
                _configuration.UField3MinDictContent.IContentDict = _uField3.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField3, CompareableState.less_than, _configuration.UField3MinVal, _configuration.UField3MinAlarmType.Value, _configuration.UField3MinAlarmFileName, _configuration.UField3MinAlarmFrequency.Value, _configuration.UField3MinDictContent, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            if (isUField3MaxWarningEmpty)
            {
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField3, CompareableState.Greater_than);
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                _configuration.UField3MaxVal = _uField3.Max.Value;
                _configuration.UField3MaxAlarmType = _uField3.Max.AlarmType;
                _configuration.UField3MaxAlarmFileName = _uField3.Max.Macro;
                _configuration.UField3MaxAlarmFrequency = _uField3.Max.Frequency;
                _configuration.UField3MaxDictContent.IContentDict = _uField3.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField3, CompareableState.Greater_than, _configuration.UField3MaxVal, _configuration.UField3MaxAlarmType.Value, _configuration.UField3MaxAlarmFileName, _configuration.UField3MaxAlarmFrequency.Value, _configuration.UField3MaxDictContent, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            // S32 is handled last, reading from _s32Field and writing the S32Field-prefixed
            // properties.
            if (isS32MinWarningEmpty)
            {
                // The S32 limits are shown, looked up and configured under TeleAttributes.S32.
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.S32, CompareableState.less_than);
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                _configuration.S32FieldMinVal = _s32Field.Min.Value;
                _configuration.S32FieldMinAlarmType = _s32Field.Min.AlarmType;
                _configuration.S32FieldMinAlarmFileName = _s32Field.Min.Macro;
                _configuration.S32FieldMinAlarmFrequency = _s32Field.Min.Frequency;
                _configuration.S32FieldMinDictContent.IContentDict = _s32Field.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.S32, CompareableState.less_than, _configuration.S32FieldMinVal, _configuration.S32FieldMinAlarmType.Value, _configuration.S32FieldMinAlarmFileName, _configuration.S32FieldMinAlarmFrequency.Value, _configuration.S32FieldMinDictContent, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // The S32 Max half uses Greater_than, like every other Max half.
            if (isS32MaxWarningEmpty)
            {
                var warning_event = ConfigureFragmentHelper.FindWarning(TeleAttributes.S32, CompareableState.Greater_than);
                if (warning_event != null) _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning_event);
            }
            else
            {
                _configuration.S32FieldMaxVal = _s32Field.Max.Value;
                _configuration.S32FieldMaxAlarmType = _s32Field.Max.AlarmType;
                _configuration.S32FieldMaxAlarmFileName = _s32Field.Max.Macro;
                _configuration.S32FieldMaxAlarmFrequency = _s32Field.Max.Frequency;
                _configuration.S32FieldMaxDictContent.IContentDict = _s32Field.Max.ContentDictionary;
                // After this call, every non-blank limit has gone through ConfigureWarning and
                // every blank one has been removed from the model. The method itself does not
                // persist the configuration.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.S32, CompareableState.Greater_than, _configuration.S32FieldMaxVal, _configuration.S32FieldMaxAlarmType.Value, _configuration.S32FieldMaxAlarmFileName, _configuration.S32FieldMaxAlarmFrequency.Value, _configuration.S32FieldMaxDictContent, sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Recreates all twelve warnings from the stored configuration values, not from the
        /// controls, so it does not touch the view. Nothing is created when Display is false.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            // Inside the Display branch this reduces to !IsFromAutoConfig. For example, Display =
            // true with IsFromAutoConfig = false gives suppress = true, and an auto-config call
            // gives suppress = false.
            var suppress = !IsFromAutoConfig && _configuration.Display;

            if (_configuration.Display)
            {
                // Unlike Configure, this method has no blank check. Every call passes the stored
                // value with the alarm type and frequency unwrapped by .Value, so all twelve
                // limits must hold those values whenever Display is set.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.SField1, CompareableState.less_than, _configuration.SField1MinVal, 
                    _configuration.SField1MinAlarmType.Value, _configuration.SField1MinAlarmFileName, _configuration.SField1MinAlarmFrequency.Value, 
                    suppress, " Min", _selectedModel, events_deleted);
                
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.SField1, CompareableState.Greater_than, _configuration.SField1MaxVal, 
                    _configuration.SField1MaxAlarmType.Value, _configuration.SField1MaxAlarmFileName, _configuration.SField1MaxAlarmFrequency.Value, 
                    suppress, " Max", _selectedModel, events_deleted);
                
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.SField2, CompareableState.less_than, _configuration.SField2MinVal,
                    _configuration.SField2MinAlarmType.Value, _configuration.SField2MinAlarmFileName, _configuration.SField2MinAlarmFrequency.Value, 
                    suppress, " Min", _selectedModel, events_deleted);
                
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.SField2, CompareableState.Greater_than, _configuration.SField2MaxVal, 
                    _configuration.SField2MaxAlarmType.Value, _configuration.SField2MaxAlarmFileName, _configuration.SField2MaxAlarmFrequency.Value, 
                    suppress, " Max", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField1, CompareableState.less_than, _configuration.UField1MinVal, 
                    _configuration.UField1MinAlarmType.Value, _configuration.UField1MinAlarmFileName, _configuration.UField1MinAlarmFrequency.Value, 
                    suppress, " Min", _selectedModel, events_deleted);
                
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField1, CompareableState.Greater_than, _configuration.UField1MaxVal, 
                    _configuration.UField1MaxAlarmType.Value, _configuration.UField1MaxAlarmFileName, _configuration.UField1MaxAlarmFrequency.Value,
                    suppress, " Max", _selectedModel, events_deleted);
                
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField2, CompareableState.less_than, _configuration.UField2MinVal,
                    _configuration.UField2MinAlarmType.Value, _configuration.UField2MinAlarmFileName, _configuration.UField2MinAlarmFrequency.Value, 
                    suppress, " Min", _selectedModel, events_deleted);
                
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField2, CompareableState.Greater_than, _configuration.UField2MaxVal, 
                    _configuration.UField2MaxAlarmType.Value, _configuration.UField2MaxAlarmFileName, _configuration.UField2MaxAlarmFrequency.Value, 
                    suppress, " Max", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField3, CompareableState.less_than, _configuration.UField3MinVal, 
                    _configuration.UField3MinAlarmType.Value, _configuration.UField3MinAlarmFileName, _configuration.UField3MinAlarmFrequency.Value, 
                    suppress, " Min", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField3, CompareableState.Greater_than, _configuration.UField3MaxVal, 
                    _configuration.UField3MaxAlarmType.Value, _configuration.UField3MaxAlarmFileName, _configuration.UField3MaxAlarmFrequency.Value, 
                    suppress, " Max", _selectedModel, events_deleted);
               
                // The S32 limits come last, in the same order used by SetWarningModelValues and
                // Configure.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.S32, CompareableState.less_than, _configuration.S32FieldMinVal, 
                    _configuration.S32FieldMinAlarmType.Value, _configuration.S32FieldMinAlarmFileName, _configuration.S32FieldMinAlarmFrequency.Value, 
                    suppress, " Min", _selectedModel, events_deleted);
                
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.S32, CompareableState.Greater_than, _configuration.S32FieldMaxVal, 
                    _configuration.S32FieldMaxAlarmType.Value, _configuration.S32FieldMaxAlarmFileName, _configuration.S32FieldMaxAlarmFrequency.Value, 
                    suppress, " Max", _selectedModel, events_deleted);
            }
        }
        /// <summary>
        /// Applies isChecked and remove to both comparisons of all six attributes, twelve helper
        /// calls in all, forwarding events to each call. It reads neither the controls nor the
        /// configuration.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            // This list must match the six fields above. An attribute left out here would keep its
            // warnings unchanged when the others are toggled.
            var teleMacros = new TeleAttributes[] { TeleAttributes.SField1, TeleAttributes.SField2, TeleAttributes.UField1, TeleAttributes.UField2, TeleAttributes.UField3, TeleAttributes.S32 };
            for (int i = 0; i < teleMacros.Length; i++)
            {
                // For each attribute, less_than is handled before Greater_than. For example, i = 0
                // handles SField1 Min and then SField1 Max.
                ConfigureFragmentHelper.SetDisplayValue(teleMacros[i], CompareableState.less_than, isChecked, remove, _selectedModel, events);
                ConfigureFragmentHelper.SetDisplayValue(teleMacros[i], CompareableState.Greater_than, isChecked, remove, _selectedModel, events);
            }
        }
    }
}
