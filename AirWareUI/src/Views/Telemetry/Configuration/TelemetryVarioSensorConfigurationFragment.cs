/*
 * Lets the user edit a vario sensor's lift and sink report thresholds, report delay, graph width
 * and triggering switch, then stores them back into the configuration. OnCreateView finds the
 * controls and fills both spinners with their options before SetWarningModelValues selects stored
 * values in them. Configure copies the controls back into the configuration but builds no warning
 * itself. SetDisplayValue updates the lift/sink rate warnings for both Min and Max, and OnDestroy
 * unsubscribes the switch selector's switch event.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using Shared.StorageModels.Telemetry.Configuration;
using AirWare.UI.Util;
using AirWare.UI.Views.Telemetry;
using IXInterface.Constants;
using ModelLib.Audio_Events;
using System.Linq;
using AirWare.UI.Views.Audio_Events;
using UseCases;

namespace AirWare.UI.Views.Telemetry.Configuration
{
    internal class TelemetryVarioSensorConfigurationFragment : TelemetryConfigurationFragment
    {

        /// <summary>
        /// The configuration being edited, also exposed through Configuration. It is written by
        /// Configure and, for the triggering switch only, by SetWarningModelValues.
        /// </summary>
        private readonly VarioSensorConfiguration _configuration;
        public SwitchSelectorControl _switchSelector;       
        public AirWareSpinner _reportDelaySpinner;
        public AirWareSpinner _graphWidthSpinner;
        public NumberTextEdit _liftReportControl;
        public NumberTextEdit _sinkReportControl;
        TextView _liftUnit;        
        TextView _sinkUnit;
        ModelLib.GenericModel.Model _selectedModel;
        public override ITelemetrySensorConfiguration Configuration => _configuration;

        public TelemetryVarioSensorConfigurationFragment(VarioSensorConfiguration configuration) : base() {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            var view = inflater.Inflate(Resource.Layout.TelemetryVarioSensorConfigurationFragment, container, false);
            FindControls(view);
            InitializeSpinner();            
            SetWarningModelValues();

            return view;
        }

        private void FindControls(View view) {
            _switchSelector = view.FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelector);
            _liftReportControl = view.FindViewById<NumberTextEdit>(Resource.Id.editTextLiftReport);
            _sinkReportControl = view.FindViewById<NumberTextEdit>(Resource.Id.editTextSinkReport);            
            _liftUnit = view.FindViewById<TextView>(Resource.Id.LiftUnit);
            _sinkUnit = view.FindViewById<TextView>(Resource.Id.SinkUnit);
            _reportDelaySpinner = (AirWareSpinner)view.FindViewById(Resource.Id.telemetryRptDelayAirWareSpinner);
            _reportDelaySpinner.Title = Resources.GetString(Resource.String.Warning_Reports);
            _reportDelaySpinner.HelperText = Resources.GetString(Resource.String.Warning_SubTitle);
            _graphWidthSpinner = (AirWareSpinner)view.FindViewById(Resource.Id.telemetryGrapthWidthAirWareSpinner);            
            _graphWidthSpinner.Title = Resources.GetString(Resource.String.Warning_Reports);
            _graphWidthSpinner.HelperText = Resources.GetString(Resource.String.Warning_SubTitle);                   

        }

        /// <summary>
        /// Loads the configuration into the controls. A lift or sink value that Utils.IsNoData
        /// flags is shown as 0; any other value is converted for display with the true flag, the
        /// reverse of the false flag used in Configure.
        /// </summary>
        private void SetWarningModelValues() {

            _liftUnit.Text = ConfigureFragmentHelper.GetUnitLabel(UnitType.LiftSinkOption);
            _sinkUnit.Text = ConfigureFragmentHelper.GetUnitLabel(UnitType.LiftSinkOption);
            _sinkReportControl.Value = Utils.IsNoData(_configuration.SinkReport) ? 0.0f : ConfigureFragmentHelper.GetProperValue(_configuration.SinkReport, true, UnitType.LiftSinkOption);
            _liftReportControl.Value = Utils.IsNoData(_configuration.LiftReport) ? 0.0f : ConfigureFragmentHelper.GetProperValue(_configuration.LiftReport, true, UnitType.LiftSinkOption);

            _reportDelaySpinner.SetSelectedItem(_configuration.ReportDelay.Value, true);
            // A stored graph width of 0 is selected as 1; a nonzero width such as 3 is selected as
            // it is.
            _graphWidthSpinner.SetSelectedItem(_configuration.GraphWidth.Value == 0 ? 1 : _configuration.GraphWidth.Value, true);

            // SetSelectedSwitch returns the switch it actually selected. If that differs from the
            // stored switch, the stored value is brought in line so a later Configure saves the
            // same switch. If selection throws, the switch falls back to aileron and is selected
            // again inside the catch, so an exception from that second call is not caught.
            try {
                DEVID selectedSwitch = this._switchSelector.SetSelectedSwitch(_configuration.TriggeringSwitch);
                if (selectedSwitch != _configuration.TriggeringSwitch) {
                    _configuration.TriggeringSwitch = selectedSwitch;
                }
            }
            catch (Exception) {
                this._configuration.TriggeringSwitch = DEVID.DEVID_AILERON;
                this._switchSelector.SetSelectedSwitch(this._configuration.TriggeringSwitch);
            }

            // Stored active positions replace the control's positions only when they are present;
            // with null, the control keeps the positions it already has.
            if (_configuration.SwitchActivePositions != null) {
                this._switchSelector.ActivePositions = _configuration.SwitchActivePositions;
            }
        }

        /// <summary>
        /// Report delay labels map to codes 0 to 6 in list order, with Inhibit as 0, and Configure
        /// saves the selected item back into ReportDelay. The graph width options come from
        /// CommonProperty.
        /// </summary>
        private void InitializeSpinner() {
            var repotDelaydictionary = new Dictionary<string, int>
              {
                    { "Inhibit", 0 },
                    { "1/4 sec", 1 },
                    { "1/2 sec", 2 },
                    { "1 sec", 3 },
                    { "1.5 sec", 4 },
                    { "2 sec", 5 },
                    { "3 sec", 6 }
                };

            _reportDelaySpinner.SetOptions(repotDelaydictionary, true);           
            _graphWidthSpinner.SetOptions(CommonProperty.GetWarningOptions(this.Resources), true);
        }

        /// <summary>
        /// The null-conditional covers a fragment whose view was never created, where the selector
        /// field is still null.
        /// </summary>
        public override void OnDestroy() {
            base.OnDestroy();
            _switchSelector?.UnsubscribeSwitchEvent();
        }

        /// <summary>
        /// A blank lift field stores float.MaxValue and a blank sink field stores float.MinValue.
        /// Filled fields are converted back with the false flag. Spinner selections and the
        /// selector's switch and active positions are copied every time, whether or not the text
        /// fields are blank.
        /// </summary>
        public override void Configure(bool sensorEnable, List<int> events_deleted) {

            var isImperial = TelemetryHandler.GetInstance().Unit_System >= 2;
            if (!string.IsNullOrWhiteSpace(_liftReportControl.Text)) {
                _configuration.LiftReport = ConfigureFragmentHelper.GetProperValue(_liftReportControl.Value, false, UnitType.LiftSinkOption);
            }
            else {
                _configuration.LiftReport = float.MaxValue;
            }
            if (!string.IsNullOrWhiteSpace(_sinkReportControl.Text)) {
                _configuration.SinkReport = ConfigureFragmentHelper.GetProperValue(_sinkReportControl.Value, false, UnitType.LiftSinkOption);
            }
            else {
                _configuration.SinkReport = float.MinValue;
            }            

            _configuration.ReportDelay = _reportDelaySpinner.SelectedItem;
            _configuration.GraphWidth = _graphWidthSpinner.SelectedItem;
            _configuration.TriggeringSwitch = _switchSelector.SelectedSwitch;
            _configuration.SwitchActivePositions = _switchSelector.ActivePositions;
        }

        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false) {

        }

        /// <summary>
        /// Lift and sink share TeleAttributes.LiftSinkRate and are told apart only by Min and Max,
        /// so both get the same check state and remove flag.
        /// </summary>
        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events) {
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.LiftSinkRate, CompareableState.Min, isChecked, remove, _selectedModel, events);
            ConfigureFragmentHelper.SetDisplayValue(TeleAttributes.LiftSinkRate, CompareableState.Max, isChecked, remove, _selectedModel, events);
        }

    }
}
