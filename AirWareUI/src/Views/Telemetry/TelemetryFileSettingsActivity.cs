/*
 * Edits the selected model's telemetry file-logging settings: the mode, the file name and folder,
 * the trigger switch and its positions, the one-time and stick-input flags, and the over/under
 * start threshold. OnCreate finds the controls, attaches handlers, loads the configuration
 * (creating an empty one if none exists) and then fills the controls. _initializationComplete
 * makes the mode spinner ignore selections fired during that fill. Some handlers write into the
 * configuration at once. The switch source, start event, threshold, path and name are copied in
 * OnDestroy, just before the model file is saved. The threshold appears on one of two seek bars, a
 * normal scale or a throttle scale, chosen by whether the trigger switch counts as throttle.
 */
using System;
using System.Collections.Generic;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Constants;
using ModelLib.GenericModel;
using Shared;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Telemetry
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    internal class TelemetryFileSettingsActivity : AirWareActivity
    {
        #region Controls

        private Button _buttonFilePath;
        private LinearLayout _textFilePathLayout;
        private TextView _textFilePath;
        private AirWareSpinner _modeSpinner;
        private LinearLayout _allControls;
        private EditText _fileNameControl;
        private SwitchSelectorControl _switchSelector;
        private Switch _oneTimeSwitch;
        private Switch _inputDataSwitch;
        private TelemetryConfiguration _fullTelemetryConfiguration;
        private LinearLayout _analogUnderOverPercentageLayout;
        private AirWareSpinner _underOverSpinner;
        private SingleSettingRowSeekBar _normalTrigger;
        private SingleSettingRowSeekBar _throttleTrigger;

        #endregion Controls

        #region instance data

        private string _filePath;
        private bool _initializationComplete;
        /// <summary>
        /// Request code that lets OnRequestPermissionsResult recognise the storage permission
        /// request made by ShowFileChooser.
        /// </summary>
        private const int RequestExternalStorageId = 1;
        private const string storageWritePermission = Manifest.Permission.WriteExternalStorage;
        private const string storageReadPermission = Manifest.Permission.ReadExternalStorage;

        /// <summary>
        /// Reads through to the loaded configuration on every access. ReadTelemetryConfiguration
        /// must run before any handler uses it.
        /// </summary>
        private TelemetryFileLoggingConfiguration FileLoggingConfiguration
        {
            get { return _fullTelemetryConfiguration.FileLoggingConfiguration; }
        }

        /// <summary>
        /// Configured with a 0..100 from-range and a -100..100 to-range. Transform converts
        /// throttle-bar values to the normal scale and InvTransform converts them back, as used
        /// below.
        /// </summary>
        private ScaleMap _thrToNrmScaleMap = new ScaleMap { ToMax = 100, ToMin = -100, FromMax = 100, FromMin = 0 };

        #endregion instance data

        #region activity lifecycle

        protected override void OnCreate(Bundle savedInstanceState)
        {
            PreOnCreate();
            SetContentView(Resource.Layout.TelemetryFileSettingsActivity);
            base.OnCreate(savedInstanceState);
            // Returns before any control lookup. OnDestroy repeats this check so it never touches
            // unassigned controls.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            FindControls();
            InitializeObservers();
            ReadTelemetryConfiguration();
            SetInitialControlStates();
            // Set last so that OnModeItemSelected ignores the spinner selection made inside
            // SetInitialControlStates.
            _initializationComplete = true;
        }

        private void SetInitialControlStates()
        {
            // The option values 0, 1 and 2 are the numbers OnModeItemSelected maps to AutoLog,
            // DataLog and FileReplay.
            var modeSpinnerOptions = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.Auto), 0 },
                { Resources.GetString(Resource.String.AirWare_82797_103813), 1 },
                { Resources.GetString(Resource.String.AirWare_3345_11261), 2 }
            };

            _modeSpinner.SetOptions(modeSpinnerOptions);
            // The detailed controls are shown only in DataLog mode and are hidden for the other
            // modes.
            SetControlVisibility(FileLoggingConfiguration.Mode == TelemLogMode.DataLog);
            _modeSpinner.SetSelectedItem((int)FileLoggingConfiguration.Mode);
            _fileNameControl.Text = FileLoggingConfiguration.FileName;
            _switchSelector.SetSelectedSwitch(FileLoggingConfiguration.SwitchSource);
            _switchSelector.ActivePositions = FileLoggingConfiguration.TriggeringPositions;
            _oneTimeSwitch.Checked = FileLoggingConfiguration.OneTime;
            _inputDataSwitch.Checked = FileLoggingConfiguration.LogStickInput;

            // A StartEvent of 1 selects Over. Any other stored value, for example 0 or 2, selects
            // Under.
            _underOverSpinner.SetSelectedItem(FileLoggingConfiguration.StartEvent == 1 ? 1 : 0);
            // Fills both seek bars from the stored value, whichever one is currently visible.
            SetTriggerThreshold(FileLoggingConfiguration.StartThreshold);

            // A null or empty stored path falls back to Globals.DownloadsPath. That value is also
            // put in _filePath, so OnDestroy saves the default as the path.
            if (string.IsNullOrEmpty(FileLoggingConfiguration.FilePath))
            {
                _textFilePath.Text = Resources.GetString(Resource.String.File_Path) + " " + Globals.DownloadsPath;
                _filePath = Globals.DownloadsPath;
            }
            else
            {
                _textFilePath.Text = Resources.GetString(Resource.String.File_Path) + " " + FileLoggingConfiguration.FilePath;
                _filePath = FileLoggingConfiguration.FilePath;
            }
        }

        #endregion activity lifecycle

        #region event handlers

        private void ShowFileChooser()
        {
            // On API 23 and above, both storage permissions must already be granted. Otherwise
            // both are requested and the chooser opens later from OnRequestPermissionsResult.
            // Below API 23 the chooser opens directly.
            if ((int)Build.VERSION.SdkInt >= 23 && !(CheckSelfPermission(storageReadPermission) == Permission.Granted && CheckSelfPermission(storageWritePermission) == Permission.Granted))
            {
                RequestPermissions(new[] { storageWritePermission, storageReadPermission }, RequestExternalStorageId);
            }
            else
            {
                HandleShowFileChooser();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Only the first result is checked, which belongs to the write permission because it
            // was requested first. If it is denied, nothing opens.
            if (requestCode == RequestExternalStorageId && grantResults.Length > 0 && grantResults[0] == Permission.Granted)
            {
                HandleShowFileChooser();
            }
        }

        private void HandleShowFileChooser()
        {
            var ft = FragmentManager;
            // The picker runs in directory mode, so the result is a folder rather than a file.
            var filePickerFragment = new PathSelectorFragment(null, null, FilePickerMode.Directory, "");

            filePickerFragment.isTelemetryLogActivity = true;
            filePickerFragment.FileSelected += (sender, path) =>
            {
                _textFilePath.Text = Resources.GetString(Resource.String.File_Path) + path;
                // The chosen folder is kept in _filePath and reaches the configuration only in
                // OnDestroy.
                _filePath = path;
                filePickerFragment.Dismiss();
            };
            filePickerFragment.Cancel += (sender) =>
            {
                filePickerFragment.Dismiss();
            };
            filePickerFragment.Show(ft, "FilePicker");
        }

        private void SetTriggerThreshold(short threshold)
        {
            // The stored threshold is a position value. It is converted to a percent for the
            // normal bar, and that percent is passed through InvTransform for the throttle bar.
            var normalized = MathUtils.PositionToPercent(threshold);
            _normalTrigger.FirstValue = normalized;
            _throttleTrigger.FirstValue = _thrToNrmScaleMap.InvTransform(normalized);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            // The values below were not written by event handlers, so they are copied here.
            // WriteTelemetryConfiguration then saves the whole model.
            if (FileLoggingConfiguration != null)
            {
                FileLoggingConfiguration.SwitchSource = _switchSelector.SelectedSwitch;
                // Reads the option value: 1 for Over, 0 for Under, the same encoding
                // SetInitialControlStates reads back.
                FileLoggingConfiguration.StartEvent = (byte)_underOverSpinner.SelectedItem.Value;
                FileLoggingConfiguration.StartThreshold = GetTrimmerThreshold();
                FileLoggingConfiguration.FilePath = _filePath;
                FileLoggingConfiguration.FileName = _fileNameControl.Text;
            }
            WriteTelemetryConfiguration();
            // Unsubscribed after the switch selection has been read and saved.
            _switchSelector?.UnsubscribeSwitchEvent();
        }

        #endregion event handlers

        #region setup

        private void FindControls()
        {
            _buttonFilePath = FindViewById<Button>(Resource.Id.ButtonFilePath);
            _textFilePathLayout = FindViewById<LinearLayout>(Resource.Id.TextFilePathLayout);
            _textFilePathLayout.Visibility = ViewStates.Gone;
            _textFilePath = FindViewById<TextView>(Resource.Id.TextFilePath);
            _modeSpinner = FindViewById<AirWareSpinner>(Resource.Id.ModeSpinner);
            _allControls = FindViewById<LinearLayout>(Resource.Id.TelemetryFileSettingControls);
            _fileNameControl = FindViewById<EditText>(Resource.Id.FileName);
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelectorControl);
            _oneTimeSwitch = FindViewById<Switch>(Resource.Id.OneTimeSwitch);
            _inputDataSwitch = FindViewById<Switch>(Resource.Id.InputDataSwitch);
            _analogUnderOverPercentageLayout = FindViewById<LinearLayout>(Resource.Id.AnalogOverUnder);

            _fileNameControl.EditorAction += (sender, e) =>
            {
                if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
                {
                    // The file name is stored when the keyboard Done action fires, and again in
                    // OnDestroy. Handled stays false so the default Done behaviour still runs.
                    FileLoggingConfiguration.FileName = _fileNameControl.Text;
                    e.Handled = false;
                }
                else
                {
                    e.Handled = false;
                }
            };

            _underOverSpinner = FindViewById<AirWareSpinner>(Resource.Id.UnderOverSpinner);
            _underOverSpinner.Title = Resources.GetString(Resource.String.Over_Under);
            _underOverSpinner.HelperText = Resources.GetString(Resource.String.Spinner_Helper_Text);
            // Over maps to 1 and Under to 0, matching the StartEvent encoding.
            _underOverSpinner.SetOptions(new Dictionary<string, int> { { "Over", 1 }, { "Under", 0 } });

            _normalTrigger = FindViewById<SingleSettingRowSeekBar>(Resource.Id.TimerNormalTriggerSeekBar);
            _throttleTrigger = FindViewById<SingleSettingRowSeekBar>(Resource.Id.TimerThrottleTriggerSeekBar);

            // The OK handlers do nothing. The bar values are read from FirstValue when the screen
            // is destroyed.
            _normalTrigger.OkClicked += (object sender, EventArgs args) => { };
            // Reset restores -50 on the normal bar and 25 on the throttle bar.
            _normalTrigger.ResetClicked += (object sender, EventArgs args) => { _normalTrigger.FirstValue = -50; };

            _throttleTrigger.OkClicked += (object sender, EventArgs args) => { };
            _throttleTrigger.ResetClicked += (object sender, EventArgs args) => { _throttleTrigger.FirstValue = 25; };

            _buttonFilePath.Click += _buttonFilePath_Click;
        }

        private void _buttonFilePath_Click(object sender, EventArgs e)
        {
            ShowFileChooser();
        }

        /// <summary>
        /// Reverses SetTriggerThreshold. It reads the bar that matches the current switch, converts
        /// a throttle value to the normal scale with Transform, and then converts the percent to a
        /// position.
        /// </summary>
        private short GetTrimmerThreshold()
        {
            short percentage;
            if (IsThrottle(_switchSelector.SelectedSwitch))
            {
                percentage = (short)_thrToNrmScaleMap.Transform(_throttleTrigger.FirstValue);
            }
            else
            {
                percentage = (short)_normalTrigger.FirstValue;
            }

            return (short)MathUtils.PercentToPosition(percentage);
        }

        private void InitializeObservers()
        {
            _modeSpinner.ItemSelected += OnModeItemSelected;
            _oneTimeSwitch.CheckedChange += OnOneTimeSwitch;
            _inputDataSwitch.CheckedChange += OnInputDataSwitch;
            _switchSelector.SelectedSwitchChanged += OnTriggerSwitchChanged;
            _switchSelector.ActivePositionsChanged += OnTriggerPositionsChanged;
        }

        private void OnModeItemSelected(object sender, KeyValuePair<string, int> e)
        {
            // Skips selections fired while the controls are first being filled, so loading does
            // not rewrite Mode or Enabled.
            if (!_initializationComplete)
            {
                return;
            }
            TelemLogMode telemetryLoggingMode;
            if (e.Value == 0)
            {
                telemetryLoggingMode = TelemLogMode.AutoLog;
            }
            else if (e.Value == 1)
            {
                telemetryLoggingMode = TelemLogMode.DataLog;
            }
            else
            {
                telemetryLoggingMode = TelemLogMode.FileReplay;
            }

            FileLoggingConfiguration.Mode = telemetryLoggingMode;
            // Enabled is true only in DataLog. AutoLog and FileReplay both clear it.
            FileLoggingConfiguration.Enabled = telemetryLoggingMode == TelemLogMode.DataLog;
            SetControlVisibility(telemetryLoggingMode == TelemLogMode.DataLog);
        }

        private void SetControlVisibility(bool shouldBeVisibile)
        {
            if (shouldBeVisibile)
            {
                ShowAllControls();
            }
            else
            {
                HideAllButEnabledControl();
            }
        }

        private void OnOneTimeSwitch(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            FileLoggingConfiguration.OneTime = e.IsChecked;
        }

        private void OnInputDataSwitch(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            FileLoggingConfiguration.LogStickInput = e.IsChecked;
        }

        private void OnTriggerSwitchChanged(object sender, EventArgs e)
        {
            // Analog inputs show the over/under and threshold area and hide the position
            // selectors. Other switches show the positions instead.
            _analogUnderOverPercentageLayout.Visibility = IsAnalogInput(_switchSelector.SelectedSwitch) ? ViewStates.Visible : ViewStates.Gone;
            _switchSelector.SetActivePositionVisibility(!IsAnalogInput(_switchSelector.SelectedSwitch));

            // SwitchSource still holds the previous switch here; it is updated below once the
            // threshold has been carried across.
            var previousValue = FileLoggingConfiguration.SwitchSource;
            var newValue = _switchSelector.SelectedSwitch;

            // When the switch moves between a throttle and a non-throttle source, the current
            // threshold is converted to the other bar's scale. Between two sources of the same
            // kind, the value is kept as it is.
            if (previousValue != newValue)
            {
                if (IsThrottle(previousValue) && !IsThrottle(newValue))
                {
                    _normalTrigger.FirstValue = _thrToNrmScaleMap.Transform(_throttleTrigger.FirstValue);
                }
                else if (IsThrottle(newValue) && !IsThrottle(previousValue))
                {
                    _throttleTrigger.FirstValue = _thrToNrmScaleMap.InvTransform(_normalTrigger.FirstValue);
                }
                FileLoggingConfiguration.SwitchSource = newValue;
            }
            // Runs even when the switch did not change, so the visible bar always matches the
            // selected switch.
            UpdateTriggerThresholdVisibilty(newValue);
        }

        private void OnTriggerPositionsChanged(object sender, EventArgs e)
        {
            FileLoggingConfiguration.TriggeringPositions = _switchSelector.ActivePositions;
        }

        private void ShowAllControls()
        {
            _allControls.Visibility = ViewStates.Visible;
        }

        private void HideAllButEnabledControl()
        {
            _allControls.Visibility = ViewStates.Gone;
        }

        protected void ReadTelemetryConfiguration()
        {
            // Takes the model's own configuration object, so handler edits land directly in the
            // cached model that WriteTelemetryConfiguration saves.
            _fullTelemetryConfiguration = Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration;
            if (_fullTelemetryConfiguration.FileLoggingConfiguration == null)
            {
                // Creates a default so that FileLoggingConfiguration is never null for the control
                // setup and handlers that follow.
                _fullTelemetryConfiguration.FileLoggingConfiguration = new TelemetryFileLoggingConfiguration();
            }
        }

        private void WriteTelemetryConfiguration()
        {
            if (Globals.GlobalModelCache != null)
            {
                var model = Globals.GlobalModelCache.getSelectedModel();
                Utils.HandleUpdateModelFile(this, model);
            }
        }

        #endregion setup

        /// <summary>
        /// Counts stick, knob, slider and throttle-output sources as analog inputs.
        /// </summary>
        private bool IsAnalogInput(DEVID id)
        {
            return SwitchSelectorData.IsStickKnobSlider(id) || SwitchSelectorData.IsThrottleOut(id);
        }

        private void UpdateTriggerThresholdVisibilty(DEVID id)
        {
            var isThrottle = IsThrottle(id);

            _normalTrigger.Visibility = isThrottle ? ViewStates.Gone : ViewStates.Visible;
            _throttleTrigger.Visibility = isThrottle ? ViewStates.Visible : ViewStates.Gone;
        }

        private bool IsThrottle(DEVID id)
        {
            // Exactly these two device IDs use the throttle scale. Every other source uses the
            // normal bar.
            return id == DEVID.DEVID_LTHR || id == DEVID.DEVID_DIN1;
        }
    }
}
