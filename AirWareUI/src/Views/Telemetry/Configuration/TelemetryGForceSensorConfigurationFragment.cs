/*
 * Edits minimum and maximum g-force alarm thresholds for the X, Y and Z axes, six controls in all.
 * OnCreateView binds the controls and fills them from the stored configuration. Configure writes
 * non-blank entries back into that configuration and registers their warnings, and it removes
 * warnings whose fields are blank. Each axis uses one attribute for both bounds, so the min/max
 * pair is told apart only by CompareableState. CreateTelemetryWarning and SetDisplayValue act on
 * all six attribute/state pairs using only stored values and the model captured in the
 * constructor.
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
    internal class TelemetryGForceSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        /// <summary>
        /// Shared with callers through Configuration; Configure updates its fields directly.
        /// </summary>
        private readonly GForceSensorConfiguration _configuration;
        private TelemetryConfigurationControl _minXcontrol;
        private TelemetryConfigurationControl _maxXcontrol;
        private TelemetryConfigurationControl _minYcontrol;
        private TelemetryConfigurationControl _maxYcontrol;
        private TelemetryConfigurationControl _minZcontrol;
        private TelemetryConfigurationControl _maxZcontrol;
        /// <summary>
        /// Taken from the global cache at construction and used for every warning removal and
        /// helper call for this fragment's lifetime.
        /// </summary>
        private Model _selectedModel;
        
        public override ITelemetrySensorConfiguration Configuration
        {
            get { return _configuration; }
        }
        
        public TelemetryGForceSensorConfigurationFragment(GForceSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot false: the host attaches the view; the container only supplies layout
            // parameters.
            var view = inflater.Inflate(Resource.Layout.TelemetryGForceSensorConfigurationFragment, container, false);
            _minXcontrol = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minXControl);
            _maxXcontrol = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxXControl);
            _minYcontrol = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minYControl);
            _maxYcontrol = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxYControl);
            _minZcontrol = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minZControl);
            _maxZcontrol = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxZControl);
            // The controls must all be found first, since this dereferences each of the six.
            SetWarningModelValues();
            return view;
        }

        /// <summary>
        /// All six controls use UnitType.GForce for both label and value, so no unit conversion
        /// differs between axes.
        /// </summary>
        private void SetWarningModelValues()
        {
            _minXcontrol.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.GForce);
            _maxXcontrol.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.GForce);
            _minYcontrol.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.GForce);
            _maxYcontrol.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.GForce);
            _minZcontrol.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.GForce);
            _maxZcontrol.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.GForce);

            // X minimum and X maximum share TeleAttributes.GForceXm; only the CompareableState
            // argument keeps them separate. Swapping it would bind a control to the other bound's
            // warning.
            ConfigureFragmentHelper.SetWarningModelValues(_minXcontrol, TeleAttributes.GForceXm, CompareableState.Min,
                UnitType.GForce, _configuration.MinXVal, _configuration.MinXAlarmType.Value, 
                _configuration.MinXAlarmFileName, _configuration.MinXAlarmFrequency, _configuration.MinXDictContent);
            ConfigureFragmentHelper.SetWarningModelValues(_maxXcontrol, TeleAttributes.GForceXm, CompareableState.Max,
                UnitType.GForce, _configuration.MaxXVal, _configuration.MaxXAlarmType.Value, 
                _configuration.MaxXAlarmFileName, _configuration.MaxXAlarmFrequency, _configuration.MaxXDictContent);
            
            // The Y pair follows the same scheme with GForceYm; each control reads its own value,
            // alarm type, file name, frequency and dictionary.
            ConfigureFragmentHelper.SetWarningModelValues(_minYcontrol, TeleAttributes.GForceYm, CompareableState.Min,
                UnitType.GForce, _configuration.MinYVal, _configuration.MinYAlarmType.Value, 
                _configuration.MinYAlarmFileName, _configuration.MinYAlarmFrequency, _configuration.MinYDictContent);
            ConfigureFragmentHelper.SetWarningModelValues(_maxYcontrol, TeleAttributes.GForceYm, CompareableState.Max,
                UnitType.GForce, _configuration.MaxYVal, _configuration.MaxYAlarmType.Value, 
                _configuration.MaxYAlarmFileName, _configuration.MaxYAlarmFrequency, _configuration.MaxYDictContent);
            
            // The Z pair uses GForceZm.
            ConfigureFragmentHelper.SetWarningModelValues(_minZcontrol, TeleAttributes.GForceZm, CompareableState.Min,
                UnitType.GForce, _configuration.MinZVal, _configuration.MinZAlarmType.Value, 
                _configuration.MinZAlarmFileName, _configuration.MinZAlarmFrequency, _configuration.MinZDictContent);
            ConfigureFragmentHelper.SetWarningModelValues(_maxZcontrol, TeleAttributes.GForceZm, CompareableState.Max,
                UnitType.GForce, _configuration.MaxZVal, _configuration.MaxZAlarmType.Value, 
                _configuration.MaxZAlarmFileName, _configuration.MaxZAlarmFrequency, _configuration.MaxZDictContent);
        }

        /// <summary>
        /// Each of the six fields is handled independently, so one field left blank does not affect
        /// the others.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // Blank is tested on the raw text, so whitespace-only input counts as blank, while an
            // entered 0 is a real threshold.
            bool minXempty = string.IsNullOrWhiteSpace(_minXcontrol.TextValue);
            bool maxXempty = string.IsNullOrWhiteSpace(_maxXcontrol.TextValue);
            bool minYempty = string.IsNullOrWhiteSpace(_minYcontrol.TextValue);
            bool maxYempty = string.IsNullOrWhiteSpace(_maxYcontrol.TextValue);
            bool minZempty = string.IsNullOrWhiteSpace(_minZcontrol.TextValue);
            bool maxZempty = string.IsNullOrWhiteSpace(_maxZcontrol.TextValue);

            // Unlike the ESC fragment, a blank field here only removes the warning: MinXVal and
            // its alarm settings keep their previous values, and CreateTelemetryWarning will still
            // pass them.
            if (minXempty)
            {
                TelemetryWarning telemetryWarning =
                    ConfigureFragmentHelper.FindWarning(TeleAttributes.GForceXm, CompareableState.Min);
                if (telemetryWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
                }
            }
            else
            {
                // The converted value and alarm settings are written to the configuration before
                // ConfigureWarning, which reads them back from there.
                _configuration.MinXVal =
                    ConfigureFragmentHelper.GetProperValue(_minXcontrol.Value, false, UnitType.GForce);
                _configuration.MinXAlarmType = _minXcontrol.AlarmType;
                _configuration.MinXAlarmFileName = _minXcontrol.Macro;
                // The content dictionary is assigned into the existing holder's IContentDict
                // rather than replacing the holder object.
                _configuration.MinXDictContent.IContentDict = _minXcontrol.ContentDictionary;
                _configuration.MinXAlarmFrequency = _minXcontrol.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.GForceXm,
                    CompareableState.Min, _configuration.MinXVal,
                    _configuration.MinXAlarmType.Value, _configuration.MinXAlarmFileName,
                    _configuration.MinXAlarmFrequency.Value, _configuration.MinXDictContent,
                    sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // Same attribute as the X minimum, looked up with Max.
            if (maxXempty)
            {
                TelemetryWarning telemetryWarning =
                    ConfigureFragmentHelper.FindWarning(TeleAttributes.GForceXm, CompareableState.Max);
                if (telemetryWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
                }
            }
            else
            {
                // GetProperValue receives false and UnitType.GForce, the same arguments used for
                // every other axis.
                _configuration.MaxXVal =
                    ConfigureFragmentHelper.GetProperValue(_maxXcontrol.Value, false, UnitType.GForce);
                _configuration.MaxXAlarmType = _maxXcontrol.AlarmType;
                _configuration.MaxXAlarmFileName = _maxXcontrol.Macro;
                _configuration.MaxXDictContent.IContentDict = _maxXcontrol.ContentDictionary;
                _configuration.MaxXAlarmFrequency = _maxXcontrol.Frequency;
                // The " Min" or " Max" suffix passed here matches the comparison state of each
                // call.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.GForceXm,
                    CompareableState.Max, _configuration.MaxXVal,
                    _configuration.MaxXAlarmType.Value, _configuration.MaxXAlarmFileName,
                    _configuration.MaxXAlarmFrequency.Value, _configuration.MaxXDictContent,
                    sensorEnable, " Max", _selectedModel, events_deleted);
            }

            // Y minimum: blank removes only the GForceYm/Min warning.
            if (minYempty)
            {
                TelemetryWarning telemetryWarning =
                    ConfigureFragmentHelper.FindWarning(TeleAttributes.GForceYm, CompareableState.Min);
                if (telemetryWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
                }
            }
            else
            {
                // Stores the Y minimum and its alarm settings ahead of registering the warning.
                _configuration.MinYVal =
                    ConfigureFragmentHelper.GetProperValue(_minYcontrol.Value, false, UnitType.GForce);
                _configuration.MinYAlarmType = _minYcontrol.AlarmType;
                _configuration.MinYAlarmFileName = _minYcontrol.Macro;
                _configuration.MinYDictContent.IContentDict = _minYcontrol.ContentDictionary;
                _configuration.MinYAlarmFrequency = _minYcontrol.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.GForceYm,
                    CompareableState.Min, _configuration.MinYVal,
                    _configuration.MinYAlarmType.Value, _configuration.MinYAlarmFileName,
                    _configuration.MinYAlarmFrequency.Value, _configuration.MinYDictContent,
                    sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // Y maximum, paired with the Y minimum through GForceYm.
            if (maxYempty)
            {
                TelemetryWarning telemetryWarning =
                    ConfigureFragmentHelper.FindWarning(TeleAttributes.GForceYm, CompareableState.Max);
                if (telemetryWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
                }
            }
            else
            {
                _configuration.MaxYVal =
                    ConfigureFragmentHelper.GetProperValue(_maxYcontrol.Value, false, UnitType.GForce);
                _configuration.MaxYAlarmType = _maxYcontrol.AlarmType;
                _configuration.MaxYAlarmFileName = _maxYcontrol.Macro;
                _configuration.MaxYDictContent.IContentDict = _maxYcontrol.ContentDictionary;
                _configuration.MaxYAlarmFrequency = _maxYcontrol.Frequency;
                // events_deleted is handed through to the helper unchanged on every call.
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.GForceYm,
                    CompareableState.Max, _configuration.MaxYVal,
                    _configuration.MaxYAlarmType.Value, _configuration.MaxYAlarmFileName,
                    _configuration.MaxYAlarmFrequency.Value, _configuration.MaxYDictContent,
                    sensorEnable, " Max", _selectedModel, events_deleted);
            }

            // Z minimum: same remove-or-configure choice as the other axes.
            if (minZempty)
            {
                TelemetryWarning telemetryWarning =
                    ConfigureFragmentHelper.FindWarning(TeleAttributes.GForceZm, CompareableState.Min);
                if (telemetryWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
                }
            }
            else
            {
                // Stores the Z minimum before ConfigureWarning reads the configuration.
                _configuration.MinZVal =
                    ConfigureFragmentHelper.GetProperValue(_minZcontrol.Value, false, UnitType.GForce);
                _configuration.MinZAlarmType = _minZcontrol.AlarmType;
                _configuration.MinZAlarmFileName = _minZcontrol.Macro;
                _configuration.MinZDictContent.IContentDict = _minZcontrol.ContentDictionary;
                _configuration.MinZAlarmFrequency = _minZcontrol.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.GForceZm,
                    CompareableState.Min, _configuration.MinZVal,
                    _configuration.MinZAlarmType.Value, _configuration.MinZAlarmFileName,
                    _configuration.MinZAlarmFrequency.Value, _configuration.MinZDictContent,
                    sensorEnable, " Min", _selectedModel, events_deleted);
            }

            // Z maximum, the last of the six independent checks.
            if (maxZempty)
            {
                TelemetryWarning telemetryWarning =
                    ConfigureFragmentHelper.FindWarning(TeleAttributes.GForceZm, CompareableState.Max);
                if (telemetryWarning != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
                }
            }
            else
            {
                // Stores the Z maximum and its alarm settings.
                _configuration.MaxZVal =
                    ConfigureFragmentHelper.GetProperValue(_maxZcontrol.Value, false, UnitType.GForce);
                _configuration.MaxZAlarmType = _maxZcontrol.AlarmType;
                _configuration.MaxZAlarmFileName = _maxZcontrol.Macro;
                _configuration.MaxZDictContent.IContentDict = _maxZcontrol.ContentDictionary;
                _configuration.MaxZAlarmFrequency = _maxZcontrol.Frequency;
                ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.GForceZm,
                    CompareableState.Max, _configuration.MaxZVal,
                    _configuration.MaxZAlarmType.Value, _configuration.MaxZAlarmFileName,
                    _configuration.MaxZAlarmFrequency.Value, _configuration.MaxZDictContent,
                    sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }
        
        /// <summary>
        /// Recreates all six warnings from stored values, only when Display is set. Inside that
        /// branch autoConfigTeleWarning equals !IsFromAutoConfig, and that single flag is given to
        /// every call; this fragment has no smart-setup override.
        /// </summary>
        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            bool autoConfigTeleWarning = !IsFromAutoConfig && _configuration.Display; 
            if (_configuration.Display)
            {
                // A field cleared in Configure still has its earlier value here, so its warning is
                // rebuilt from that value.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.GForceXm,
                    CompareableState.Min, _configuration.MinXVal,
                    _configuration.MinXAlarmType.Value, _configuration.MinXAlarmFileName,
                    _configuration.MinXAlarmFrequency.Value, autoConfigTeleWarning,
                    " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.GForceXm,
                    CompareableState.Max, _configuration.MaxXVal,
                    _configuration.MaxXAlarmType.Value, _configuration.MaxXAlarmFileName,
                    _configuration.MaxXAlarmFrequency.Value, autoConfigTeleWarning,
                    " Max", _selectedModel, events_deleted);

                // The Y pair is created the same way, Min then Max under GForceYm.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.GForceYm,
                    CompareableState.Min, _configuration.MinYVal,
                    _configuration.MinYAlarmType.Value, _configuration.MinYAlarmFileName,
                    _configuration.MinYAlarmFrequency.Value, autoConfigTeleWarning,
                    " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.GForceYm,
                    CompareableState.Max, _configuration.MaxYVal,
                    _configuration.MaxYAlarmType.Value, _configuration.MaxYAlarmFileName,
                    _configuration.MaxYAlarmFrequency.Value, autoConfigTeleWarning,
                    " Max", _selectedModel, events_deleted);

                // The Z pair comes last.
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.GForceZm,
                    CompareableState.Min, _configuration.MinZVal,
                    _configuration.MinZAlarmType.Value, _configuration.MinZAlarmFileName,
                    _configuration.MinZAlarmFrequency.Value, autoConfigTeleWarning,
                    " Min", _selectedModel, events_deleted);
                ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.GForceZm,
                    CompareableState.Max, _configuration.MaxZVal,
                    _configuration.MaxZAlarmType.Value, _configuration.MaxZAlarmFileName,
                    _configuration.MaxZAlarmFrequency.Value, autoConfigTeleWarning,
                    " Max", _selectedModel, events_deleted);
            }
        }

        /// <summary>
        /// Makes six calls in order X min, X max, Y min, Y max, Z min, Z max, each with the same
        /// isChecked and remove flags.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            TeleAttributes[] gForceAttributes = new []{TeleAttributes.GForceXm, TeleAttributes.GForceYm, TeleAttributes.GForceZm};
            foreach (var attribute in gForceAttributes)
            {
                ConfigureFragmentHelper.SetDisplayValue(attribute, CompareableState.Min, isChecked,
                    remove, _selectedModel, events);
                ConfigureFragmentHelper.SetDisplayValue(attribute, CompareableState.Max, isChecked,
                    remove, _selectedModel, events);
            }
        }
    }
}
