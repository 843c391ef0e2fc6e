/*
 * Edits four alarm thresholds of a six-cell LiPo monitor configuration (minimum and maximum
 * voltage, imbalance and maximum temperature) and keeps matching telemetry warnings on the
 * selected model in step. OnCreateView finds the controls, sets their unit labels and loads the
 * stored values; Configure later passes typed values through GetProperValue, stores them with
 * their alarm settings and adds, updates or removes warnings via ConfigureFragmentHelper. Minimum
 * and maximum voltage share one attribute and differ only by comparison direction, so every lookup
 * passes both. CreateTelemetryWarning and SetDisplayValue work on the same four pairs from stored
 * values.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AirWare.UI.Controls;
using System.Collections.Generic;
using Shared.StorageModels.Telemetry.Configuration;
using ModelLib.Audio_Events;

namespace AirWare.UI.Views.Telemetry.Configuration;

internal class TelemetrySixSLipoMonitorFragment : TelemetryConfigurationFragment
{
    /// <summary>
    /// Configuration supplied by the caller; Configure writes edited values straight into it.
    /// </summary>
    private readonly LiPoMonitor6CellSensorConfiguration _configuration;

    public override ITelemetrySensorConfiguration Configuration => _configuration;

    /// <summary>
    /// Assigned only in FindControls during OnCreateView; until then they are null and Configure
    /// would fail on its first TextValue read.
    /// </summary>
    private TelemetryConfigurationControl _minVoltControl;
    private TelemetryConfigurationControl _maxVoltControl;
    private TelemetryConfigurationControl _imbalanceControl;
    private TelemetryConfigurationControl _maxTempControl;
    /// <summary>
    /// Model read from the global cache once, at construction; all warning changes on this page
    /// target it.
    /// </summary>
    private ModelLib.GenericModel.Model _selectedModel;

    public TelemetrySixSLipoMonitorFragment(LiPoMonitor6CellSensorConfiguration configuration)
    {
        _configuration = configuration;
        _selectedModel = Globals.GlobalModelCache.getSelectedModel();
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        // Inflated using the container's layout parameters without attaching to it; controls are
        // then found before values are loaded, because SetWarningModelValues writes straight into
        // them.
        View view = inflater.Inflate(Resource.Layout.TelemetrySixSLipoMonitorFragment, container, false);
        FindControls(view);
        SetWarningModelValues();
        return view;
    }

    private void FindControls(View view)
    {
        _minVoltControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.minVoltControl);
        _maxVoltControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxVoltControl);
        _imbalanceControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.imbalanceControl);
        _maxTempControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.maxTempControl);
    }

    private void SetWarningModelValues()
    {
        // Both voltage thresholds and the imbalance get the voltage unit label; only the
        // temperature control gets the temperature label.
        _minVoltControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Voltage);
        _maxVoltControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Voltage);
        _imbalanceControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Voltage);
        _maxTempControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Temperature);

        // Minimum and maximum voltage share the attribute a072_Volts000to005, so LessThen versus
        // GreaterThen is the only part of the pair that separates their warnings.
        ConfigureFragmentHelper.SetWarningModelValues(_minVoltControl, TeleAttributes.a072_Volts000to005, CompareableState.LessThen, UnitType.Voltage, _configuration.VoltsMinVal, _configuration.VoltsMinAlarmType.Value, _configuration.VoltsMinAlarmFileName, _configuration.VoltsMinAlarmFrequency, _configuration.VoltsMinAlarmDict);
        ConfigureFragmentHelper.SetWarningModelValues(_maxVoltControl, TeleAttributes.a072_Volts000to005, CompareableState.GreaterThen, UnitType.Voltage, _configuration.VoltsMaxVal, _configuration.VoltsMaxAlarmType.Value, _configuration.VoltsMaxAlarmFileName, _configuration.VoltsMaxAlarmFrequency, _configuration.VoltsMaxAlarmDict);
        // Imbalance is loaded with UnitType.Voltage as well; temperature uses
        // UnitType.Temperature.
        ConfigureFragmentHelper.SetWarningModelValues(_imbalanceControl, TeleAttributes.a074_ImbalanceVoltageOrMah, CompareableState.GreaterThen, UnitType.Voltage, _configuration.ImbalanceMaxVal, _configuration.ImbalanceMaxAlarmType.Value, _configuration.ImbalanceMaxAlarmFileName, _configuration.ImbalanceMaxAlarmFrequency, _configuration.ImbalanceMaxAlarmDict);
        ConfigureFragmentHelper.SetWarningModelValues(_maxTempControl, TeleAttributes.a073_CurrentOrTemperature, CompareableState.GreaterThen, UnitType.Temperature, _configuration.TempMaxVal, _configuration.TempMaxAlarmType.Value, _configuration.TempMaxAlarmFileName, _configuration.TempMaxAlarmFrequency, _configuration.TempMaxAlarmDict);
    }

    /// <summary>
    /// Reads each control back, treating whitespace-only text as empty. The temperature block
    /// returns early when empty, so any code added after it would be skipped in that case.
    /// </summary>
    public override void Configure(bool sensorEnable, List<int> events_deleted)
    {
        var minVoltageIsEmpty = string.IsNullOrWhiteSpace(_minVoltControl.TextValue);
        var maxVoltageIsEmpty = string.IsNullOrWhiteSpace(_maxVoltControl.TextValue);
        var imbalanceIsEmpty = string.IsNullOrWhiteSpace(_imbalanceControl.TextValue);
        var maxTempIsEmpty = string.IsNullOrWhiteSpace(_maxTempControl.TextValue);

        // Cleared minimum removes only the LessThen warning on the shared voltage attribute,
        // leaving a GreaterThen maximum warning in place, and stores float.MaxValue.
        if (minVoltageIsEmpty)
        {
			var telemetryWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.a072_Volts000to005, CompareableState.LessThen);
			if (telemetryWarning != null)
				_selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
			_configuration.VoltsMinVal = float.MaxValue;
        }
        else
        {
            // Typed values pass through GetProperValue with false and their unit type before
            // storing, and ConfigureWarning receives that stored result rather than the raw
            // control value.
            _configuration.VoltsMinVal = ConfigureFragmentHelper.GetProperValue(_minVoltControl.Value, false, UnitType.Voltage);
            _configuration.VoltsMinAlarmType = _minVoltControl.AlarmType;
            _configuration.VoltsMinAlarmFileName = _minVoltControl.Macro;
            _configuration.VoltsMinAlarmDict.IContentDict = _minVoltControl.ContentDictionary;
            _configuration.VoltsMinAlarmFrequency = _minVoltControl.Frequency;
			ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.a072_Volts000to005, CompareableState.LessThen, 
				_configuration.VoltsMinVal, 
				_configuration.VoltsMinAlarmType.Value, 
				_configuration.VoltsMinAlarmFileName, 
				_configuration.VoltsMinAlarmFrequency.Value, 
				_configuration.VoltsMinAlarmDict, 
				sensorEnable, " Min", 
				_selectedModel, 
				events_deleted);
        }

        // Cleared maximum removes only the GreaterThen warning on the shared voltage attribute.
        if (maxVoltageIsEmpty)
        {
			var telemetryWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.a072_Volts000to005, CompareableState.GreaterThen);
			if (telemetryWarning != null)
				_selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
			_configuration.VoltsMaxVal = float.MaxValue;
        }
        else
        {
            _configuration.VoltsMaxVal = ConfigureFragmentHelper.GetProperValue(_maxVoltControl.Value, false, UnitType.Voltage);
            _configuration.VoltsMaxAlarmType = _maxVoltControl.AlarmType;
            _configuration.VoltsMaxAlarmFileName = _maxVoltControl.Macro;
            _configuration.VoltsMaxAlarmDict.IContentDict = _maxVoltControl.ContentDictionary;
            _configuration.VoltsMaxAlarmFrequency = _maxVoltControl.Frequency;
			ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.a072_Volts000to005, CompareableState.GreaterThen, 
				_configuration.VoltsMaxVal, 
				_configuration.VoltsMaxAlarmType.Value, 
				_configuration.VoltsMaxAlarmFileName, 
				_configuration.VoltsMaxAlarmFrequency.Value, 
				_configuration.VoltsMaxAlarmDict, 
				sensorEnable, " Max", 
				_selectedModel, 
				events_deleted);
        }

        // Imbalance is a GreaterThen maximum; a cleared field removes its warning and stores
        // float.MaxValue.
        if (imbalanceIsEmpty)
        {
			var telemetryWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.a074_ImbalanceVoltageOrMah, CompareableState.GreaterThen);
			if (telemetryWarning != null)
				_selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
			_configuration.ImbalanceMaxVal = float.MaxValue;
        }
        else
        {
            _configuration.ImbalanceMaxVal = ConfigureFragmentHelper.GetProperValue(_imbalanceControl.Value, false, UnitType.Voltage);
            _configuration.ImbalanceMaxAlarmType = _imbalanceControl.AlarmType;
            _configuration.ImbalanceMaxAlarmFileName = _imbalanceControl.Macro;
            _configuration.ImbalanceMaxAlarmDict.IContentDict = _imbalanceControl.ContentDictionary;
            _configuration.ImbalanceMaxAlarmFrequency = _imbalanceControl.Frequency;
			ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.a074_ImbalanceVoltageOrMah, CompareableState.GreaterThen, 
				_configuration.ImbalanceMaxVal, 
				_configuration.ImbalanceMaxAlarmType.Value, 
				_configuration.ImbalanceMaxAlarmFileName, 
				_configuration.ImbalanceMaxAlarmFrequency.Value, 
				_configuration.ImbalanceMaxAlarmDict, 
				sensorEnable, " Max", 
				_selectedModel, 
				events_deleted);
        }

        // Last threshold: the empty case returns at once and the filled case below runs otherwise,
        // so both paths end the method.
        if (maxTempIsEmpty)
        {
			var telemetryWarning = ConfigureFragmentHelper.FindWarning(TeleAttributes.a073_CurrentOrTemperature, CompareableState.GreaterThen);
			if (telemetryWarning != null)
				_selectedModel.AudioEvent.TelemetryWarnings.Remove(telemetryWarning);
			_configuration.TempMaxVal = float.MaxValue;
            return;
        }
        // Temperature is converted with UnitType.Temperature, unlike the three voltage-unit
        // thresholds above.
        _configuration.TempMaxVal = ConfigureFragmentHelper.GetProperValue(_maxTempControl.Value, false, UnitType.Temperature);
        _configuration.TempMaxAlarmType = _maxTempControl.AlarmType;
        _configuration.TempMaxAlarmFileName = _maxTempControl.Macro;
        _configuration.TempMaxAlarmDict.IContentDict = _maxTempControl.ContentDictionary;
        _configuration.TempMaxAlarmFrequency = _maxTempControl.Frequency;
		ConfigureFragmentHelper.ConfigureWarning(TeleAttributes.a073_CurrentOrTemperature, CompareableState.GreaterThen, 
			_configuration.TempMaxVal,
			_configuration.TempMaxAlarmType.Value, 
			_configuration.TempMaxAlarmFileName,
			_configuration.TempMaxAlarmFrequency.Value,
			_configuration.TempMaxAlarmDict,
			sensorEnable, " Max",
			_selectedModel,
			events_deleted);
    }

	/// <summary>
	/// Builds warnings from stored values for all four thresholds when Display is true; with
	/// Display false it does nothing.
	/// </summary>
	public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
	{
		// Inside the branch this equals !IsFromAutoConfig: an auto-config call with Display true
		// passes false to all four calls, while any other call passes true.
		var isEvent = !IsFromAutoConfig && _configuration.Display;
		if(_configuration.Display)
		{
			ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.a072_Volts000to005, CompareableState.LessThen,
				_configuration.VoltsMinVal,
				_configuration.VoltsMinAlarmType.Value,
				_configuration.VoltsMinAlarmFileName,
				_configuration.VoltsMinAlarmFrequency.Value,
				isEvent, " Min",
				_selectedModel,
				events_deleted);

			ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.a072_Volts000to005, CompareableState.GreaterThen,
				_configuration.VoltsMaxVal,
				_configuration.VoltsMaxAlarmType.Value,
				_configuration.VoltsMaxAlarmFileName,
				_configuration.VoltsMaxAlarmFrequency.Value,
				isEvent, " Max",
				_selectedModel,
				events_deleted);

			ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.a074_ImbalanceVoltageOrMah, CompareableState.GreaterThen,
				_configuration.ImbalanceMaxVal,
				_configuration.ImbalanceMaxAlarmType.Value,
				_configuration.ImbalanceMaxAlarmFileName,
				_configuration.ImbalanceMaxAlarmFrequency.Value,
				isEvent, " Max",
				_selectedModel,
				events_deleted);

			ConfigureFragmentHelper.CreateTelemetryWarning(TeleAttributes.a073_CurrentOrTemperature, CompareableState.GreaterThen,
				_configuration.TempMaxVal,
				_configuration.TempMaxAlarmType.Value,
				_configuration.TempMaxAlarmFileName,
				_configuration.TempMaxAlarmFrequency.Value,
				isEvent, " Max",
				_selectedModel,
				events_deleted);
		}

	}

	/// <summary>
	/// Forwards isChecked, remove and the events list once per threshold; both voltage calls use
	/// the same attribute and differ only in comparison.
	/// </summary>
	public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
	{
		ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.a072_Volts000to005, CompareableState.LessThen, isChecked, remove, _selectedModel, events);
		ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.a072_Volts000to005, CompareableState.GreaterThen, isChecked, remove, _selectedModel, events);
		ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.a074_ImbalanceVoltageOrMah, CompareableState.GreaterThen, isChecked, remove, _selectedModel, events);
		ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.a073_CurrentOrTemperature, CompareableState.GreaterThen, isChecked, remove, _selectedModel, events);
	}
}
