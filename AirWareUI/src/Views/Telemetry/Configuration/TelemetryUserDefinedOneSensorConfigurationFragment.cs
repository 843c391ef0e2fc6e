/*
 * Holds the screen for one user-defined telemetry sensor with seven threshold rows: three "s" rows
 * and four "u" rows, each with a name plus a min bound and a max bound. OnCreateView looks up the
 * row controls and fills them from the UserDefinedOneSensorConfiguration given to the constructor.
 * Configure later reads the controls back into that same configuration object. For each row and
 * bound, it then either removes the matching telemetry warning from the selected model or hands
 * the new values to ConfigureFragmentHelper.ConfigureWarning. CreateTelemetryWarning rebuilds
 * warnings from stored configuration values alone, and SetDisplayValue applies one display flag to
 * all fourteen row/bound pairs. The model is captured once at construction, and Configure needs
 * OnCreateView to have run first so the control fields are set.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    /// <summary>
    /// Overrides four members of TelemetryConfigurationFragment: Configuration, Configure,
    /// CreateTelemetryWarning and SetDisplayValue. It also adds the private view-setup helpers
    /// FindControls and SetWarningModelValues.
    /// </summary>
    internal class TelemetryUserDefinedOneSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        #region Fields

        /// <summary>
        /// The caller's configuration instance, not a copy. SetWarningModelValues reads it into the
        /// controls and Configure writes the edited values back into it. Readonly fixes only the
        /// reference, so its properties change freely and callers holding the same object see those
        /// changes.
        /// </summary>
        private readonly UserDefinedOneSensorConfiguration _configuration;
        /// <summary>
        /// The three "s" row controls. Each exposes a Name and a Min and Max sub-control. The
        /// sub-controls carry TextValue, Value, AlarmType, Macro, Frequency and ContentDictionary,
        /// which Configure reads. All row fields stay null until FindControls runs inside
        /// OnCreateView.
        /// </summary>
        private TelemetryUserDefConfigControl _sField1;
        private TelemetryUserDefConfigControl _sField2;
        private TelemetryUserDefConfigControl _sField3;
        /// <summary>
        /// The four "u" row controls, handled exactly like the "s" rows but under the
        /// TeleAttributes.UField1 to UField4 keys.
        /// </summary>
        private TelemetryUserDefConfigControl _uField1;
        private TelemetryUserDefConfigControl _uField2;
        private TelemetryUserDefConfigControl _uField3;
        private TelemetryUserDefConfigControl _uField4;
        /// <summary>
        /// Sensor name editor. It is filled only when the stored name is non-null and is read back
        /// unconditionally in Configure.
        /// </summary>
        private EditText _sensorName;
        /// <summary>
        /// Captured once in the constructor and never refreshed. Every warning removal and every
        /// helper call in this class targets this instance, even if another model is selected while
        /// the fragment lives.
        /// </summary>
        private Model _selectedModel;

        #endregion

        #region Constructor

        /// <summary>
        /// Stores state only and touches no views. Configure and SetWarningModelValues would
        /// dereference null controls if called before OnCreateView.
        /// </summary>
        public TelemetryUserDefinedOneSensorConfigurationFragment(UserDefinedOneSensorConfiguration configuration)
        {
            _configuration = configuration;
            // The selection is read here, so the model this fragment edits is fixed at
            // construction time rather than when the view appears or when Configure runs.
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        #endregion

        #region View Creation

        /// <summary>
        /// Returns the same object passed to the constructor, so after Configure it reflects the
        /// values the user entered.
        /// </summary>
        public override ITelemetrySensorConfiguration Configuration
        {
            get { return _configuration; }
        }

        /// <summary>
        /// Inflates the layout without attaching it (attachToRoot is false), because the fragment
        /// framework adds the returned view to the container itself.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryUserDefinedOneSensorConfigurationFragment, container, false);
            // Must come before SetWarningModelValues, which writes straight into the control
            // fields this call assigns.
            FindControls(view);
            SetWarningModelValues();
            return view;
        }

        /// <summary>
        /// Binds every control field from the inflated view by id. Each id must exist in
        /// TelemetryUserDefinedOneSensorConfigurationFragment's layout, or the later field accesses
        /// fail.
        /// </summary>
        private void FindControls(View view)
        {
            _sField1 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.sField1);
            _sField2 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.sField2);
            _sField3 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.sField3);
            _uField1 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.uField1);
            _uField2 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.uField2);
            _uField3 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.uField3);
            _uField4 = view.FindViewById<TelemetryUserDefConfigControl>(Resource.Id.uField4);
            // The name box is fetched untyped and then cast, unlike the row controls, which use
            // the generic lookup.
            _sensorName = (EditText)view.FindViewById(Resource.Id.nameEditText);
        }

        /// <summary>
        /// Copies the stored configuration into the controls. It first sets the seven row names,
        /// then the optional sensor name, then makes fourteen helper calls, one per row and bound.
        /// Each call passes the Min or Max sub-control, the row's TeleAttributes key, MinState or
        /// MaxState, UnitType.FloatType, and the stored value, alarm type, alarm file name,
        /// frequency and alarm dictionary. Each alarm type is read with .Value, so every one of the
        /// fourteen nullable alarm types must already hold a value or an InvalidOperationException
        /// is thrown. Frequencies, by contrast, are passed as they are.
        /// </summary>
        private void SetWarningModelValues()
        {
            _sField1.Name = _configuration.SField1Name;
            _sField2.Name = _configuration.SField2Name;
            _sField3.Name = _configuration.SField3Name;
            _uField1.Name = _configuration.UField1Name;
            _uField2.Name = _configuration.UField2Name;
            _uField3.Name = _configuration.UField3Name;
            _uField4.Name = _configuration.UField4Name;

            // A null name leaves whatever text the layout provides. An empty string is not null,
            // so it still overwrites the box.
            if (_configuration.SensorName != null)
                _sensorName.Text = _configuration.SensorName;

            // Row SField1 uses SFieldMinAlarmDict and SFieldMaxAlarmDict, whereas the other rows
            // use row-numbered dictionaries. Configure writes to these same two properties for
            // SField1, so loading and saving stay paired.
            ConfigureFragmentHelper.SetWarningModelValues(_sField1.Min, TeleAttributes.SField1, CompareableState.MinState, UnitType.FloatType, _configuration.SField1MinVal, _configuration.SField1MinAlarmType.Value,
                _configuration.SField1MinAlarmFileName, _configuration.SField1MinAlarmFrequency, _configuration.SFieldMinAlarmDict);

            ConfigureFragmentHelper.SetWarningModelValues(_sField1.Max, TeleAttributes.SField1, CompareableState.MaxState, UnitType.FloatType, _configuration.SField1MaxVal, _configuration.SField1MaxAlarmType.Value,
                _configuration.SField1MaxAlarmFileName, _configuration.SField1MaxAlarmFrequency, _configuration.SFieldMaxAlarmDict);


            // Same pattern for SField2, now with its own numbered dictionaries,
            // SField2MinAlarmDict and SField2MaxAlarmDict.
            ConfigureFragmentHelper.SetWarningModelValues(_sField2.Min, TeleAttributes.SField2, CompareableState.MinState, UnitType.FloatType, _configuration.SField2MinVal, _configuration.SField2MinAlarmType.Value,
                _configuration.SField2MinAlarmFileName, _configuration.SField2MinAlarmFrequency, _configuration.SField2MinAlarmDict);

            ConfigureFragmentHelper.SetWarningModelValues(_sField2.Max, TeleAttributes.SField2, CompareableState.MaxState, UnitType.FloatType, _configuration.SField2MaxVal, _configuration.SField2MaxAlarmType.Value,
                _configuration.SField2MaxAlarmFileName, _configuration.SField2MaxAlarmFrequency, _configuration.SField2MaxAlarmDict);


            ConfigureFragmentHelper.SetWarningModelValues(_sField3.Min, TeleAttributes.SField3, CompareableState.MinState, UnitType.FloatType, _configuration.SField3MinVal, _configuration.SField3MinAlarmType.Value,
                _configuration.SField3MinAlarmFileName, _configuration.SField3MinAlarmFrequency, _configuration.SField3MinAlarmDict);

            ConfigureFragmentHelper.SetWarningModelValues(_sField3.Max, TeleAttributes.SField3, CompareableState.MaxState, UnitType.FloatType, _configuration.SField3MaxVal, _configuration.SField3MaxAlarmType.Value,
                _configuration.SField3MaxAlarmFileName, _configuration.SField3MaxAlarmFrequency, _configuration.SField3MaxAlarmDict);


            // The four "u" rows follow the identical min-then-max pattern. Every row, "s" or "u",
            // is shown with UnitType.FloatType.
            ConfigureFragmentHelper.SetWarningModelValues(_uField1.Min, TeleAttributes.UField1, CompareableState.MinState, UnitType.FloatType, _configuration.UField1MinVal, _configuration.UField1MinAlarmType.Value,
                _configuration.UField1MinAlarmFileName, _configuration.UField1MinAlarmFrequency, _configuration.UField1MinAlarmDict);

            ConfigureFragmentHelper.SetWarningModelValues(_uField1.Max, TeleAttributes.UField1, CompareableState.MaxState, UnitType.FloatType, _configuration.UField1MaxVal, _configuration.UField1MaxAlarmType.Value,
                _configuration.UField1MaxAlarmFileName, _configuration.UField1MaxAlarmFrequency, _configuration.UField1MaxAlarmDict);


            ConfigureFragmentHelper.SetWarningModelValues(_uField2.Min, TeleAttributes.UField2, CompareableState.MinState, UnitType.FloatType, _configuration.UField2MinVal, _configuration.UField2MinAlarmType.Value,
                _configuration.UField2MinAlarmFileName, _configuration.UField2MinAlarmFrequency, _configuration.UField2MinAlarmDict);

            ConfigureFragmentHelper.SetWarningModelValues(_uField2.Max, TeleAttributes.UField2, CompareableState.MaxState, UnitType.FloatType, _configuration.UField2MaxVal, _configuration.UField2MaxAlarmType.Value,
                _configuration.UField2MaxAlarmFileName, _configuration.UField2MaxAlarmFrequency, _configuration.UField2MaxAlarmDict);


            ConfigureFragmentHelper.SetWarningModelValues(_uField3.Min, TeleAttributes.UField3, CompareableState.MinState, UnitType.FloatType, _configuration.UField3MinVal, _configuration.UField3MinAlarmType.Value,
                _configuration.UField3MinAlarmFileName, _configuration.UField3MinAlarmFrequency, _configuration.UField3MinAlarmDict);

            ConfigureFragmentHelper.SetWarningModelValues(_uField3.Max, TeleAttributes.UField3, CompareableState.MaxState, UnitType.FloatType, _configuration.UField3MaxVal, _configuration.UField3MaxAlarmType.Value,
                _configuration.UField3MaxAlarmFileName, _configuration.UField3MaxAlarmFrequency, _configuration.UField3MaxAlarmDict);


            ConfigureFragmentHelper.SetWarningModelValues(_uField4.Min, TeleAttributes.UField4, CompareableState.MinState, UnitType.FloatType, _configuration.UField4MinVal, _configuration.UField4MinAlarmType.Value,
                _configuration.UField4MinAlarmFileName, _configuration.UField4MinAlarmFrequency, _configuration.UField4MinAlarmDict);

            ConfigureFragmentHelper.SetWarningModelValues(_uField4.Max, TeleAttributes.UField4, CompareableState.MaxState, UnitType.FloatType, _configuration.UField4MaxVal, _configuration.UField4MaxAlarmType.Value,
                _configuration.UField4MaxAlarmFileName, _configuration.UField4MaxAlarmFrequency, _configuration.UField4MaxAlarmDict);
        }

        #endregion

        #region Configure models

        /// <summary>
        /// Saves the screen into _configuration and syncs the selected model's telemetry warnings.
        /// It handles fourteen row/bound pairs in a fixed order: SField1 to SField3, then UField1
        /// to UField4, min before max. An empty bound removes any existing warning for that key,
        /// and a filled bound stores its values and passes them to ConfigureWarning. sensorEnable
        /// and events_deleted are forwarded unchanged to every ConfigureWarning call.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // All fourteen emptiness flags are taken before anything is written. Whitespace-only
            // text counts as empty, so "  " in a min box is treated the same as a blank one and
            // takes the removal path.
            bool sField1MinIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_sField1.Min.TextValue);
            bool sField1MaxIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_sField1.Max.TextValue);
            bool sField2MinIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_sField2.Min.TextValue);
            bool sField2MaxIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_sField2.Max.TextValue);
            bool sField3MinIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_sField3.Min.TextValue);
            bool sField3MaxIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_sField3.Max.TextValue);
            bool uField1MinIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_uField1.Min.TextValue);
            bool uField1MaxIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_uField1.Max.TextValue);
            bool uField2MinIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_uField2.Min.TextValue);
            bool uField2MaxIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_uField2.Max.TextValue);
            bool uField3MinIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_uField3.Min.TextValue);
            bool uField3MaxIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_uField3.Max.TextValue);
            bool uField4MinIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_uField4.Min.TextValue);
            bool uField4MaxIsNullOrWhiteSpace = string.IsNullOrWhiteSpace(_uField4.Max.TextValue);

            // Written unconditionally, unlike the load path. A cleared name box therefore stores
            // an empty string rather than keeping the old name.
            _configuration.SensorName = _sensorName.Text;

            // Names are saved for every row, whether or not that row's min and max boxes are
            // filled.
            _configuration.SField1Name = _sField1.Name;
            _configuration.SField2Name = _sField2.Name;
            _configuration.SField3Name = _sField3.Name;
            _configuration.UField1Name = _uField1.Name;
            _configuration.UField2Name = _uField2.Name;
            _configuration.UField3Name = _uField3.Name;
            _configuration.UField4Name = _uField4.Name;

            #region Delete or Add Warnings

            // Empty min for SField1: the warning found for (SField1, MinState) is removed from the
            // model's list, and a null result means there is nothing to remove. The SField1Min*
            // configuration properties are not cleared here, so they keep their previous values.
            // CreateTelemetryWarning still reads those values whenever Display is true.
            if (sField1MinIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField1, CompareableState.MinState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                // The five properties are assigned before the ConfigureWarning call, because that
                // call takes its arguments from _configuration. Moving the assignments after the
                // call would pass the previous values.
                _configuration.SField1MinVal = _sField1.Min.Value;
                _configuration.SField1MinAlarmType = _sField1.Min.AlarmType;
                _configuration.SField1MinAlarmFileName = _sField1.Min.Macro;
                _configuration.SField1MinAlarmFrequency = _sField1.Min.Frequency;
                // Only the inner IContentDict is replaced, so the SFieldMinAlarmDict object itself
                // must already exist on the configuration.
                _configuration.SFieldMinAlarmDict.IContentDict = _sField1.Min.ContentDictionary;
                // .Value is applied to both the alarm type and the frequency just copied from the
                // control, so both must be non-null whenever the min text is non-blank. " Min" is
                // the suffix passed to distinguish this bound from the max call below.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.SField1, CompareableState.MinState, _configuration.SField1MinVal, _configuration.SField1MinAlarmType.Value, _configuration.SField1MinAlarmFileName,
                    _configuration.SField1MinAlarmFrequency.Value, _configuration.SFieldMinAlarmDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // SField1 max follows the same remove-or-store logic, keyed by MaxState and using
            // SFieldMaxAlarmDict and the " Max" suffix.
            if (sField1MaxIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField1, CompareableState.MaxState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.SField1MaxVal = _sField1.Max.Value;
                _configuration.SField1MaxAlarmType = _sField1.Max.AlarmType;
                _configuration.SField1MaxAlarmFileName = _sField1.Max.Macro;
                _configuration.SField1MaxAlarmFrequency = _sField1.Max.Frequency;
                _configuration.SFieldMaxAlarmDict.IContentDict = _sField1.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.SField1, CompareableState.MaxState, _configuration.SField1MaxVal, _configuration.SField1MaxAlarmType.Value, _configuration.SField1MaxAlarmFileName,
                    _configuration.SField1MaxAlarmFrequency.Value, _configuration.SFieldMaxAlarmDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            // SField2 min is keyed by (SField2, MinState). From here on, each row writes its own
            // numbered alarm dictionary.
            if (sField2MinIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField2, CompareableState.MinState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.SField2MinVal = _sField2.Min.Value;
                _configuration.SField2MinAlarmType = _sField2.Min.AlarmType;
                _configuration.SField2MinAlarmFileName = _sField2.Min.Macro;
                _configuration.SField2MinAlarmFrequency = _sField2.Min.Frequency;
                _configuration.SField2MinAlarmDict.IContentDict = _sField2.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.SField2, CompareableState.MinState, _configuration.SField2MinVal, _configuration.SField2MinAlarmType.Value, _configuration.SField2MinAlarmFileName,
                     _configuration.SField2MinAlarmFrequency.Value, _configuration.SField2MinAlarmDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // SField2 max, keyed by (SField2, MaxState).
            if (sField2MaxIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField2, CompareableState.MaxState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.SField2MaxVal = _sField2.Max.Value;
                _configuration.SField2MaxAlarmType = _sField2.Max.AlarmType;
                _configuration.SField2MaxAlarmFileName = _sField2.Max.Macro;
                _configuration.SField2MaxAlarmFrequency = _sField2.Max.Frequency;
                _configuration.SField2MaxAlarmDict.IContentDict = _sField2.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.SField2, CompareableState.MaxState, _configuration.SField2MaxVal, _configuration.SField2MaxAlarmType.Value, _configuration.SField2MaxAlarmFileName,
                     _configuration.SField2MaxAlarmFrequency.Value, _configuration.SField2MaxAlarmDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            // SField3 min, keyed by (SField3, MinState).
            if (sField3MinIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField3, CompareableState.MinState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.SField3MinVal = _sField3.Min.Value;
                _configuration.SField3MinAlarmType = _sField3.Min.AlarmType;
                _configuration.SField3MinAlarmFileName = _sField3.Min.Macro;
                _configuration.SField3MinAlarmFrequency = _sField3.Min.Frequency;
                _configuration.SField3MinAlarmDict.IContentDict = _sField3.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.SField3, CompareableState.MinState, _configuration.SField3MinVal, _configuration.SField3MinAlarmType.Value, _configuration.SField3MinAlarmFileName,
                    _configuration.SField3MinAlarmFrequency.Value, _configuration.SField3MinAlarmDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // SField3 max, keyed by (SField3, MaxState).
            if (sField3MaxIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.SField3, CompareableState.MaxState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.SField3MaxVal = _sField3.Max.Value;
                _configuration.SField3MaxAlarmType = _sField3.Max.AlarmType;
                _configuration.SField3MaxAlarmFileName = _sField3.Max.Macro;
                _configuration.SField3MaxAlarmFrequency = _sField3.Max.Frequency;
                _configuration.SField3MaxAlarmDict.IContentDict = _sField3.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.SField3, CompareableState.MaxState, _configuration.SField3MaxVal, _configuration.SField3MaxAlarmType.Value, _configuration.SField3MaxAlarmFileName,
                    _configuration.SField3MaxAlarmFrequency.Value, _configuration.SField3MaxAlarmDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            // The "u" rows repeat the same two-branch logic. Here UField1's min is keyed by
            // (UField1, MinState).
            if (uField1MinIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField1, CompareableState.MinState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.UField1MinVal = _uField1.Min.Value;
                _configuration.UField1MinAlarmType = _uField1.Min.AlarmType;
                _configuration.UField1MinAlarmFileName = _uField1.Min.Macro;
                _configuration.UField1MinAlarmFrequency = _uField1.Min.Frequency;
                _configuration.UField1MinAlarmDict.IContentDict = _uField1.Min.ContentDictionary;
                 ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField1, CompareableState.MinState, _configuration.UField1MinVal, _configuration.UField1MinAlarmType.Value, _configuration.UField1MinAlarmFileName,
                    _configuration.UField1MinAlarmFrequency.Value, _configuration.UField1MinAlarmDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // UField1 max, keyed by (UField1, MaxState).
            if (uField1MaxIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField1, CompareableState.MaxState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.UField1MaxVal = _uField1.Max.Value;
                _configuration.UField1MaxAlarmType = _uField1.Max.AlarmType;
                _configuration.UField1MaxAlarmFileName = _uField1.Max.Macro;
                _configuration.UField1MaxAlarmFrequency = _uField1.Max.Frequency;
                _configuration.UField1MaxAlarmDict.IContentDict = _uField1.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField1, CompareableState.MaxState, _configuration.UField1MaxVal, _configuration.UField1MaxAlarmType.Value, _configuration.UField1MaxAlarmFileName,
                    _configuration.UField1MaxAlarmFrequency.Value, _configuration.UField1MaxAlarmDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            // UField2 min, keyed by (UField2, MinState).
            if (uField2MinIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField2, CompareableState.MinState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.UField2MinVal = _uField2.Min.Value;
                _configuration.UField2MinAlarmType = _uField2.Min.AlarmType;
                _configuration.UField2MinAlarmFileName = _uField2.Min.Macro;
                _configuration.UField2MinAlarmFrequency = _uField2.Min.Frequency;
                _configuration.UField2MinAlarmDict.IContentDict = _uField2.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField2, CompareableState.MinState, _configuration.UField2MinVal, _configuration.UField2MinAlarmType.Value, _configuration.UField2MinAlarmFileName,
                    _configuration.UField2MinAlarmFrequency.Value, _configuration.UField2MinAlarmDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // UField2 max, keyed by (UField2, MaxState).
            if (uField2MaxIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField2, CompareableState.MaxState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.UField2MaxVal = _uField2.Max.Value;
                _configuration.UField2MaxAlarmType = _uField2.Max.AlarmType;
                _configuration.UField2MaxAlarmFileName = _uField2.Max.Macro;
                _configuration.UField2MaxAlarmFrequency = _uField2.Max.Frequency;
                _configuration.UField2MaxAlarmDict.IContentDict = _uField2.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField2, CompareableState.MaxState, _configuration.UField2MaxVal, _configuration.UField2MaxAlarmType.Value, _configuration.UField2MaxAlarmFileName,
                     _configuration.UField2MaxAlarmFrequency.Value, _configuration.UField2MaxAlarmDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            // UField3 min, keyed by (UField3, MinState).
            if (uField3MinIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField3, CompareableState.MinState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.UField3MinVal = _uField3.Min.Value;
                _configuration.UField3MinAlarmType = _uField3.Min.AlarmType;
                _configuration.UField3MinAlarmFileName = _uField3.Min.Macro;
                _configuration.UField3MinAlarmFrequency = _uField3.Min.Frequency;
                _configuration.UField3MinAlarmDict.IContentDict = _uField3.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField3, CompareableState.MinState, _configuration.UField3MinVal, _configuration.UField3MinAlarmType.Value, _configuration.UField3MinAlarmFileName,
                    _configuration.UField3MinAlarmFrequency.Value, _configuration.UField3MinAlarmDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // UField3 max, keyed by (UField3, MaxState).
            if (uField3MaxIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField3, CompareableState.MaxState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.UField3MaxVal = _uField3.Max.Value;
                _configuration.UField3MaxAlarmType = _uField3.Max.AlarmType;
                _configuration.UField3MaxAlarmFileName = _uField3.Max.Macro;
                _configuration.UField3MaxAlarmFrequency = _uField3.Max.Frequency;
                _configuration.UField3MaxAlarmDict.IContentDict = _uField3.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField3, CompareableState.MaxState, _configuration.UField3MaxVal, _configuration.UField3MaxAlarmType.Value, _configuration.UField3MaxAlarmFileName,
                     _configuration.UField3MaxAlarmFrequency.Value, _configuration.UField3MaxAlarmDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            // UField4 min, keyed by (UField4, MinState).
            if (uField4MinIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField4, CompareableState.MinState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.UField4MinVal = _uField4.Min.Value;
                _configuration.UField4MinAlarmType = _uField4.Min.AlarmType;
                _configuration.UField4MinAlarmFileName = _uField4.Min.Macro;
                _configuration.UField4MinAlarmFrequency = _uField4.Min.Frequency;
                _configuration.UField4MinAlarmDict.IContentDict = _uField4.Min.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField4, CompareableState.MinState, _configuration.UField4MinVal, _configuration.UField4MinAlarmType.Value, _configuration.UField4MinAlarmFileName,
                   _configuration.UField4MinAlarmFrequency.Value, _configuration.UField4MinAlarmDict, sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // UField4 max is the last of the fourteen pairs, keyed by (UField4, MaxState).
            if (uField4MaxIsNullOrWhiteSpace)
            {
                var warning = ConfigureFragmentHelper.FindWarning(TeleAttributes.UField4, CompareableState.MaxState);
                if (warning != null)
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warning);
            }
            else
            {
                _configuration.UField4MaxVal = _uField4.Max.Value;
                _configuration.UField4MaxAlarmType = _uField4.Max.AlarmType;
                _configuration.UField4MaxAlarmFileName = _uField4.Max.Macro;
                _configuration.UField4MaxAlarmFrequency = _uField4.Max.Frequency;
                _configuration.UField4MaxAlarmDict.IContentDict = _uField4.Max.ContentDictionary;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.UField4, CompareableState.MaxState, _configuration.UField4MaxVal, _configuration.UField4MaxAlarmType.Value, _configuration.UField4MaxAlarmFileName,
                    _configuration.UField4MaxAlarmFrequency.Value, _configuration.UField4MaxAlarmDict, sensorEnable, " Max", _selectedModel, events_deleted);
            }

            #endregion
        }

        /// <summary>
        /// Recreates warnings from the stored configuration without reading any control, so it
        /// works whether or not the view exists. It makes fourteen helper calls in the same row and
        /// bound order as Configure. Unlike Configure, it never checks for empty input and never
        /// removes warnings. Each call reads the stored alarm type and frequency with .Value, so
        /// all of them must hold values when Display is true.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            // Worked cases: if IsFromAutoConfig is true, false is passed. If IsFromAutoConfig is
            // false, Display is passed, and inside the block below Display is true. The helper
            // therefore receives true exactly when the call is not from auto-config.
            bool isAutoConfig = IsFromAutoConfig ? false : _configuration.Display;

            // When Display is false, no helper call is made and the model is left unchanged.
            if (_configuration.Display)
            {
                // Passes the stored SField1 min values with the " Min" suffix. Each of the
                // thirteen calls that follow differs only in the row key, the state, the suffix
                // and the matching stored properties.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.SField1, CompareableState.MinState, _configuration.SField1MinVal, _configuration.SField1MinAlarmType.Value, _configuration.SField1MinAlarmFileName,
                    _configuration.SField1MinAlarmFrequency.Value, isAutoConfig, " Min", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.SField1, CompareableState.MaxState, _configuration.SField1MaxVal, _configuration.SField1MaxAlarmType.Value, _configuration.SField1MaxAlarmFileName,
                    _configuration.SField1MaxAlarmFrequency.Value, isAutoConfig, " Max", _selectedModel, events_deleted);


                // SField2's min and max warnings come from its stored values.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.SField2, CompareableState.MinState, _configuration.SField2MinVal, _configuration.SField2MinAlarmType.Value, _configuration.SField2MinAlarmFileName,
                    _configuration.SField2MinAlarmFrequency.Value, isAutoConfig, " Min", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.SField2, CompareableState.MaxState, _configuration.SField2MaxVal, _configuration.SField2MaxAlarmType.Value, _configuration.SField2MaxAlarmFileName,
                    _configuration.SField2MaxAlarmFrequency.Value, isAutoConfig, " Max", _selectedModel, events_deleted);


                // SField3's min and max warnings come from its stored values.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.SField3, CompareableState.MinState, _configuration.SField3MinVal, _configuration.SField3MinAlarmType.Value, _configuration.SField3MinAlarmFileName,
                    _configuration.SField3MinAlarmFrequency.Value, isAutoConfig, " Min", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.SField3, CompareableState.MaxState, _configuration.SField3MaxVal, _configuration.SField3MaxAlarmType.Value, _configuration.SField3MaxAlarmFileName,
                    _configuration.SField3MaxAlarmFrequency.Value, isAutoConfig, " Max", _selectedModel, events_deleted);


                // The "u" rows follow, UField1 first, each built from its own stored min and max
                // values.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField1, CompareableState.MinState, _configuration.UField1MinVal, _configuration.UField1MinAlarmType.Value, _configuration.UField1MinAlarmFileName,
                    _configuration.UField1MinAlarmFrequency.Value, isAutoConfig, " Min", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField1, CompareableState.MaxState, _configuration.UField1MaxVal, _configuration.UField1MaxAlarmType.Value, _configuration.UField1MaxAlarmFileName,
                    _configuration.UField1MaxAlarmFrequency.Value, isAutoConfig, " Max", _selectedModel, events_deleted);


                // UField2's min and max warnings.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField2, CompareableState.MinState, _configuration.UField2MinVal, _configuration.UField2MinAlarmType.Value, _configuration.UField2MinAlarmFileName,
                    _configuration.UField2MinAlarmFrequency.Value, isAutoConfig, " Min", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField2, CompareableState.MaxState, _configuration.UField2MaxVal, _configuration.UField2MaxAlarmType.Value, _configuration.UField2MaxAlarmFileName,
                    _configuration.UField2MaxAlarmFrequency.Value, isAutoConfig, " Max", _selectedModel, events_deleted);


                // UField3's min and max warnings.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField3, CompareableState.MinState, _configuration.UField3MinVal, _configuration.UField3MinAlarmType.Value, _configuration.UField3MinAlarmFileName,
                    _configuration.UField3MinAlarmFrequency.Value, isAutoConfig, " Min", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField3, CompareableState.MaxState, _configuration.UField3MaxVal, _configuration.UField3MaxAlarmType.Value, _configuration.UField3MaxAlarmFileName,
                    _configuration.UField3MaxAlarmFrequency.Value, isAutoConfig, " Max", _selectedModel, events_deleted);


                // UField4's min and max warnings finish the set of fourteen.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField4, CompareableState.MinState, _configuration.UField4MinVal, _configuration.UField4MinAlarmType.Value, _configuration.UField4MinAlarmFileName,
                    _configuration.UField4MinAlarmFrequency.Value, isAutoConfig, " Min", _selectedModel, events_deleted);

                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.UField4, CompareableState.MaxState, _configuration.UField4MaxVal, _configuration.UField4MaxAlarmType.Value, _configuration.UField4MaxAlarmFileName,
                    _configuration.UField4MaxAlarmFrequency.Value, isAutoConfig, " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Applies isChecked and remove to every warning key this sensor owns, without touching the
        /// controls or _configuration. The model and the events list are forwarded to each helper
        /// call.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            // The seven row keys, in the same order Configure and CreateTelemetryWarning use. A
            // row added to the screen must also be added here, or its warnings will not follow the
            // display toggle.
            TeleAttributes[] array = new TeleAttributes[]
            {
                TeleAttributes.SField1,
                TeleAttributes.SField2,
                TeleAttributes.SField3,
                TeleAttributes.UField1,
                TeleAttributes.UField2,
                TeleAttributes.UField3,
                TeleAttributes.UField4,
            };

            // Seven keys times two states gives fourteen helper calls: (SField1, MinState),
            // (SField1, MaxState), and so on through (UField4, MaxState).
            for (var i = 0; i < array.Length; i++)
            {
                ConfigureFragmentHelper.SetDisplayValue(array[i], CompareableState.MinState, isChecked, remove, _selectedModel, events);
                ConfigureFragmentHelper.SetDisplayValue(array[i], CompareableState.MaxState, isChecked, remove, _selectedModel, events);
            } 
        }
        #endregion
    }
}
