/*
 * Edits three alarm thresholds of a flight log sensor configuration (frames lost, frame holds and
 * signal strength) plus the unit choice for signal strength, and keeps matching telemetry warnings
 * on the selected model in step. OnCreateView finds the controls, fills the unit spinner, then
 * loads stored values into the controls; Configure later reads the controls back into the
 * configuration and adds, updates or removes warnings through ConfigureFragmentHelper.
 * CreateTelemetryWarning and SetDisplayValue act on the same three attribute and comparison pairs
 * without reading the controls. The _initialSetup flag is shared by the loading code and the
 * spinner handler, so restoring the saved unit leaves the stored strength value alone.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AirWare.UI.Controls;
using Shared.StorageModels.Telemetry.Configuration;
using ModelLib.Audio_Events;

namespace AirWare.UI.Views.Telemetry.Configuration;

internal class TelemetryFlightLogSensorConfigurationFragment : TelemetryConfigurationFragment
{
	/// <summary>
	/// Configuration supplied by the caller; Configure writes edited values straight into it.
	/// </summary>
	private readonly FlightLogSensorConfiguration _configuration;
	/// <summary>
	/// Spinner for how signal strength is expressed; the integer value of its selected item is
	/// saved as RssiUnits.
	/// </summary>
	public AirWareSpinner RssiUnitsAirWareSpinner;

	public override ITelemetrySensorConfiguration Configuration => _configuration;

	/// <summary>
	/// These controls are assigned only in FindControls during OnCreateView, so Configure and
	/// SetWarningModelValues depend on the view having been created first.
	/// </summary>
	private TelemetryConfigurationControl _framesControl;
	private TelemetryConfigurationControl _holdsControl;
	private TelemetryConfigurationControl _strengthControl;
	/// <summary>
	/// Model read from the global cache once, at construction; every warning this page adds or
	/// removes targets this model, since the field is never refreshed.
	/// </summary>
	private ModelLib.GenericModel.Model _selectedModel;
	/// <summary>
	/// True only while SetWarningModelValues loads saved values; the spinner handler checks it to
	/// skip its default-value reset.
	/// </summary>
	private bool _initialSetup;
    public TelemetryFlightLogSensorConfigurationFragment(FlightLogSensorConfiguration configuration)
    {
        _configuration = configuration;
        _selectedModel = Globals.GlobalModelCache.getSelectedModel();
    }


    /// <summary>
    /// The order is needed: controls must be found before the spinner is filled, and the spinner
    /// handler is attached before SetWarningModelValues selects the saved unit, which is why that
    /// step guards itself with _initialSetup.
    /// </summary>
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = inflater.Inflate(Resource.Layout.TelemetryFlightLogSensorConfigurationFragment, null);

        FindControls(view);
        InitializeSpinner();
        SetWarningModelValues();

        return view;
    }

    private void FindControls(View view)
    {
        _framesControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.framesControl);
		_holdsControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.holdsControl);
		_strengthControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.strengthControl);
		RssiUnitsAirWareSpinner = (AirWareSpinner)view.FindViewById(Resource.Id.telemetrySignalStrengthRateAirWareSpinner);
	}

	private void InitializeSpinner()
	{
		// Maps each displayed unit suffix to the integer stored as RssiUnits: 0, 1 or 2.
		var options = new Dictionary<string, int> { 
			{ Resources.GetString(Resource.String.DBm_PostFix), 0 },
			{ Resources.GetString(Resource.String.RSSI_PostFix), 1 }, 
			{ Resources.GetString(Resource.String.Range_PostFix), 2 }
		};
		RssiUnitsAirWareSpinner.SetOptions(options, true);
		// When the unit changes, the strength threshold is reset to a default, overwriting
		// whatever was typed: value 0 gives -81, values 1 and 2 give 84.
		RssiUnitsAirWareSpinner.ItemSelected += (sender, pair) => 
		{ 
			// Skips the reset while saved values are being loaded, where it would otherwise
			// replace the stored threshold with the default.
			if (_initialSetup) 
				return; 
			_strengthControl.Value = RssiUnitsAirWareSpinner.SelectedItem.Value == 0 ? -81 : 84;
		};
	}

	private void SetWarningModelValues()
    {
		_initialSetup = true;
		// Unit labels are hidden for all three controls, so no unit text shows even though
		// UnitType.Percentage is passed to the helper.
		_framesControl.UnitLabelVisibility = ViewStates.Gone;
		_holdsControl.UnitLabelVisibility = ViewStates.Gone;
		_strengthControl.UnitLabelVisibility = ViewStates.Gone;

		// Each call hands one control its attribute, comparison direction, stored value, alarm
		// type, file name, frequency and content dictionary; frames and holds warn above a
		// maximum, signal strength below a minimum.
		ConfigureFragmentHelper.SetWarningModelValues(_framesControl, TeleAttributes.a117_FramesLost, CompareableState.GreaterThen, UnitType.Percentage, _configuration.FramesMaxVal, _configuration.FramesMaxAlarmType.Value, _configuration.FramesMaxAlarmFileName, _configuration.FramesMaxAlarmFrequency, _configuration.FramesMaxDict);
		ConfigureFragmentHelper.SetWarningModelValues(_holdsControl, TeleAttributes.a118_FramesHolds, CompareableState.GreaterThen, UnitType.Percentage, _configuration.HoldsMaxVal, _configuration.HoldsMaxAlarmType.Value, _configuration.HoldsMaxAlarmFileName, _configuration.HoldsMaxAlarmFrequency, _configuration.HoldsMaxDict);
		ConfigureFragmentHelper.SetWarningModelValues(_strengthControl, TeleAttributes.a120_SignalStrength, CompareableState.LessThen, UnitType.Percentage, _configuration.SignalStrengthMinVal, _configuration.SignalStrengthMinAlarmType.Value, _configuration.SignalStrengthMinAlarmFileName, _configuration.SignalStrengthMinAlarmFrequency, _configuration.SignalStrengthMinAlarmDict);

		// If this selection raises ItemSelected, the handler still sees _initialSetup as true and
		// keeps the loaded strength value; the flag is cleared only afterwards.
		RssiUnitsAirWareSpinner.SetSelectedItem(_configuration.RssiUnits, true);
		_initialSetup = false;
	}

    /// <summary>
    /// Writes the controls back into the configuration and syncs the model's warnings; each
    /// threshold is handled on its own, and a blank or whitespace-only field counts as cleared.
    /// </summary>
    public override void Configure(bool sensorEnable, List<int> events_deleted)
    {
        var framesMaxIsEmpty = string.IsNullOrWhiteSpace(_framesControl.TextValue);
        var holdsMaxIsEmpty = string.IsNullOrWhiteSpace(_holdsControl.TextValue);
        var strengthMinIsEmpty = string.IsNullOrWhiteSpace(_strengthControl.TextValue);

        // Cleared field: any existing frames-lost GreaterThen warning is removed from the model's
        // list and the stored value becomes float.MaxValue, while alarm type, file name, frequency
        // and dictionary keep their old values.
        if (framesMaxIsEmpty)
        {
            var telemetryWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.a117_FramesLost, CompareableState.GreaterThen);
            if (telemetryWarning != null)
                _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
            _configuration.FramesMaxVal = float.MaxValue;
        }
        else
        {
            // Filled field: the control's value is stored without conversion, then its alarm
            // settings; ConfigureWarning receives these freshly stored values with sensorEnable,
            // the " Max" suffix, the model and the deleted-events list.
            _configuration.FramesMaxVal = _framesControl.Value;
            _configuration.FramesMaxAlarmType = _framesControl.AlarmType;
            _configuration.FramesMaxAlarmFileName = _framesControl.Macro;
            _configuration.FramesMaxAlarmFrequency = _framesControl.Frequency;
            _configuration.FramesMaxDict.IContentDict = _framesControl.ContentDictionary;
			ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.a117_FramesLost, CompareableState.GreaterThen, 
				_configuration.FramesMaxVal, 
				_configuration.FramesMaxAlarmType.Value, 
				_configuration.FramesMaxAlarmFileName, 
				_configuration.FramesMaxAlarmFrequency.Value, 
				_configuration.FramesMaxDict, 
				sensorEnable, " Max", 
				_selectedModel,
				events_deleted);
        }

        // Same pattern for frame holds, also a GreaterThen maximum labelled " Max".
        if (holdsMaxIsEmpty)
        {
            var telemetryWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.a118_FramesHolds, CompareableState.GreaterThen);
            if (telemetryWarning != null)
                _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
            _configuration.HoldsMaxVal = float.MaxValue;
        }
        else
        {
            _configuration.HoldsMaxVal = _holdsControl.Value;
            _configuration.HoldsMaxAlarmType = _holdsControl.AlarmType;
            _configuration.HoldsMaxAlarmFileName = _holdsControl.Macro;
            _configuration.HoldsMaxAlarmFrequency = _holdsControl.Frequency;
            _configuration.HoldsMaxDict.IContentDict = _holdsControl.ContentDictionary;
			ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.a118_FramesHolds, CompareableState.GreaterThen, 
				_configuration.HoldsMaxVal, 
				_configuration.HoldsMaxAlarmType.Value, 
				_configuration.HoldsMaxAlarmFileName, 
				_configuration.HoldsMaxAlarmFrequency.Value, 
				_configuration.HoldsMaxDict, 
				sensorEnable, " Max", 
				_selectedModel,
				events_deleted);
        }

        // Signal strength is the one LessThen threshold here, so it is labelled " Min"; a cleared
        // field still stores float.MaxValue.
        if (strengthMinIsEmpty)
        {
            var telemetryWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.a120_SignalStrength, CompareableState.LessThen);
            if (telemetryWarning != null)
                _selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);

            _configuration.SignalStrengthMinVal = float.MaxValue;
        }
        else
        {
			_configuration.SignalStrengthMinVal = _strengthControl.Value;
			_configuration.SignalStrengthMinAlarmType = _strengthControl.AlarmType;
			_configuration.SignalStrengthMinAlarmFileName = _strengthControl.Macro;
			_configuration.SignalStrengthMinAlarmFrequency = _strengthControl.Frequency;
			_configuration.SignalStrengthMinAlarmDict.IContentDict = _strengthControl.ContentDictionary;
			ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.a120_SignalStrength, CompareableState.LessThen,
				_configuration.SignalStrengthMinVal,
				_configuration.SignalStrengthMinAlarmType.Value,
				_configuration.SignalStrengthMinAlarmFileName,
				_configuration.SignalStrengthMinAlarmFrequency.Value,
				_configuration.SignalStrengthMinAlarmDict,
				sensorEnable, " Min",
				_selectedModel,
				events_deleted);
		}

		// The unit choice is saved on every call, whether or not the strength field was cleared.
		_configuration.RssiUnits = RssiUnitsAirWareSpinner.SelectedItem.Value;
	}

	/// <summary>
	/// Creates warnings from stored configuration values, not from the controls, and only when
	/// Display is true; with Display false nothing is created.
	/// </summary>
	public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
	{
		// Inside the Display branch this equals !IsFromAutoConfig: Display true with
		// IsFromAutoConfig true gives false for the frames and strength calls, while the holds
		// call is passed true in every case.
		var eventBox = _configuration.Display && !IsFromAutoConfig;
		if (_configuration.Display)
		{
			ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.a117_FramesLost, CompareableState.GreaterThen,
				_configuration.FramesMaxVal,
				_configuration.FramesMaxAlarmType.Value,
				_configuration.FramesMaxAlarmFileName,
				_configuration.FramesMaxAlarmFrequency.Value,
				eventBox, " Max", 
				_selectedModel,
				events_deleted);

			ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.a118_FramesHolds, CompareableState.GreaterThen,
				_configuration.HoldsMaxVal,
				_configuration.HoldsMaxAlarmType.Value,
				_configuration.HoldsMaxAlarmFileName,
				_configuration.HoldsMaxAlarmFrequency.Value,
				true, " Max", 
				_selectedModel,
				events_deleted);

			ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.a120_SignalStrength, CompareableState.LessThen,
				_configuration.SignalStrengthMinVal,
				_configuration.SignalStrengthMinAlarmType.Value,
				_configuration.SignalStrengthMinAlarmFileName,
				_configuration.SignalStrengthMinAlarmFrequency.Value,
				eventBox, " Min", 
				_selectedModel,
				events_deleted);
		}
	}

	/// <summary>
	/// Forwards isChecked, remove and the events list to the helper once per threshold, using the
	/// same attribute and comparison pairs as Configure.
	/// </summary>
	public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
	{
		ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.a117_FramesLost, CompareableState.GreaterThen, isChecked, remove, _selectedModel, events);
		ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.a118_FramesHolds, CompareableState.GreaterThen, isChecked, remove, _selectedModel, events);
		ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.a120_SignalStrength, CompareableState.LessThen, isChecked, remove, _selectedModel, events);
	}
}
