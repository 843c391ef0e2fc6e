/*
 * Binds a four-field user-defined telemetry sensor configuration to an Android screen. The screen
 * has a sensor name box and four threshold controls (one U field, one S32 field and two U32
 * fields), and each control has a Min and a Max side. OnCreateView inflates the layout, looks up
 * the controls and fills them from the configuration. Configure writes the edited values back and
 * then adds, updates or removes the matching warnings on the selected model.
 * CreateTelemetryWarning rebuilds those warnings from the stored values, and SetDisplayValue
 * applies one display state to all eight attribute and condition pairs. Every method works on the
 * model captured at construction, and the control fields exist only after OnCreateView has run.
 */
using AirWare.UI.Controls;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry.Configuration;
using System.Collections.Generic;
using Android.Views;
using Android.OS;
using Android.Widget;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    /// <summary>
    /// Each sensor field maps to one TeleAttributes value, and its Min side always uses
    /// UnderCondition while its Max side uses OverCondition. The same pairing runs through every
    /// method below, so a warning set up in one method is found again in the others.
    /// </summary>
    internal class TelemetryUserDefinedFourSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// The configuration object handed to the constructor is edited in place by Configure and
        /// exposed through the Configuration property, so the caller sees the changes without a
        /// copy being returned.
        /// </summary>
        private readonly UserDefinedFourSensorConfiguration _configuration;
        /// <summary>
        /// Each of these four controls has a Min and a Max side. They stay null until FindControls
        /// runs from OnCreateView, so calling Configure before the view exists would dereference
        /// null.
        /// </summary>
        private TelemetryUserDefConfigControl _uField;
        private TelemetryUserDefConfigControl _s32Field;
        private TelemetryUserDefConfigControl _u32Field1;
        private TelemetryUserDefConfigControl _u32Field2;
        private EditText _sensorName;
        /// <summary>
        /// Read once from the global cache in the constructor. If the selected model changes later,
        /// this fragment still adds and removes warnings on the model that was selected when it was
        /// built.
        /// </summary>
        private Model _selectedModel;

        public override ITelemetrySensorConfiguration Configuration => _configuration;

        public TelemetryUserDefinedFourSensorConfigurationFragment(UserDefinedFourSensorConfiguration configuration)
        {
            _configuration = configuration;
            // The model is captured here rather than per call, so every warning change made by
            // this instance lands on one model.
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        /// <summary>
        /// Inflates the layout, then binds and fills the controls. The order matters because
        /// SetWarningModelValues reads the fields that FindControls assigns.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Passing false for attachToRoot leaves attaching the returned view to the fragment
            // machinery, which adds it to the container itself.
            var view = inflater.Inflate(Resource.Layout.TelemetryUserDefinedFourSensorConfigurationFragment, container, false);
            FindControls(view);
            SetWarningModelValues();
            return view;
        }

        /// <summary>
        /// Resolves the four threshold controls and the name box by their layout ids. If an id is
        /// missing from the layout, FindViewById returns null and the later fill step would fail on
        /// that field.
        /// </summary>
        private void FindControls(View view)
        {
            _uField = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.uField);
            _s32Field = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.s32Field);
            _u32Field1 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.u32Field1);
            _u32Field2 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.u32Field2);
            _sensorName = view.FindViewById<EditText>(Resource.Id.nameEditText);
        }

        /// <summary>
        /// Copies the configuration into the controls: first the four field names and the sensor
        /// name, then eight helper calls, one per field side, that load the threshold, alarm type,
        /// alarm file name, frequency and content dictionary.
        /// </summary>
        private void SetWarningModelValues()
        {
            _uField.Name = _configuration.UField1Name;
            _s32Field.Name = _configuration.S32FieldName;
            _u32Field1.Name = _configuration.U32Field1Name;
            _u32Field2.Name = _configuration.U32Field2Name;

            // With no stored name, the box keeps whatever text the layout gives it instead of
            // being set to null.
            if (_configuration.SensorName != null)
                _sensorName.Text = _configuration.SensorName;

            // The arguments follow the same order in all eight calls: control side, attribute,
            // condition, unit type, threshold, alarm type, file name, frequency and dictionary.
            // All four fields use UnitType.UserDefinedReadings. Only the alarm type is unwrapped
            // with .Value here, while the frequency is passed as stored.
            ConfigureFragmentHelper.SetWarningModelValues(_uField.Min, TeleAttributes.UserDefinedFourSensorUField, CompareableState.UnderCondition, UnitType.UserDefinedReadings, _configuration.UField1MinVal, _configuration.UField1MinAlarmType.Value, _configuration.UField1MinAlarmFileName, _configuration.UField1MinAlarmFrequency, _configuration.UField1MinDict);
            ConfigureFragmentHelper.SetWarningModelValues(_uField.Max, TeleAttributes.UserDefinedFourSensorUField, CompareableState.OverCondition, UnitType.UserDefinedReadings, _configuration.UField1MaxVal, _configuration.UField1MaxAlarmType.Value, _configuration.UField1MaxAlarmFileName, _configuration.UField1MaxAlarmFrequency, _configuration.UField1MaxDict);
            // The S32 dictionaries are the S32DictMinContent and S32DictMaxContent members, rather
            // than the ...MinDict and ...MaxDict naming the other three fields use.
            ConfigureFragmentHelper.SetWarningModelValues(_s32Field.Min, TeleAttributes.UserDefinedFourSensorS32Field, CompareableState.UnderCondition, UnitType.UserDefinedReadings, _configuration.S32FieldMinVal, _configuration.S32FieldMinAlarmType.Value, _configuration.S32FieldMinAlarmFileName, _configuration.S32FieldMinAlarmFrequency, _configuration.S32DictMinContent);
            ConfigureFragmentHelper.SetWarningModelValues(_s32Field.Max, TeleAttributes.UserDefinedFourSensorS32Field, CompareableState.OverCondition, UnitType.UserDefinedReadings, _configuration.S32FieldMaxVal, _configuration.S32FieldMaxAlarmType.Value, _configuration.S32FieldMaxAlarmFileName, _configuration.S32FieldMaxAlarmFrequency, _configuration.S32DictMaxContent);
            ConfigureFragmentHelper.SetWarningModelValues(_u32Field1.Min, TeleAttributes.UserDefinedFourSensorU32Field1, CompareableState.UnderCondition, UnitType.UserDefinedReadings, _configuration.U32Field1MinVal, _configuration.U32Field1MinAlarmType.Value, _configuration.U32Field1MinAlarmFileName, _configuration.U32Field1MinAlarmFrequency, _configuration.U32Field1MinDict);
            ConfigureFragmentHelper.SetWarningModelValues(_u32Field1.Max, TeleAttributes.UserDefinedFourSensorU32Field1, CompareableState.OverCondition, UnitType.UserDefinedReadings, _configuration.U32Field1MaxVal, _configuration.U32Field1MaxAlarmType.Value, _configuration.U32Field1MaxAlarmFileName, _configuration.U32Field1MaxAlarmFrequency, _configuration.U32Field1MaxDict);
            ConfigureFragmentHelper.SetWarningModelValues(_u32Field2.Min, TeleAttributes.UserDefinedFourSensorU32Field2, CompareableState.UnderCondition, UnitType.UserDefinedReadings, _configuration.U32Field2MinVal, _configuration.U32Field2MinAlarmType.Value, _configuration.U32Field2MinAlarmFileName, _configuration.U32Field2MinAlarmFrequency, _configuration.U32Field2MinDict);
            ConfigureFragmentHelper.SetWarningModelValues(_u32Field2.Max, TeleAttributes.UserDefinedFourSensorU32Field2, CompareableState.OverCondition, UnitType.UserDefinedReadings, _configuration.U32Field2MaxVal, _configuration.U32Field2MaxAlarmType.Value, _configuration.U32Field2MaxAlarmFileName, _configuration.U32Field2MaxAlarmFrequency, _configuration.U32Field2MaxDict);
        }

        /// <summary>
        /// Writes the screen back into the configuration and the model's warnings. Each of the
        /// eight field sides is handled on its own: a blank control removes any existing warning,
        /// and a filled one stores its values and configures a warning. sensorEnable and
        /// events_deleted are passed unchanged to every ConfigureWarning call.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // All eight blank checks are taken before anything is written. Text that is null,
            // empty or only whitespace counts as blank, so a control holding just spaces clears
            // its alarm.
            var isUFieldMinAlarmEmpty = string.IsNullOrWhiteSpace(_uField.Min.TextValue);
            var isUFieldMaxAlarmEmpty = string.IsNullOrWhiteSpace(_uField.Max.TextValue);
            var isU32Field1MinAlarmEmpty = string.IsNullOrWhiteSpace(_u32Field1.Min.TextValue);
            var isU32Field1MaxAlarmEmpty = string.IsNullOrWhiteSpace(_u32Field1.Max.TextValue);
            var isU32Field2MinAlarmEmpty = string.IsNullOrWhiteSpace(_u32Field2.Min.TextValue);
            var isU32Field2MaxAlarmEmpty = string.IsNullOrWhiteSpace(_u32Field2.Max.TextValue);
            var isS32FieldMinAlarmEmpty = string.IsNullOrWhiteSpace(_s32Field.Min.TextValue);
            var isS32FieldMaxAlarmEmpty = string.IsNullOrWhiteSpace(_s32Field.Max.TextValue);

            // The names are written back whether or not any threshold is filled. For example, all
            // eight sides blank still saves a renamed sensor and removes all eight warnings.
            _configuration.SensorName = _sensorName.Text;
            _configuration.UField1Name = _uField.Name;
            _configuration.S32FieldName = _s32Field.Name;
            _configuration.U32Field1Name = _u32Field1.Name;
            _configuration.U32Field2Name = _u32Field2.Name;
            // A blank Min box only removes the warning. The stored UField1Min values in the
            // configuration are left unchanged, so CreateTelemetryWarning would still read the
            // earlier values.
            if (isUFieldMinAlarmEmpty)
            {
                // The lookup uses only the attribute and condition. A null result means there is
                // no warning to remove, and the model's list is left alone.
                var uField1MinWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UserDefinedFourSensorUField, CompareableState.UnderCondition);
                if (uField1MinWarning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(uField1MinWarning);
            }
            else
            {
                // The control's values are copied into the configuration first, and the
                // ConfigureWarning call below reads them back from there. This keeps the warning
                // and the stored configuration identical.
                _configuration.UField1MinVal = _uField.Min.Value;
                _configuration.UField1MinAlarmType = _uField.Min.AlarmType;
                _configuration.UField1MinAlarmFileName = _uField.Min.Macro;
                _configuration.UField1MinAlarmFrequency = _uField.Min.Frequency;
                // Only the inner IContentDict is replaced. The existing dictionary holder in the
                // configuration is kept, and that same holder is passed to the helper.
                _configuration.UField1MinDict.IContentDict = _uField.Min.ContentDictionary;
                // The " Min" text is passed to the helper as a label suffix. Max sides pass " Max"
                // in the same position, which is the only string that differs between paired
                // calls.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UserDefinedFourSensorUField, CompareableState.UnderCondition,
                    _configuration.UField1MinVal, _configuration.UField1MinAlarmType.Value, _configuration.UField1MinAlarmFileName, _configuration.UField1MinAlarmFrequency.Value, _configuration.UField1MinDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }
            // Same pattern as the Min side, keyed on OverCondition, so the Min and Max warnings of
            // one field are added and removed independently.
            if (isUFieldMaxAlarmEmpty)
            {
                var uField1MaxWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UserDefinedFourSensorUField, CompareableState.OverCondition);
                if (uField1MaxWarning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(uField1MaxWarning);
            }
            else
            {
                _configuration.UField1MaxVal = _uField.Max.Value;
                _configuration.UField1MaxAlarmType = _uField.Max.AlarmType;
                _configuration.UField1MaxAlarmFileName = _uField.Max.Macro;
                _configuration.UField1MaxAlarmFrequency = _uField.Max.Frequency;
                _configuration.UField1MaxDict.IContentDict = _uField.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UserDefinedFourSensorUField, CompareableState.OverCondition,
                    _configuration.UField1MaxVal, _configuration.UField1MaxAlarmType.Value, _configuration.UField1MaxAlarmFileName, _configuration.UField1MaxAlarmFrequency.Value, _configuration.UField1MaxDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }
            // Comparing to true behaves the same as testing the bool directly, as the U field
            // branches do.
            if (isS32FieldMinAlarmEmpty == true)
            {
                var s32FieldMinWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UserDefinedFourSensorS32Field, CompareableState.UnderCondition);
                if (s32FieldMinWarning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(s32FieldMinWarning);
            }
            else
            {
                // The S32 side copies the same five values as the other fields, into its
                // S32Field... members and S32DictMinContent.
                _configuration.S32FieldMinVal = _s32Field.Min.Value;
                _configuration.S32FieldMinAlarmType = _s32Field.Min.AlarmType;
                _configuration.S32FieldMinAlarmFileName = _s32Field.Min.Macro;
                _configuration.S32FieldMinAlarmFrequency = _s32Field.Min.Frequency;
                _configuration.S32DictMinContent.IContentDict = _s32Field.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UserDefinedFourSensorS32Field, CompareableState.UnderCondition,
                    _configuration.S32FieldMinVal, _configuration.S32FieldMinAlarmType.Value, _configuration.S32FieldMinAlarmFileName, _configuration.S32FieldMinAlarmFrequency.Value, _configuration.S32DictMinContent, sensorEnable, " Min", _selectedModel, events_deleted);
            }
            // The S32 Max side looks up and removes by OverCondition, mirroring the branch above.
            if (isS32FieldMaxAlarmEmpty == true)
            {
                var s32FieldMaxWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UserDefinedFourSensorS32Field, CompareableState.OverCondition);
                if (s32FieldMaxWarning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(s32FieldMaxWarning);
            }
            else
            {
                _configuration.S32FieldMaxVal = _s32Field.Max.Value;
                _configuration.S32FieldMaxAlarmType = _s32Field.Max.AlarmType;
                _configuration.S32FieldMaxAlarmFileName = _s32Field.Max.Macro;
                _configuration.S32FieldMaxAlarmFrequency = _s32Field.Max.Frequency;
                _configuration.S32DictMaxContent.IContentDict = _s32Field.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UserDefinedFourSensorS32Field, CompareableState.OverCondition,
                    _configuration.S32FieldMaxVal, _configuration.S32FieldMaxAlarmType.Value, _configuration.S32FieldMaxAlarmFileName, _configuration.S32FieldMaxAlarmFrequency.Value, _configuration.S32DictMaxContent, sensorEnable, " Max", _selectedModel, events_deleted);
            }
            // First U32 field, Min side. It uses its own attribute UserDefinedFourSensorU32Field1,
            // so its warning never collides with the second U32 field's.
            if (isU32Field1MinAlarmEmpty)
            {
                var u32Field1MinWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UserDefinedFourSensorU32Field1, CompareableState.UnderCondition);
                if (u32Field1MinWarning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(u32Field1MinWarning);
            }
            else
            {
                _configuration.U32Field1MinVal = _u32Field1.Min.Value;
                _configuration.U32Field1MinAlarmType = _u32Field1.Min.AlarmType;
                _configuration.U32Field1MinAlarmFileName = _u32Field1.Min.Macro;
                _configuration.U32Field1MinAlarmFrequency = _u32Field1.Min.Frequency;
                _configuration.U32Field1MinDict.IContentDict = _u32Field1.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UserDefinedFourSensorU32Field1, CompareableState.UnderCondition,
                    _configuration.U32Field1MinVal, _configuration.U32Field1MinAlarmType.Value, _configuration.U32Field1MinAlarmFileName, _configuration.U32Field1MinAlarmFrequency.Value, _configuration.U32Field1MinDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }
            // First U32 field, Max side. A blank box removes only the OverCondition warning for
            // U32Field1.
            if (isU32Field1MaxAlarmEmpty)
            {
                var u32Field1MaxWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UserDefinedFourSensorU32Field1, CompareableState.OverCondition);
                if (u32Field1MaxWarning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(u32Field1MaxWarning);
            }
            else
            {
                _configuration.U32Field1MaxVal = _u32Field1.Max.Value;
                _configuration.U32Field1MaxAlarmType = _u32Field1.Max.AlarmType;
                _configuration.U32Field1MaxAlarmFileName = _u32Field1.Max.Macro;
                _configuration.U32Field1MaxAlarmFrequency = _u32Field1.Max.Frequency;
                _configuration.U32Field1MaxDict.IContentDict = _u32Field1.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UserDefinedFourSensorU32Field1, CompareableState.OverCondition,
                    _configuration.U32Field1MaxVal, _configuration.U32Field1MaxAlarmType.Value, _configuration.U32Field1MaxAlarmFileName, _configuration.U32Field1MaxAlarmFrequency.Value, _configuration.U32Field1MaxDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }
            // Second U32 field, Min side, keyed on UserDefinedFourSensorU32Field2.
            if (isU32Field2MinAlarmEmpty)
            {
                var u32Field2MinWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UserDefinedFourSensorU32Field2, CompareableState.UnderCondition);
                if (u32Field2MinWarning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(u32Field2MinWarning);
            }
            else
            {
                _configuration.U32Field2MinVal = _u32Field2.Min.Value;
                _configuration.U32Field2MinAlarmType = _u32Field2.Min.AlarmType;
                _configuration.U32Field2MinAlarmFileName = _u32Field2.Min.Macro;
                _configuration.U32Field2MinAlarmFrequency = _u32Field2.Min.Frequency;
                _configuration.U32Field2MinDict.IContentDict = _u32Field2.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UserDefinedFourSensorU32Field2, CompareableState.UnderCondition,
                    _configuration.U32Field2MinVal, _configuration.U32Field2MinAlarmType.Value, _configuration.U32Field2MinAlarmFileName, _configuration.U32Field2MinAlarmFrequency.Value, _configuration.U32Field2MinDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }
            // Last of the eight sides. Once it finishes, every field side has either a configured
            // warning or none.
            if (isU32Field2MaxAlarmEmpty == true)
            {
                var u32Field2MaxWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UserDefinedFourSensorU32Field2, CompareableState.OverCondition);
                if (u32Field2MaxWarning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(u32Field2MaxWarning);
            }
            else
            {
                _configuration.U32Field2MaxVal = _u32Field2.Max.Value;
                _configuration.U32Field2MaxAlarmType = _u32Field2.Max.AlarmType;
                _configuration.U32Field2MaxAlarmFileName = _u32Field2.Max.Macro;
                _configuration.U32Field2MaxAlarmFrequency = _u32Field2.Max.Frequency;
                _configuration.U32Field2MaxDict.IContentDict = _u32Field2.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UserDefinedFourSensorU32Field2, CompareableState.OverCondition,
                    _configuration.U32Field2MaxVal, _configuration.U32Field2MaxAlarmType.Value, _configuration.U32Field2MaxAlarmFileName, _configuration.U32Field2MaxAlarmFrequency.Value, _configuration.U32Field2MaxDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Builds warnings for all eight sides from the values stored in the configuration, without
        /// reading the controls, so it works even when the view was never created. Nothing happens
        /// when Display is not true. Unlike Configure, this method does not skip sides whose
        /// threshold was left blank.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            // Inside the Display check this flag equals !IsFromAutoConfig. For example, an
            // auto-config call passes false to every helper call, and any other call passes true.
            var IsSensorEnabledFromLiveView = IsFromAutoConfig == false && _configuration.Display == true;
            if (_configuration.Display == true)
            {
                // Fields are processed in the order U, U32 1, U32 2, S32, which differs from the
                // order Configure uses. Each call pairs one attribute and condition with its
                // stored threshold, alarm settings and label suffix.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UserDefinedFourSensorUField, CompareableState.UnderCondition, _configuration.UField1MinVal, _configuration.UField1MinAlarmType.Value, _configuration.UField1MinAlarmFileName, _configuration.UField1MinAlarmFrequency.Value, IsSensorEnabledFromLiveView, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UserDefinedFourSensorUField, CompareableState.OverCondition, _configuration.UField1MaxVal, _configuration.UField1MaxAlarmType.Value, _configuration.UField1MaxAlarmFileName, _configuration.UField1MaxAlarmFrequency.Value, IsSensorEnabledFromLiveView, " Max", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UserDefinedFourSensorU32Field1, CompareableState.UnderCondition, _configuration.U32Field1MinVal, _configuration.U32Field1MinAlarmType.Value, _configuration.U32Field1MinAlarmFileName, _configuration.U32Field1MinAlarmFrequency.Value, IsSensorEnabledFromLiveView, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UserDefinedFourSensorU32Field1, CompareableState.OverCondition, _configuration.U32Field1MaxVal, _configuration.U32Field1MaxAlarmType.Value, _configuration.U32Field1MaxAlarmFileName, _configuration.U32Field1MaxAlarmFrequency.Value, IsSensorEnabledFromLiveView, " Max", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UserDefinedFourSensorU32Field2, CompareableState.UnderCondition, _configuration.U32Field2MinVal, _configuration.U32Field2MinAlarmType.Value, _configuration.U32Field2MinAlarmFileName, _configuration.U32Field2MinAlarmFrequency.Value, IsSensorEnabledFromLiveView, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UserDefinedFourSensorU32Field2, CompareableState.OverCondition, _configuration.U32Field2MaxVal, _configuration.U32Field2MaxAlarmType.Value, _configuration.U32Field2MaxAlarmFileName, _configuration.U32Field2MaxAlarmFrequency.Value, IsSensorEnabledFromLiveView, " Max", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UserDefinedFourSensorS32Field, CompareableState.UnderCondition, _configuration.S32FieldMinVal, _configuration.S32FieldMinAlarmType.Value, _configuration.S32FieldMinAlarmFileName, _configuration.S32FieldMinAlarmFrequency.Value, IsSensorEnabledFromLiveView, " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UserDefinedFourSensorS32Field, CompareableState.OverCondition, _configuration.S32FieldMaxVal, _configuration.S32FieldMaxAlarmType.Value, _configuration.S32FieldMaxAlarmFileName, _configuration.S32FieldMaxAlarmFrequency.Value, IsSensorEnabledFromLiveView, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Applies the same isChecked and remove values to every warning slot of this sensor. The
        /// loop runs over four attributes with two conditions each, so the helper is called eight
        /// times with one shared events list.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            // This array must list the same four attributes used by Configure and
            // CreateTelemetryWarning, or one field's warnings would not follow the display state.
            var teleAttributes = new TeleAttributes[] { TeleAttributes.UserDefinedFourSensorUField, TeleAttributes.UserDefinedFourSensorS32Field, TeleAttributes.UserDefinedFourSensorU32Field1, TeleAttributes.UserDefinedFourSensorU32Field2 };
            for (int i = 0; i < teleAttributes.Length; i++)
            {
                ConfigureFragmentHelper.SetDisplayValue(teleAttributes[i], CompareableState.UnderCondition, isChecked, remove, _selectedModel, events);
                ConfigureFragmentHelper.SetDisplayValue(teleAttributes[i], CompareableState.OverCondition, isChecked, remove, _selectedModel, events);
            }
        }
    }
}
