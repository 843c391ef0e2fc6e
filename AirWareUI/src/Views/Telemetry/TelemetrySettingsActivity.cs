/*
 * Edits the selected model's telemetry display mode, unit system and priority-monitor flag, and
 * saves the model file after each change. OnCreate finds the controls, reads the model and sets
 * the switch, sets the spinner options and initial selections, and only then attaches the change
 * handlers. Stored keys that fall outside a spinner's range are reset to 0 and saved once.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using ModelLib.GenericModel;
using System.Collections.Generic;

namespace AirWare.UI.Views.Telemetry
{
    [Activity (ScreenOrientation=ScreenOrientation.Landscape, Exported = false)]
	public class TelemetrySettingsActivity : AirWareActivity
	{
        private AirWareSpinner _displaySpinner;
        private AirWareSpinner _unitsSpinner;
        private Android.Widget.Switch _priorityMonitorSwitch;
        private Model _selectedModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.TelemetrySettingsActivity);
            FindControls();
            GetSelectedModel();
            InitializeSpinner();
            RegisterEventHandlers();
        }

        private void GetSelectedModel()
        {
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            // The switch is set before its CheckedChange handler is attached, so this initial
            // value does not trigger a save.
            _priorityMonitorSwitch.Checked = _selectedModel.TelemetrySetting.PriorityMonitorEnable;
        }

        private void FindControls()
        {
            _displaySpinner = FindViewById<AirWareSpinner>(Resource.Id.DisplayAirWareSpinner);
            _unitsSpinner = FindViewById<AirWareSpinner>(Resource.Id.UnitsAirWareSpinner);
            _priorityMonitorSwitch = FindViewById<Android.Widget.Switch>(Resource.Id.PriorityMonitorSwitch);
        }

        private void InitializeSpinner()
        {
            var displaySpinnerOptions = new Dictionary<string, int>() { { Resources.GetString(Resource.String.Auto), 0 }, { Resources.GetString(Resource.String.Tele), 1 } };
            _displaySpinner.SetOptions(displaySpinnerOptions);

            // Unit option values are 1 and 2, but UnitKey is stored as value minus 1 (0 or 1) so
            // that it can serve directly as the spinner index.
            var unitsSpinnerOptions = new Dictionary<string, int>() { { Resources.GetString(Resource.String.US), 1 }, { Resources.GetString(Resource.String.Metric), 2 } };
            _unitsSpinner.SetOptions(unitsSpinnerOptions);

            var shouldUpdateModel = false;

            // A DisplayKey of, say, -1 or 2 falls outside the two options and is reset to 0, the
            // Auto entry.
            if (_selectedModel.TelemetrySetting.DisplayKey < 0 || _selectedModel.TelemetrySetting.DisplayKey >= displaySpinnerOptions.Count)
            {
                _selectedModel.TelemetrySetting.DisplayKey = 0;
                shouldUpdateModel = true;
            }

            _displaySpinner.SelectItemAtIndex(_selectedModel.TelemetrySetting.DisplayKey);

            // UnitKey is checked against the index range 0..1. An invalid key becomes 0, which is
            // US.
            if (_selectedModel.TelemetrySetting.UnitKey < 0 || _selectedModel.TelemetrySetting.UnitKey >= unitsSpinnerOptions.Count)
            {
                _selectedModel.TelemetrySetting.UnitKey = 0;
                shouldUpdateModel = true;
            }

            _unitsSpinner.SelectItemAtIndex(_selectedModel.TelemetrySetting.UnitKey);

            if (shouldUpdateModel)
            {
                // Saves only when a stored key had to be repaired.
                Utils.HandleUpdateModelFile(this, _selectedModel);
            }
        }

        private void RegisterEventHandlers()
        {
            _displaySpinner.ItemSelected += (object sender, KeyValuePair<string, int> args) =>
            {
                // DisplayKey is both the option value and the spinner index, because the display
                // values start at 0.
                _selectedModel.TelemetrySetting.DisplayKey = args.Value; // Display Key
                _selectedModel.TelemetrySetting.DisplayValue = args.Key; // Display Value
                Utils.HandleUpdateModelFile(this, _selectedModel);
            };

            _unitsSpinner.ItemSelected += (object sender, KeyValuePair<string, int> args) =>
            {
                // For example, selecting Metric (value 2) stores UnitKey 1. The line below then
                // sets Unit_System to 2 again, so the handler always receives the option values 1
                // or 2.
                _selectedModel.TelemetrySetting.UnitKey = args.Value - 1; // Unit Key
                _selectedModel.TelemetrySetting.UnitValue = args.Key; // Unit Value
                TelemetryHandler.GetInstance().Unit_System = (byte)(_selectedModel.TelemetrySetting.UnitKey + 1);
                Utils.HandleUpdateModelFile(this, _selectedModel);
            };
            
            _priorityMonitorSwitch.CheckedChange += (object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs args) =>
            {
                // Reads the switch itself rather than the event args. Each toggle saves the model
                // immediately.
                _selectedModel.TelemetrySetting.PriorityMonitorEnable = _priorityMonitorSwitch.Checked;
                Utils.HandleUpdateModelFile(this, _selectedModel);
            };            
        }
    }
}
