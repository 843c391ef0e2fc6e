/*
 * Builds the Android screen that edits one sensor configuration holding six named fields (two "S",
 * three "U" and one "U32"), each with a low and a high alarm limit, and keeps those limits in step
 * with the selected model's telemetry warnings. The constructor captures the configuration and the
 * selected model, and OnCreateView inflates the layout, finds the six field controls plus a name
 * box, and fills them from the configuration. Configure later reads the controls back into the
 * configuration and adds, updates or removes one warning per limit. CreateTelemetryWarning and
 * SetDisplayValue work from the stored configuration and the same model and need no controls.
 * Every field uses Less_Than for its Min half and Greater_Than for its Max half, giving twelve
 * warnings in all.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    /// <summary>
    /// Controls to manage the user defined two sensor specific device configuration.
    /// </summary>
    internal class TelemetryUserDefinedTwoSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// Configuration object given to the constructor. SetWarningModelValues reads it to fill
        /// the screen, Configure writes the edited values back into it, and CreateTelemetryWarning
        /// reads it again. The field is readonly, so the same object is used for the life of the
        /// fragment.
        /// </summary>
        private readonly UserDefinedTwoSensorConfiguration _configuration;

        /// <summary>
        /// Each of the six controls exposes a Name plus Min and Max parts; every Min and Max part
        /// carries its own text, value, alarm type, macro, frequency and content dictionary. These
        /// fields stay null until FindControls runs from OnCreateView.
        /// </summary>
        private Controls.TelemetryUserDefConfigControl _sField1;
        private Controls.TelemetryUserDefConfigControl _sField2;
        private Controls.TelemetryUserDefConfigControl _uField1;
        private Controls.TelemetryUserDefConfigControl _uField2;
        private Controls.TelemetryUserDefConfigControl _uField3;
        private Controls.TelemetryUserDefConfigControl _u32Field;
        /// <summary>
        /// Free-text box for the sensor's display name; Configure copies its text into SensorName.
        /// </summary>
        private EditText _sensorName;

        /// <summary>
        /// Model whose AudioEvent.TelemetryWarnings list gets the warnings added or removed here.
        /// It is read once in the constructor, so a model selected after construction is not picked
        /// up by this fragment.
        /// </summary>
        private Model _selectedModel;

        public override ITelemetrySensorConfiguration Configuration
        {
            // Hands back the configuration passed to the constructor, the same object that
            // Configure writes into.
            get { return _configuration; }
        }

        /// <summary>
        /// Keeps the given configuration and the currently selected model.
        /// </summary>
        public TelemetryUserDefinedTwoSensorConfigurationFragment(UserDefinedTwoSensorConfiguration configuration)
        {
            // The fragment needs no arguments bundle; all of its state comes from this
            // configuration and the global model cache.
            _configuration = configuration;
            // The model is taken from the global cache at construction time and kept for later
            // calls, so the selection must already be made when the fragment is built.
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        /// <summary>
        /// Creates and configures the UI.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment framework adds the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.TelemetryUserDefinedTwoSensorConfigurationFragment, container, false);

            // Must run before SetWarningModelValues, which reads all seven control fields;
            // reversing the order would dereference null fields.
            FindControls(view);
            // Fills the controls right after inflation, so the user sees the stored names and
            // limits as soon as the view appears.
            SetWarningModelValues();

            return view;
        }

        /// <summary>
        /// Finds all of the widgets in the resource XML file.
        /// </summary>
        private void FindControls(View view)
        {
            // Each lookup depends on the matching id in the inflated layout; an id missing from
            // the layout leaves the field null, and the later reads would then fail.
            _sField1 = view.FindViewById<Controls.TelemetryUserDefConfigControl>(Resource.Id.sField1);
            _sField2 = view.FindViewById<Controls.TelemetryUserDefConfigControl>(Resource.Id.sField2);
            _uField1 = view.FindViewById<Controls.TelemetryUserDefConfigControl>(Resource.Id.uField1);
            _uField2 = view.FindViewById<Controls.TelemetryUserDefConfigControl>(Resource.Id.uField2);
            _uField3 = view.FindViewById<Controls.TelemetryUserDefConfigControl>(Resource.Id.uField3);
            _u32Field = view.FindViewById<Controls.TelemetryUserDefConfigControl>(Resource.Id.u32Field);
            // Cast straight to EditText, so the view with this id must be an EditText or the cast
            // throws.
            _sensorName = (EditText)view.FindViewById(Resource.Id.nameEditText);
        }

        /// <summary>
        /// Populates all UI sensor field with their respective values and 
        /// sets the warning configurations.
        /// </summary>
        private void SetWarningModelValues()
        {
            // The six field names go to the controls first; Configure later reads them back from
            // the same Name properties.
            _sField1.Name = _configuration.SField1Name;
            _sField2.Name = _configuration.SField2Name;
            _uField1.Name = _configuration.UField1Name;
            _uField2.Name = _configuration.UField2Name;
            _uField3.Name = _configuration.UField3Name;
            _u32Field.Name = _configuration.U32FieldName;
            // A null SensorName leaves the box with its layout default. Configure always writes
            // the box text back, so after one save a null name becomes whatever text the box
            // holds, such as an empty string.
            if (_configuration.SensorName != null)
                _sensorName.Text = _configuration.SensorName;

            // One call per limit: the control's Min part, the field's attribute, Less_Than for a
            // low limit, unit UDC and the stored value, alarm type, macro file name, frequency and
            // content dictionary. The alarm type is read through .Value, so each stored alarm type
            // must be set before the view is created. The frequency is passed as stored, without
            // .Value.
            ConfigureFragmentHelper.SetWarningModelValues(
                _sField1.Min,
                TeleAttributes.SField1,
                ModelLib.Audio_Events.CompareableState.Less_Than,
                UnitType.UDC,
                _configuration.SField1MinVal, 
                _configuration.SField1MinAlarmType.Value,
                _configuration.SField1MinAlarmFileName, 
                _configuration.SField1MinAlarmFrequency, 
                _configuration.SField1MinAlarmDict);
            // The Max part of the same field pairs with Greater_Than; apart from that, the
            // arguments follow the Min call above.
            ConfigureFragmentHelper.SetWarningModelValues(
                _sField1.Max,
                TeleAttributes.SField1,
                ModelLib.Audio_Events.CompareableState.Greater_Than,
                UnitType.UDC,
                _configuration.SField1MaxVal, 
                _configuration.SField1MaxAlarmType.Value,
                _configuration.SField1MaxAlarmFileName, 
                _configuration.SField1MaxAlarmFrequency, 
                _configuration.SField1MaxAlarmDict);
            // Second S field, low limit: the same pattern with the SField2 attribute and the
            // SField2Min values.
            ConfigureFragmentHelper.SetWarningModelValues(
                _sField2.Min, 
                TeleAttributes.SField2,
                ModelLib.Audio_Events.CompareableState.Less_Than,
                UnitType.UDC,
                _configuration.SField2MinVal, 
                _configuration.SField2MinAlarmType.Value,
                _configuration.SField2MinAlarmFileName, 
                _configuration.SField2MinAlarmFrequency, 
                _configuration.SField2MinAlarmDict);
            // Second S field, high limit, with Greater_Than.
            ConfigureFragmentHelper.SetWarningModelValues(
                _sField2.Max, 
                TeleAttributes.SField2,
                ModelLib.Audio_Events.CompareableState.Greater_Than,
                UnitType.UDC,
                _configuration.SField2MaxVal, 
                _configuration.SField2MaxAlarmType.Value,
                _configuration.SField2MaxAlarmFileName, 
                _configuration.SField2MaxAlarmFrequency, 
                _configuration.SField2MaxAlarmDict);
            // First U field; all twelve calls use UnitType.UDC, so no field gets its own unit
            // here.
            ConfigureFragmentHelper.SetWarningModelValues(
                _uField1.Min, 
                TeleAttributes.UField1,
                ModelLib.Audio_Events.CompareableState.Less_Than,
                UnitType.UDC,
                _configuration.UField1MinVal, 
                _configuration.UField1MinAlarmType.Value,
                _configuration.UField1MinAlarmFileName, 
                _configuration.UField1MinAlarmFrequency, 
                _configuration.UField1MinAlarmDict);
            // First U field, high limit.
            ConfigureFragmentHelper.SetWarningModelValues(
                _uField1.Max, 
                TeleAttributes.UField1,
                ModelLib.Audio_Events.CompareableState.Greater_Than,
                UnitType.UDC,
                _configuration.UField1MaxVal, 
                _configuration.UField1MaxAlarmType.Value,
                _configuration.UField1MaxAlarmFileName, 
                _configuration.UField1MaxAlarmFrequency, 
                _configuration.UField1MaxAlarmDict);
            // Second U field, low limit.
            ConfigureFragmentHelper.SetWarningModelValues(
                _uField2.Min, 
                TeleAttributes.UField2,
                ModelLib.Audio_Events.CompareableState.Less_Than,
                UnitType.UDC,
                _configuration.UField2MinVal, 
                _configuration.UField2MinAlarmType.Value,
                _configuration.UField2MinAlarmFileName, 
                _configuration.UField2MinAlarmFrequency, 
                _configuration.UField2MinAlarmDict);
            // Second U field, high limit.
            ConfigureFragmentHelper.SetWarningModelValues(
                _uField2.Max, 
                TeleAttributes.UField2,
                ModelLib.Audio_Events.CompareableState.Greater_Than,
                UnitType.UDC,
                _configuration.UField2MaxVal, 
                _configuration.UField2MaxAlarmType.Value,
                _configuration.UField2MaxAlarmFileName, 
                _configuration.UField2MaxAlarmFrequency, 
                _configuration.UField2MaxAlarmDict);
            // Third U field, low limit.
            ConfigureFragmentHelper.SetWarningModelValues(
                _uField3.Min, 
                TeleAttributes.UField3,
                ModelLib.Audio_Events.CompareableState.Less_Than,
                UnitType.UDC,
                _configuration.UField3MinVal, 
                _configuration.UField3MinAlarmType.Value,
                _configuration.UField3MinAlarmFileName, 
                _configuration.UField3MinAlarmFrequency, 
                _configuration.UField3MinAlarmDict);
            // Third U field, high limit.
            ConfigureFragmentHelper.SetWarningModelValues(
                _uField3.Max, 
                TeleAttributes.UField3,
                ModelLib.Audio_Events.CompareableState.Greater_Than,
                UnitType.UDC,
                _configuration.UField3MaxVal, 
                _configuration.UField3MaxAlarmType.Value,
                _configuration.UField3MaxAlarmFileName, 
                _configuration.UField3MaxAlarmFrequency, 
                _configuration.UField3MaxAlarmDict);
            // U32 field, low limit; it goes through the same helper and unit as the other five
            // fields.
            ConfigureFragmentHelper.SetWarningModelValues(
                _u32Field.Min, 
                TeleAttributes.U32Field,
                ModelLib.Audio_Events.CompareableState.Less_Than,
                UnitType.UDC,
                _configuration.U32FieldMinVal, 
                _configuration.U32FieldMinAlarmType.Value,
                _configuration.U32FieldMinAlarmFileName, 
                _configuration.U32FieldMinAlarmFrequency, 
                _configuration.U32FieldMinAlarmDict);
            // U32 field, high limit, the last of the twelve calls.
            ConfigureFragmentHelper.SetWarningModelValues(
                _u32Field.Max, 
                TeleAttributes.U32Field,
                ModelLib.Audio_Events.CompareableState.Greater_Than,
                UnitType.UDC,
                _configuration.U32FieldMaxVal, 
                _configuration.U32FieldMaxAlarmType.Value,
                _configuration.U32FieldMaxAlarmFileName, 
                _configuration.U32FieldMaxAlarmFrequency, 
                _configuration.U32FieldMaxAlarmDict);
        }

        /// <summary>
        /// Configures this sensor for alarming.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // All twelve empty checks run before anything is written. IsNullOrWhiteSpace treats
            // null, "" and "   " alike, so a box holding only spaces counts as cleared and its
            // warning is removed, not saved.
            var sField1MinIsEmpty = string.IsNullOrWhiteSpace(_sField1.Min.TextValue);
            var sField1MaxIsEmpty = string.IsNullOrWhiteSpace(_sField1.Max.TextValue);
            var sField2MinIsEmpty = string.IsNullOrWhiteSpace(_sField2.Min.TextValue);
            var sField2MaxIsEmpty = string.IsNullOrWhiteSpace(_sField2.Max.TextValue);
            var uField1MinIsEmpty = string.IsNullOrWhiteSpace(_uField1.Min.TextValue);
            var uField1MaxIsEmpty = string.IsNullOrWhiteSpace(_uField1.Max.TextValue);
            var uField2MinIsEmpty = string.IsNullOrWhiteSpace(_uField2.Min.TextValue);
            var uField2MaxIsEmpty = string.IsNullOrWhiteSpace(_uField2.Max.TextValue);
            var uField3MinIsEmpty = string.IsNullOrWhiteSpace(_uField3.Min.TextValue);
            var uField3MaxIsEmpty = string.IsNullOrWhiteSpace(_uField3.Max.TextValue);
            var u32FieldMinIsEmpty = string.IsNullOrWhiteSpace(_u32Field.Min.TextValue);
            var u32FieldMaxIsEmpty = string.IsNullOrWhiteSpace(_u32Field.Max.TextValue);

            // The name and the six field names are copied back whatever the limit boxes hold, so
            // renaming takes effect even when every limit is empty.
            _configuration.SensorName = _sensorName.Text;
            _configuration.SField1Name = _sField1.Name;
            _configuration.SField2Name = _sField2.Name;
            _configuration.UField1Name = _uField1.Name;
            _configuration.UField2Name = _uField2.Name;
            _configuration.UField3Name = _uField3.Name;
            _configuration.U32FieldName = _u32Field.Name;

            // Cleared low limit: any matching warning is removed from the model. The stored
            // SField1Min values in _configuration are left as they were.
            if (sField1MinIsEmpty)
            {
                // The lookup is keyed only by attribute and comparison state, so at most one
                // Less_Than warning per attribute is expected; the model itself is not passed in.
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField1, ModelLib.Audio_Events.CompareableState.Less_Than);
                // A null result means no warning exists yet for this limit, so clearing an empty
                // box is a no-op.
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Filled low limit: the control's value, alarm type, macro, frequency and content
                // dictionary are copied into the configuration first, because the helper call
                // below reads them back from _configuration and not from the control.
                _configuration.SField1MinVal = _sField1.Min.Value;
                _configuration.SField1MinAlarmType = _sField1.Min.AlarmType;
                _configuration.SField1MinAlarmFileName = _sField1.Min.Macro;
                _configuration.SField1MinAlarmFrequency = _sField1.Min.Frequency;
                // Only the IContentDict inside the existing dictionary object is replaced, so
                // SField1MinAlarmDict must already be non-null in the configuration.
                _configuration.SField1MinAlarmDict.IContentDict = _sField1.Min.ContentDictionary;
                // Passes the freshly stored limit plus sensorEnable, the " Min" suffix, the
                // selected model and events_deleted. The alarm type and frequency are unwrapped
                // with .Value, so the control must supply both whenever its text box is not blank.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.SField1,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.SField1MinVal,
                    _configuration.SField1MinAlarmType.Value,
                    _configuration.SField1MinAlarmFileName,
                    _configuration.SField1MinAlarmFrequency.Value,
                    _configuration.SField1MinAlarmDict,
                    sensorEnable,
                    " Min",
                    _selectedModel, 
                    events_deleted);
            }

            // Cleared high limit of the first S field: removes its Greater_Than warning, if any.
            if (sField1MaxIsEmpty)
            {
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField1, ModelLib.Audio_Events.CompareableState.Greater_Than);
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Same copy-then-configure order as the Min branch, now with the Max part.
                _configuration.SField1MaxVal = _sField1.Max.Value;
                _configuration.SField1MaxAlarmType = _sField1.Max.AlarmType;
                _configuration.SField1MaxAlarmFileName = _sField1.Max.Macro;
                _configuration.SField1MaxAlarmFrequency = _sField1.Max.Frequency;
                _configuration.SField1MaxAlarmDict.IContentDict = _sField1.Max.ContentDictionary;
                // The " Max" suffix and Greater_Than separate this call from the Min call for the
                // same attribute.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.SField1,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.SField1MaxVal,
                    _configuration.SField1MaxAlarmType.Value,
                    _configuration.SField1MaxAlarmFileName,
                    _configuration.SField1MaxAlarmFrequency.Value,
                    _configuration.SField1MaxAlarmDict,
                    sensorEnable,
                    " Max",
                    _selectedModel, 
                    events_deleted);
            }

            // Second S field, low limit: removed when blank.
            if (sField2MinIsEmpty)
            {
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField2, ModelLib.Audio_Events.CompareableState.Less_Than);
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Copies the second S field's Min part into the SField2Min properties.
                _configuration.SField2MinVal = _sField2.Min.Value;
                _configuration.SField2MinAlarmType = _sField2.Min.AlarmType;
                _configuration.SField2MinAlarmFileName = _sField2.Min.Macro;
                _configuration.SField2MinAlarmFrequency = _sField2.Min.Frequency;
                _configuration.SField2MinAlarmDict.IContentDict = _sField2.Min.ContentDictionary;
                // Configures the Less_Than warning for the second S field from the stored values.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.SField2,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.SField2MinVal,
                    _configuration.SField2MinAlarmType.Value,
                    _configuration.SField2MinAlarmFileName,
                    _configuration.SField2MinAlarmFrequency.Value,
                    _configuration.SField2MinAlarmDict,
                    sensorEnable, 
                    " Min",
                    _selectedModel, 
                    events_deleted);
            }

            // Second S field, high limit: removed when blank.
            if (sField2MaxIsEmpty)
            {
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField2, ModelLib.Audio_Events.CompareableState.Greater_Than);
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Copies the second S field's Max part into the SField2Max properties.
                _configuration.SField2MaxVal = _sField2.Max.Value;
                _configuration.SField2MaxAlarmType = _sField2.Max.AlarmType;
                _configuration.SField2MaxAlarmFileName = _sField2.Max.Macro;
                _configuration.SField2MaxAlarmFrequency = _sField2.Max.Frequency;
                _configuration.SField2MaxAlarmDict.IContentDict = _sField2.Max.ContentDictionary;
                // Configures the Greater_Than warning for the second S field.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.SField2,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.SField2MaxVal,
                    _configuration.SField2MaxAlarmType.Value,
                    _configuration.SField2MaxAlarmFileName,
                    _configuration.SField2MaxAlarmFrequency.Value,
                    _configuration.SField2MaxAlarmDict,
                    sensorEnable, 
                    " Max",
                    _selectedModel, 
                    events_deleted);
            }

            // First U field, low limit. Each of the twelve blocks is independent, so clearing one
            // limit never touches the warning for the other limit of the same field.
            if (uField1MinIsEmpty)
            {
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField1, ModelLib.Audio_Events.CompareableState.Less_Than);
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Copies the first U field's Min part before configuring.
                _configuration.UField1MinVal = _uField1.Min.Value;
                _configuration.UField1MinAlarmType = _uField1.Min.AlarmType;
                _configuration.UField1MinAlarmFileName = _uField1.Min.Macro;
                _configuration.UField1MinAlarmFrequency = _uField1.Min.Frequency;
                _configuration.UField1MinAlarmDict.IContentDict = _uField1.Min.ContentDictionary;
                // Configures the Less_Than warning for the first U field.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.UField1,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.UField1MinVal,
                    _configuration.UField1MinAlarmType.Value,
                    _configuration.UField1MinAlarmFileName,
                    _configuration.UField1MinAlarmFrequency.Value,
                    _configuration.UField1MinAlarmDict,
                    sensorEnable, 
                    " Min",
                    _selectedModel, 
                    events_deleted);
            }

            // First U field, high limit.
            if (uField1MaxIsEmpty)
            {
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField1, ModelLib.Audio_Events.CompareableState.Greater_Than);
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Copies the first U field's Max part before configuring.
                _configuration.UField1MaxVal = _uField1.Max.Value;
                _configuration.UField1MaxAlarmType = _uField1.Max.AlarmType;
                _configuration.UField1MaxAlarmFileName = _uField1.Max.Macro;
                _configuration.UField1MaxAlarmFrequency = _uField1.Max.Frequency;
                _configuration.UField1MaxAlarmDict.IContentDict = _uField1.Max.ContentDictionary;
                // Configures the Greater_Than warning for the first U field.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.UField1,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.UField1MaxVal,
                    _configuration.UField1MaxAlarmType.Value,
                    _configuration.UField1MaxAlarmFileName,
                    _configuration.UField1MaxAlarmFrequency.Value,
                    _configuration.UField1MaxAlarmDict,
                    sensorEnable,
                    " Max",
                    _selectedModel,
                    events_deleted);
            }

            // Second U field, low limit.
            if (uField2MinIsEmpty)
            {
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField2, ModelLib.Audio_Events.CompareableState.Less_Than);
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Copies the second U field's Min part before configuring.
                _configuration.UField2MinVal = _uField2.Min.Value;
                _configuration.UField2MinAlarmType = _uField2.Min.AlarmType;
                _configuration.UField2MinAlarmFileName = _uField2.Min.Macro;
                _configuration.UField2MinAlarmFrequency = _uField2.Min.Frequency;
                _configuration.UField2MinAlarmDict.IContentDict = _uField2.Min.ContentDictionary;
                // Configures the Less_Than warning for the second U field.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.UField2,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.UField2MinVal,
                    _configuration.UField2MinAlarmType.Value,
                    _configuration.UField2MinAlarmFileName,
                    _configuration.UField2MinAlarmFrequency.Value,
                    _configuration.UField2MinAlarmDict,
                    sensorEnable, 
                    " Min",
                    _selectedModel, 
                    events_deleted);
            }

            // Second U field, high limit.
            if (uField2MaxIsEmpty)
            {
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField2, ModelLib.Audio_Events.CompareableState.Greater_Than);
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Copies the second U field's Max part before configuring.
                _configuration.UField2MaxVal = _uField2.Max.Value;
                _configuration.UField2MaxAlarmType = _uField2.Max.AlarmType;
                _configuration.UField2MaxAlarmFileName = _uField2.Max.Macro;
                _configuration.UField2MaxAlarmFrequency = _uField2.Max.Frequency;
                _configuration.UField2MaxAlarmDict.IContentDict = _uField2.Max.ContentDictionary;
                // Configures the Greater_Than warning for the second U field.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.UField2,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.UField2MaxVal,
                    _configuration.UField2MaxAlarmType.Value,
                    _configuration.UField2MaxAlarmFileName,
                    _configuration.UField2MaxAlarmFrequency.Value,
                    _configuration.UField2MaxAlarmDict,
                    sensorEnable,
                    " Max",
                    _selectedModel, 
                    events_deleted);
            }

            // Third U field, low limit.
            if (uField3MinIsEmpty)
            {
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField3, ModelLib.Audio_Events.CompareableState.Less_Than);
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Copies the third U field's Min part before configuring.
                _configuration.UField3MinVal = _uField3.Min.Value;
                _configuration.UField3MinAlarmType = _uField3.Min.AlarmType;
                _configuration.UField3MinAlarmFileName = _uField3.Min.Macro;
                _configuration.UField3MinAlarmFrequency = _uField3.Min.Frequency;
                _configuration.UField3MinAlarmDict.IContentDict = _uField3.Min.ContentDictionary;
                // Configures the Less_Than warning for the third U field.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.UField3,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.UField3MinVal,
                    _configuration.UField3MinAlarmType.Value,
                    _configuration.UField3MinAlarmFileName,
                    _configuration.UField3MinAlarmFrequency.Value,
                    _configuration.UField3MinAlarmDict,
                    sensorEnable, 
                    " Min",
                    _selectedModel, 
                    events_deleted);
            }

            // Third U field, high limit.
            if (uField3MaxIsEmpty)
            {
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField3, ModelLib.Audio_Events.CompareableState.Greater_Than);
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Copies the third U field's Max part before configuring.
                _configuration.UField3MaxVal = _uField3.Max.Value;
                _configuration.UField3MaxAlarmType = _uField3.Max.AlarmType;
                _configuration.UField3MaxAlarmFileName = _uField3.Max.Macro;
                _configuration.UField3MaxAlarmFrequency = _uField3.Max.Frequency;
                _configuration.UField3MaxAlarmDict.IContentDict = _uField3.Max.ContentDictionary;
                // Configures the Greater_Than warning for the third U field.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.UField3,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.UField3MaxVal,
                    _configuration.UField3MaxAlarmType.Value,
                    _configuration.UField3MaxAlarmFileName,
                    _configuration.UField3MaxAlarmFrequency.Value,
                    _configuration.UField3MaxAlarmDict,
                    sensorEnable,
                    " Max",
                    _selectedModel, 
                    events_deleted);
            }

            // U32 field, low limit.
            if (u32FieldMinIsEmpty)
            {
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.U32Field, ModelLib.Audio_Events.CompareableState.Less_Than);
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Copies the U32 field's Min part before configuring.
                _configuration.U32FieldMinVal = _u32Field.Min.Value;
                _configuration.U32FieldMinAlarmType = _u32Field.Min.AlarmType;
                _configuration.U32FieldMinAlarmFileName = _u32Field.Min.Macro;
                _configuration.U32FieldMinAlarmFrequency = _u32Field.Min.Frequency;
                _configuration.U32FieldMinAlarmDict.IContentDict = _u32Field.Min.ContentDictionary;
                // Configures the Less_Than warning for the U32 field.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.U32Field,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.U32FieldMinVal,
                    _configuration.U32FieldMinAlarmType.Value,
                    _configuration.U32FieldMinAlarmFileName,
                    _configuration.U32FieldMinAlarmFrequency.Value,
                    _configuration.U32FieldMinAlarmDict,
                    sensorEnable, 
                    " Min",
                    _selectedModel, 
                    events_deleted);
            }

            // U32 field, high limit, the last of the twelve blocks.
            if (u32FieldMaxIsEmpty)
            {
                var existing = ConfigureFragmentHelper.FindWarning(TeleAttributes.U32Field, ModelLib.Audio_Events.CompareableState.Greater_Than);
                if (existing != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(existing);
            }
            else
            {
                // Copies the U32 field's Max part before configuring.
                _configuration.U32FieldMaxVal = _u32Field.Max.Value;
                _configuration.U32FieldMaxAlarmType = _u32Field.Max.AlarmType;
                _configuration.U32FieldMaxAlarmFileName = _u32Field.Max.Macro;
                _configuration.U32FieldMaxAlarmFrequency = _u32Field.Max.Frequency;
                _configuration.U32FieldMaxAlarmDict.IContentDict = _u32Field.Max.ContentDictionary;
                // Configures the Greater_Than warning for the U32 field. events_deleted is passed
                // to all twelve calls unchanged.
                ConfigureFragmentHelper.ConfigureWarning(
                    TeleAttributes.U32Field,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.U32FieldMaxVal,
                    _configuration.U32FieldMaxAlarmType.Value,
                    _configuration.U32FieldMaxAlarmFileName,
                    _configuration.U32FieldMaxAlarmFrequency.Value,
                    _configuration.U32FieldMaxAlarmDict,
                    sensorEnable,
                    " Max",
                    _selectedModel, 
                    events_deleted);
            }
        }

        /// <summary>
        /// Submits this sensor's max/min warnings to the model. 
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            // Because the calls below run only when Display is true, isManual reduces to
            // !IsFromAutoConfig there. A normal call with Display true gives true, a call with
            // IsFromAutoConfig true gives false, and Display false creates nothing at all.
            bool isManual = !IsFromAutoConfig && _configuration.Display;
            // When Display is off, none of the twelve warnings is created, even if limits are
            // stored.
            if (_configuration.Display)
            {
                // Works only from the stored configuration, never from the controls, so it can run
                // without OnCreateView having been called. Each alarm type and frequency is
                // unwrapped with .Value, so all twelve must hold values whenever Display is true.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.SField1,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.SField1MinVal,
                    _configuration.SField1MinAlarmType.Value,
                    _configuration.SField1MinAlarmFileName,
                    _configuration.SField1MinAlarmFrequency.Value,
                    isManual,
                    " Min",
                    _selectedModel, 
                    events_deleted);
                // High limit of the first S field, with Greater_Than and the " Max" suffix.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.SField1,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.SField1MaxVal,
                    _configuration.SField1MaxAlarmType.Value,
                    _configuration.SField1MaxAlarmFileName,
                    _configuration.SField1MaxAlarmFrequency.Value,
                    isManual,
                    " Max",
                    _selectedModel, 
                    events_deleted);

                // Low limit of the second S field.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.SField2,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.SField2MinVal,
                    _configuration.SField2MinAlarmType.Value,
                    _configuration.SField2MinAlarmFileName,
                    _configuration.SField2MinAlarmFrequency.Value,
                    isManual,
                    " Min",
                    _selectedModel, 
                    events_deleted);
                // High limit of the second S field.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.SField2,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.SField2MaxVal,
                    _configuration.SField2MaxAlarmType.Value,
                    _configuration.SField2MaxAlarmFileName,
                    _configuration.SField2MaxAlarmFrequency.Value,
                    isManual,
                    " Max",
                    _selectedModel, 
                    events_deleted);

                // Low limit of the first U field.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.UField1,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.UField1MinVal,
                    _configuration.UField1MinAlarmType.Value,
                    _configuration.UField1MinAlarmFileName,
                    _configuration.UField1MinAlarmFrequency.Value,
                    isManual,
                    " Min",
                    _selectedModel, 
                    events_deleted);
                // High limit of the first U field.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.UField1,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.UField1MaxVal,
                    _configuration.UField1MaxAlarmType.Value,
                    _configuration.UField1MaxAlarmFileName,
                    _configuration.UField1MaxAlarmFrequency.Value,
                    isManual,
                    " Max",
                    _selectedModel, 
                    events_deleted);

                // Low limit of the second U field.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.UField2,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.UField2MinVal,
                    _configuration.UField2MinAlarmType.Value,
                    _configuration.UField2MinAlarmFileName,
                    _configuration.UField2MinAlarmFrequency.Value,
                    isManual,
                    " Min",
                    _selectedModel, 
                    events_deleted);
                // High limit of the second U field.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.UField2,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.UField2MaxVal,
                    _configuration.UField2MaxAlarmType.Value,
                    _configuration.UField2MaxAlarmFileName,
                    _configuration.UField2MaxAlarmFrequency.Value,
                    isManual,
                    " Max",
                    _selectedModel, 
                    events_deleted);

                // Low limit of the third U field.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.UField3,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.UField3MinVal,
                    _configuration.UField3MinAlarmType.Value,
                    _configuration.UField3MinAlarmFileName,
                    _configuration.UField3MinAlarmFrequency.Value,
                    isManual,
                    " Min",
                    _selectedModel, 
                    events_deleted);
                // High limit of the third U field.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.UField3,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.UField3MaxVal,
                    _configuration.UField3MaxAlarmType.Value,
                    _configuration.UField3MaxAlarmFileName,
                    _configuration.UField3MaxAlarmFrequency.Value,
                    isManual,
                    " Max",
                    _selectedModel, 
                    events_deleted);

                // Low limit of the U32 field.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.U32Field,
                    ModelLib.Audio_Events.CompareableState.Less_Than,
                    _configuration.U32FieldMinVal,
                    _configuration.U32FieldMinAlarmType.Value,
                    _configuration.U32FieldMinAlarmFileName,
                    _configuration.U32FieldMinAlarmFrequency.Value,
                    isManual,
                    " Min",
                    _selectedModel, 
                    events_deleted);
                // High limit of the U32 field; with this call all six attributes have been
                // submitted in both directions, twelve calls in all.
                ConfigureFragmentHelper.CreateTelemetryWarning(
                    TeleAttributes.U32Field,
                    ModelLib.Audio_Events.CompareableState.Greater_Than,
                    _configuration.U32FieldMaxVal,
                    _configuration.U32FieldMaxAlarmType.Value,
                    _configuration.U32FieldMaxAlarmFileName,
                    _configuration.U32FieldMaxAlarmFrequency.Value,
                    isManual,
                    " Max",
                    _selectedModel, 
                    events_deleted);

            }
        }

        /// <summary>
        /// Notifies the model of the lastest checkbox settings.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            // Lists the same six attributes used above, so the display setting reaches every
            // warning this fragment can create; a new field must be added here too.
            var telAttributes = new TeleAttributes[] { TeleAttributes.SField1, TeleAttributes.SField2, TeleAttributes.UField1, TeleAttributes.UField2, TeleAttributes.UField3, TeleAttributes.U32Field };
            // Six attributes times two comparison states gives twelve calls, one per Min or Max
            // warning.
            for (int i = 0; i < telAttributes.Length; i++)
            {
                // Low-limit warning of the current attribute; isChecked, remove, the model and the
                // events list are passed through unchanged.
                ConfigureFragmentHelper.SetDisplayValue(
                                                        telAttributes[i],
                                                        ModelLib.Audio_Events.CompareableState.Less_Than,
                                                        isChecked,
                                                        remove,
                                                        _selectedModel, 
                                                        events);
                // High-limit warning of the same attribute, sent right after its low-limit call.
                ConfigureFragmentHelper.SetDisplayValue(
                                                        telAttributes[i],
                                                        ModelLib.Audio_Events.CompareableState.Greater_Than,
                                                        isChecked, 
                                                        remove,
                                                        _selectedModel, 
                                                        events);
            }
        }
    }
}
