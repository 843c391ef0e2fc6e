/*
 * Lets the user edit the selected model's lap-timer settings and writes them back to the model
 * held in Globals.GlobalModelCache. OnCreate inflates the layout, looks up the views, fills both
 * spinners, copies the stored lap timer into the controls, and only then attaches the change
 * handlers. Because the handlers are attached last, the values set while loading never reach them.
 * Each later change first calls Util.LapTimerUtils.ResetLaptimer. Telemetry and switch changes
 * save the whole form at once and refresh TelemetryLapTimerFragment; other edits are saved in
 * OnPause. The telemetry and mode choices decide which rows are shown, and the same visibility
 * rules are kept in both the telemetry handler and LoadLapTimer.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.Controls;
using System;
using System.Collections.Generic;
using static ModelLib.GenericModel.LapTimer;
using IXInterface;
using IXInterface.Constants;
using Android.Views.InputMethods;
using ModelLib.GenericModel;
using AirWare.UI.Views.Telemetry;
using Android.Views;
using Android.Text;
using AirWare.UI.BaseClass;
using AirWare.UI.Views.Telemetry.Dashboard;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class ModelAdjustLapTimerActivity : AirWareActivity
    {
        #region Private fields

        AirWareSpinner _spinnerMode, _spinnerTelemetry;
        Button _lapTimerConfigureButton;
        SwitchSelectorControl _switchSelector;
        Switch _switchEnabled;
        /// <summary>
        /// _linearLayoutStopWatch and linearLayoutStopWatch are both found from
        /// Resource.Id.linearLayoutStopWatch, so they refer to the same view; the telemetry
        /// branches use either name.
        /// </summary>
        LinearLayout _linearLayoutCountDown, _linearLayoutStopWatch, _linearLayoutSwitch, linearLayoutSecondRow, linearLayoutStopWatch;
        HorizontalRuleControl _horizontalcontrolMode, _horizontalcontrolSwitch;
        LinearLayout _lnrLapTimer;
        EditTextWithIcon _fileNameEditText, _maxLapEditText;
        ExpandableSettingRowSeekBar _countdownMinutes, _countdownSeconds;
        /// <summary>
        /// Read once in OnCreate from Globals.CPCache; IsSail compares against it to decide whether
        /// the switch selector needs sail-specific label text.
        /// </summary>
        public ModelType AircraftType;
        /// <summary>
        /// Holds the file-saver flag that SaveLapTimer copies into IsFileSaverEnanled and
        /// LoadLapTimer restores.
        /// </summary>
        Switch FileSaverSwitch;
        #endregion
        #region Private Methods

        protected override void OnCreate(Bundle savedInstanceState)
        { 
            base.OnCreate(savedInstanceState);
            // If the splash has not run, the method returns before SetContentView, so every view
            // field stays null; OnPause and OnDestroy check for this.
            if (Globals.IsSplashStarted == false)
            {
                return;
            }
            // The order below matters: FindControls must run before the spinners are filled,
            // LoadLapTimer needs the filled spinners, and UpdateSwitchSelectorText reads the
            // switch that LoadLapTimer selects.
            SetContentView(Resource.Layout.ModelAdjustLapTimerActivity);
            AircraftType = Globals.CPCache.AircraftType;
            FindControls();
            InitializeSpinner();
            LoadLapTimer();
            UpdateSwitchSelectorText();
            // Handlers are attached after loading, so the values set by LoadLapTimer do not
            // trigger resets or saves in these handlers.
            SetHandler();
        }

        private void UpdateSwitchSelectorText()
        {
            // Only a sail model with DYNAMIC_VARIABLE_2 selected gets the alternate label; in
            // every other case the selector keeps its current text.
            if (IsSail() && _switchSelector.SelectedSwitch == DEVID.DYNAMIC_VARIABLE_2)
            {
                _switchSelector.UpdateLableTextForSail();
            }
        }

        private bool IsSail()
        {
            return (AircraftType == ModelType.SAIL);
        }
        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Leaving the screen resets the running lap timer and saves the form into the cached
            // model. The null check skips saving when OnCreate returned early and no controls were
            // found.
            Util.LapTimerUtils.ResetLaptimer();

            if (_spinnerMode != null)
                SaveLapTimer();
        }
        private void FindControls()
        {
            linearLayoutSecondRow = FindViewById<LinearLayout>(Resource.Id.linearLayoutSecondRow);
            linearLayoutStopWatch = FindViewById<LinearLayout>(Resource.Id.linearLayoutStopWatch);
            _spinnerMode = FindViewById<AirWareSpinner>(Resource.Id.ModeSpinner);
            _spinnerMode.Title = Resources.GetString(Resource.String.Mode);
            _spinnerTelemetry = FindViewById<AirWareSpinner>(Resource.Id.TelemetrySpinner);
            _spinnerTelemetry.Title = Resources.GetString(Resource.String.AirWare_16117_11900);
            _lapTimerConfigureButton = FindViewById<Button>(Resource.Id.LapTimerConfigureButton);
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelector);
            _switchEnabled = FindViewById<Switch>(Resource.Id.SwitchEnabled);
            _linearLayoutCountDown = FindViewById<LinearLayout>(Resource.Id.linearLayoutCountDown);
            _linearLayoutStopWatch = FindViewById<LinearLayout>(Resource.Id.linearLayoutStopWatch);
            _horizontalcontrolMode = FindViewById<HorizontalRuleControl>(Resource.Id.horizontalcontrolMode);
            _lnrLapTimer = FindViewById<LinearLayout>(Resource.Id.lnrLapTimer);
            _linearLayoutSwitch = FindViewById<LinearLayout>(Resource.Id.linearLayoutSwitch);
            _horizontalcontrolSwitch = FindViewById<HorizontalRuleControl>(Resource.Id.horizontalcontrolSwitch);
            _fileNameEditText = FindViewById<EditTextWithIcon>(Resource.Id.FileNameEditText);
            // Caps the log file name at 12 characters before it reaches SaveLapTimer.
            _fileNameEditText.SetMaxLength(12);

            _countdownMinutes = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.TimeMinSeekBar);
            _countdownSeconds = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.TimeSecSeekBar);
            _maxLapEditText = FindViewById<EditTextWithIcon>(Resource.Id.MaxLapEditText);
            FileSaverSwitch = FindViewById< Switch>(Resource.Id.EnableDisableSwitch);

            // The range filter limits typed values to 1 through 100, which keeps them within the
            // Int16 range used by Convert.ToInt16 in SaveLapTimer.
            _maxLapEditText.Number();
            (_maxLapEditText.EditText as TextView).SetFilters(new IInputFilter[] { new NumberKeyboardActivity.RangeInputFilter(1, 100) });
            (_maxLapEditText.EditText as TextView).EditorAction += (sender, e) =>
            {
                // Pressing Done resets the lap timer. Handled stays false in both branches, so the
                // editor's default action handling still runs.
                if (e.ActionId == ImeAction.Done)
                {
                    Util.LapTimerUtils.ResetLaptimer();
                    e.Handled = false;
                }
                else
                {
                    e.Handled = false;
                }
            };

        }

        private void InitializeSpinner()
        {
            // Labels map to the ModeData values stored in the model; the dictionary initializer
            // needs each label to be distinct.
            var modes = new Dictionary<string, int>{
                { Resources.GetString(Resource.String.AirWare_3347_11262), (int)ModeData.Stopwatch },
                { Resources.GetString(Resource.String.AirWare_3346_11260), (int)ModeData.Countdown }
               
            };
            _spinnerMode.SetOptions(modes, true);
            // Countdown is the starting choice, and LoadLapTimer replaces it with the stored mode.
            _spinnerMode.SetSelectedItem((int)ModeData.Countdown, true);

            // Each telemetry label maps to a TelemetryData value, which SaveLapTimer writes back
            // by casting SelectedItem.Value.
            var telemetry = new Dictionary<string, int>{
                { Resources.GetString(Resource.String.AirWare_16853_13370), (int)TelemetryData.LowAltitude },//Low Altitude
                { Resources.GetString(Resource.String.AirWare_31259_89218), (int)TelemetryData.Glider },//Glider
                { Resources.GetString(Resource.String.Untranslated_28), (int)TelemetryData.NoTelemetry },//No Telemetry
                { Resources.GetString(Resource.String.Manual), (int)TelemetryData.Manual},

            };
            _spinnerTelemetry.SetOptions(telemetry, true);
          
        }

        private void SetHandler()
        {
            _lapTimerConfigureButton.Click += (sender, args) =>
            {
                // Opens the separate lap-timer configuration screen; OnPause saves this form
                // before the other screen takes over.
                StartActivity(typeof(AirWare.UI.Views.Audio_Events.LapTimerActivity));
            };

            _spinnerTelemetry.ItemSelected += (sender, pair) =>
            {
                Util.LapTimerUtils.ResetLaptimer();
                // Low Altitude forces the flight-mode switch and hides the manual switch row,
                // while still showing the mode-dependent rows.
                if (_spinnerTelemetry.SelectedItem.Value == (int)TelemetryData.LowAltitude)
                {
                    _switchSelector.SetSelectedSwitch(DEVID.FLT_MODE); //set fltmode
                    _linearLayoutSwitch.Visibility = ViewStates.Gone;
                    linearLayoutSecondRow.Visibility = ViewStates.Visible;
                    // Stopwatch shows the stopwatch row, Countdown shows the countdown row, and
                    // any other mode hides both along with the mode rule.
                    if (_spinnerMode.SelectedItem.Value == (int)ModeData.Stopwatch)
                    {
                        _linearLayoutCountDown.Visibility = ViewStates.Gone;
                        _linearLayoutStopWatch.Visibility = ViewStates.Visible;
                        _horizontalcontrolMode.Visibility = ViewStates.Visible;
                    }
                    else if (_spinnerMode.SelectedItem.Value == (int)ModeData.Countdown)
                    {
                        _linearLayoutCountDown.Visibility = ViewStates.Visible;
                        _linearLayoutStopWatch.Visibility = ViewStates.Gone;
                        _horizontalcontrolMode.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        _linearLayoutCountDown.Visibility = ViewStates.Gone;
                        _linearLayoutStopWatch.Visibility = ViewStates.Gone;
                        _horizontalcontrolMode.Visibility = ViewStates.Gone;
                    }
                }
                else if (_spinnerTelemetry.SelectedItem.Value == (int)TelemetryData.Glider)
                {
                    _linearLayoutSwitch.Visibility = ViewStates.Gone;
                    _horizontalcontrolSwitch.Visibility = ViewStates.Gone;
                    linearLayoutSecondRow.Visibility = ViewStates.Gone;
                    linearLayoutStopWatch.Visibility = ViewStates.Gone;
                    _linearLayoutCountDown.Visibility = ViewStates.Gone;
                    _horizontalcontrolMode.Visibility = ViewStates.Gone;
                }
                else if (_spinnerTelemetry.SelectedItem.Value == (int)TelemetryData.NoTelemetry)
                {
                    _linearLayoutSwitch.Visibility = ViewStates.Gone;
                    _horizontalcontrolSwitch.Visibility = ViewStates.Gone;
                    linearLayoutSecondRow.Visibility = ViewStates.Gone;
                    linearLayoutStopWatch.Visibility = ViewStates.Gone;
                    _linearLayoutCountDown.Visibility = ViewStates.Gone;
                    _horizontalcontrolMode.Visibility = ViewStates.Gone;

                }
			
				else if (_spinnerTelemetry.SelectedItem.Value == (int)TelemetryData.Manual)
                {
                    _linearLayoutSwitch.Visibility = ViewStates.Visible;
                    _horizontalcontrolSwitch.Visibility = ViewStates.Visible;
                    linearLayoutSecondRow.Visibility = ViewStates.Visible;

                    if (_spinnerMode.SelectedItem.Value == (int)ModeData.Stopwatch)
                    {
                        _linearLayoutCountDown.Visibility = ViewStates.Gone;
                        _linearLayoutStopWatch.Visibility = ViewStates.Visible;
                        _horizontalcontrolMode.Visibility = ViewStates.Visible;
                    }
                    else if (_spinnerMode.SelectedItem.Value == (int)ModeData.Countdown)
                    {
                        _linearLayoutCountDown.Visibility = ViewStates.Visible;
                        _linearLayoutStopWatch.Visibility = ViewStates.Gone;
                        _horizontalcontrolMode.Visibility = ViewStates.Visible;

                    }
                    else
                    {
                        _linearLayoutCountDown.Visibility = ViewStates.Gone;
                        _linearLayoutStopWatch.Visibility = ViewStates.Gone;
                        _horizontalcontrolMode.Visibility = ViewStates.Gone;
                    }
                }
				
                // Telemetry changes are saved at once, and the fragment's switch setup is re-run
                // so it picks up the new telemetry and switch. The delegate is static and may be
                // unset, hence the null check.
                SaveLapTimer();
                if (TelemetryLapTimerFragment.InitializeSwicthes != null)
                    TelemetryLapTimerFragment.InitializeSwicthes();
            };

            _switchEnabled.CheckedChange += (senderSwitch, switchArgs) =>
            {
                Util.LapTimerUtils.ResetLaptimer();
                if (switchArgs.IsChecked)
                {
                    _lnrLapTimer.Visibility = ViewStates.Visible;
                    // The enable switch writes straight to the cached model as well as toggling
                    // the settings panel, so the flag is stored before the next SaveLapTimer call.
                    Globals.GlobalModelCache.getSelectedModel().LapTimer.Enable = true;
                }
                else
                {
                    _lnrLapTimer.Visibility = ViewStates.Gone;
                    Globals.GlobalModelCache.getSelectedModel().LapTimer.Enable = false;
                }
            };

            _spinnerMode.ItemSelected += (sender, pair) =>
            {
                Util.LapTimerUtils.ResetLaptimer();
                if (_spinnerMode.SelectedItem.Value == (int)ModeData.Stopwatch)
                {
                    // Switching to Stopwatch resets the duration seek bars to 5 min 0 s, which
                    // SaveLapTimer stores as 300 seconds.
                    _countdownMinutes.FirstValue = 5;
                    _countdownSeconds.FirstValue = 0;
                    _linearLayoutCountDown.Visibility = ViewStates.Gone;
                    _linearLayoutStopWatch.Visibility = ViewStates.Visible;
                    _horizontalcontrolMode.Visibility = ViewStates.Visible;
                }
                else if (_spinnerMode.SelectedItem.Value == (int)ModeData.Countdown)
                {
                    // Switching to Countdown resets the lap limit to 5, the text SaveLapTimer
                    // parses into MaxLaps.
                    _maxLapEditText.EditText.Text = "5";
                    _linearLayoutCountDown.Visibility = ViewStates.Visible;
                    _linearLayoutStopWatch.Visibility = ViewStates.Gone;
                    _horizontalcontrolMode.Visibility = ViewStates.Visible;
                }
                else
                {
                    _linearLayoutCountDown.Visibility = ViewStates.Gone;
                    _linearLayoutStopWatch.Visibility = ViewStates.Gone;
                    _horizontalcontrolMode.Visibility = ViewStates.Gone;
                }
            };

            _switchSelector.ActivePositionsChanged += (senderSwitch, argsSwitch) =>
            {
                Util.LapTimerUtils.ResetLaptimer();
                // Active switch positions go straight into the cached model and are not saved
                // through SaveLapTimer; LoadLapTimer restores them last.
                Globals.GlobalModelCache.getSelectedModel().LapTimer.ActivePos = _switchSelector.ActivePositions;
            };

            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                Util.LapTimerUtils.ResetLaptimer();
                // A new switch is saved at once so the fragment re-initialization below sees it.
                // UpdateSwitchSelectorText runs afterwards because the label depends on the switch
                // that is now selected.
                SaveLapTimer();
                
                if (TelemetryLapTimerFragment.InitializeSwicthes != null)
                    TelemetryLapTimerFragment.InitializeSwicthes();
                UpdateSwitchSelectorText();
            };

            _countdownMinutes.OkClicked += (sender, args) =>
            {
                Util.LapTimerUtils.ResetLaptimer();
            };

            _countdownMinutes.ResetClicked += (sender, args) =>
            {
                // Reset sets minutes to 3. Together with the seconds reset to 30, this gives 3 ×
                // 60 + 30 = 210 s, the same Time SaveLapTimer uses for an unknown mode.
                _countdownMinutes.FirstValue = 3;
                Util.LapTimerUtils.ResetLaptimer();
            };

            _countdownSeconds.OkClicked += (sender, args) =>
            {
                Util.LapTimerUtils.ResetLaptimer();
            };

            _countdownSeconds.ResetClicked += (sender, args) =>
            {
                _countdownSeconds.FirstValue = 30;
                Util.LapTimerUtils.ResetLaptimer();
            };

        }

        /// <summary>
        /// Copies every control into the selected model's LapTimer object, then branches on mode to
        /// decide which of Time and MaxLaps is kept.
        /// </summary>
        private void SaveLapTimer()
        {
            var lapTimer = Globals.GlobalModelCache.getSelectedModel().LapTimer;
            // Duration in seconds, for example 4 min 15 s gives 4 × 60 + 15 = 255.
            var time = _countdownMinutes.FirstValue * 60 + _countdownSeconds.FirstValue;

            lapTimer.Enable = _switchEnabled.Checked;
            lapTimer.AssociatedSwitch.EventId = (int)_switchSelector.SelectedSwitch;
            lapTimer.Telemetry = (TelemetryData)_spinnerTelemetry.SelectedItem.Value;
            lapTimer.Mode = (ModeData)_spinnerMode.SelectedItem.Value;
            lapTimer.FileName = _fileNameEditText.EditText.Text;
            lapTimer.Time = time;
            // Stopwatch keeps the duration and clears MaxLaps; Countdown keeps the lap limit and
            // clears Time; any other mode falls back to 5 laps and 210 s.
            if (_spinnerMode.SelectedItem.Value == (int)ModeData.Stopwatch)
            {
                lapTimer.Time = time;
                lapTimer.MaxLaps = 0;
            }
            else if (_spinnerMode.SelectedItem.Value == (int)ModeData.Countdown)
            {
                // The text must parse as a whole number that fits in Int16.
                lapTimer.MaxLaps = Convert.ToInt16(_maxLapEditText.EditText.Text);
                lapTimer.Time = 0;
            }
            else
            {
                lapTimer.MaxLaps = 5;
                lapTimer.Time = 210;
            }
                if (lapTimer.Enable == false)
            {
                // Only the local variable is reassigned here, so the fields already written to the
                // model's LapTimer stay as they are.
                lapTimer = new ModelLib.GenericModel.LapTimer();
            }
            lapTimer.IsFileSaverEnanled = FileSaverSwitch.Checked;
        }

        /// <summary>
        /// Does the reverse of SaveLapTimer: it fills the controls from the selected model and sets
        /// row visibility without waiting for spinner events.
        /// </summary>
        private void LoadLapTimer()
        {
            Model model = Globals.GlobalModelCache.getSelectedModel();

            _switchEnabled.Checked = model.LapTimer.Enable;
            DEVID _switch = DEVID.NONE;
            
            _switch = (DEVID)model.LapTimer.AssociatedSwitch.EventId;
            _switchSelector.SetSelectedSwitch(_switch);
            _spinnerTelemetry.SetSelectedItem((int)model.LapTimer.Telemetry, true);
            // An unset mode is shown as Countdown and written into the model as well, so the next
            // save and any other reader see Countdown instead of DEFUALT.
            if (model.LapTimer.Mode == ModeData.DEFUALT)
            {
                _spinnerMode.SetSelectedItem((int)ModeData.Countdown, true);
                Globals.GlobalModelCache.getSelectedModel().LapTimer.Mode = ModeData.Countdown;
            }
            else
            {
                _spinnerMode.SetSelectedItem((int)model.LapTimer.Mode, true);
            }
            FileSaverSwitch.Checked = model.LapTimer.IsFileSaverEnanled;
            
            // For Low Altitude this switch-row visibility is then set to Gone by the branch below;
            // for other telemetry the branches below also set it.
            if (model.LapTimer.Telemetry == TelemetryData.LowAltitude)
            {
                _linearLayoutSwitch.Visibility = ViewStates.Visible;
            }
            else
            {
                _linearLayoutSwitch.Visibility = ViewStates.Gone;
            }
            if (model.LapTimer.Telemetry == TelemetryData.LowAltitude)
            {
                // Low Altitude always uses the flight-mode switch, replacing the stored switch
                // chosen a few lines above.
                _switchSelector.SetSelectedSwitch(DEVID.FLT_MODE);
                _linearLayoutSwitch.Visibility = ViewStates.Gone;
                linearLayoutSecondRow.Visibility = ViewStates.Visible;
                // These mode checks read the spinner selection just set from the model, and they
                // follow the same layout rules as the telemetry handler.
                if (_spinnerMode.SelectedItem.Value == (int)ModeData.Stopwatch)
                {
                    _linearLayoutCountDown.Visibility = ViewStates.Gone;
                    _linearLayoutStopWatch.Visibility = ViewStates.Visible;
                    _horizontalcontrolMode.Visibility = ViewStates.Visible;
                }
                else if (_spinnerMode.SelectedItem.Value == (int)ModeData.Countdown)
                {
                    _linearLayoutCountDown.Visibility = ViewStates.Visible;
                    _linearLayoutStopWatch.Visibility = ViewStates.Gone;
                    _horizontalcontrolMode.Visibility = ViewStates.Visible;
                }
                else
                {
                    _linearLayoutCountDown.Visibility = ViewStates.Gone;
                    _linearLayoutStopWatch.Visibility = ViewStates.Gone;
                    _horizontalcontrolMode.Visibility = ViewStates.Gone;
                }
            }
            else if (model.LapTimer.Telemetry == TelemetryData.Glider)
            {
                _linearLayoutSwitch.Visibility = ViewStates.Gone;
                _horizontalcontrolSwitch.Visibility = ViewStates.Gone;
                linearLayoutSecondRow.Visibility = ViewStates.Gone;
                linearLayoutStopWatch.Visibility = ViewStates.Gone;
                _linearLayoutCountDown.Visibility = ViewStates.Gone;
                _horizontalcontrolMode.Visibility = ViewStates.Gone;
            }
            else if (model.LapTimer.Telemetry == TelemetryData.NoTelemetry)
            {
                _linearLayoutSwitch.Visibility = ViewStates.Gone;
                _horizontalcontrolSwitch.Visibility = ViewStates.Gone;
                linearLayoutSecondRow.Visibility = ViewStates.Gone;
                linearLayoutStopWatch.Visibility = ViewStates.Gone;
                _linearLayoutCountDown.Visibility = ViewStates.Gone;
                _horizontalcontrolMode.Visibility = ViewStates.Gone;
            }
			
					 else if (model.LapTimer.Telemetry == TelemetryData.Manual)
            {
                _linearLayoutSwitch.Visibility = ViewStates.Visible;
                _horizontalcontrolSwitch.Visibility = ViewStates.Visible;
                linearLayoutSecondRow.Visibility = ViewStates.Visible;

                if (_spinnerMode.SelectedItem.Value == (int)ModeData.Stopwatch)
                {
                    _linearLayoutCountDown.Visibility = ViewStates.Gone;
                    _linearLayoutStopWatch.Visibility = ViewStates.Visible;
                    _horizontalcontrolMode.Visibility = ViewStates.Visible;
                }
                else if (_spinnerMode.SelectedItem.Value == (int)ModeData.Countdown)
                {
                    _linearLayoutCountDown.Visibility = ViewStates.Visible;
                    _linearLayoutStopWatch.Visibility = ViewStates.Gone;
                    _horizontalcontrolMode.Visibility = ViewStates.Visible;
                }
                else
                {
                    _linearLayoutCountDown.Visibility = ViewStates.Gone;
                    _linearLayoutStopWatch.Visibility = ViewStates.Gone;
                    _horizontalcontrolMode.Visibility = ViewStates.Gone;
                }
            }

            _fileNameEditText.EditText.Text = model.LapTimer.FileName;
            // Splits stored seconds into the two seek bars, for example 210 gives 210 / 60 = 3
            // minutes and 210 % 60 = 30 seconds. Countdown saves Time as 0, so it loads as 0:00.
            _countdownSeconds.FirstValue = model.LapTimer.Time % 60;
            _countdownMinutes.FirstValue = model.LapTimer.Time / 60;
            // Countdown stores the lap limit; Stopwatch stores 0, which is shown here as "0".
            _maxLapEditText.EditText.Text = model.LapTimer.MaxLaps.ToString();

            // Panel visibility follows the loaded enable state here, because the CheckedChange
            // handler is not attached yet.
            if (_switchEnabled.Checked)
            {
                _lnrLapTimer.Visibility = ViewStates.Visible;
            }
            else
            {
                _lnrLapTimer.Visibility = ViewStates.Gone;
            }

            var switches = model.LapTimer.ActivePos;
            // Stored positions replace the selector's current ones only when present; if they are
            // null, the selector keeps its own defaults.
            if (switches != null)
            {
                    _switchSelector.ActivePositions = switches;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Detaches the selector's switch-event subscription. The null-conditional covers the
            // early return in OnCreate, when no controls were found.
            _switchSelector?.UnsubscribeSwitchEvent();
        }
        #endregion
    }
}
