/*
 * Shows a dialog that edits one numeric field of a forward-program line using a slider, a numeric
 * text box and step buttons that are kept in step with each other. The line's settings arrive as
 * JSON in the intent. Every change ends in HandleValueChanged, which reads the line's on-exit and
 * scroll flags to decide what to send through the shared FwdPgmManager: nothing, a field-updated
 * request only, or field-updated plus field-completed. While the dialog is resumed, a timer keeps
 * sending open-edit requests for the line; on pause the final value is sent, the timer stops and
 * close-edit is sent. Device updates for the same page and variable move the slider, and a lost
 * connection or an expired in/out timer closes the dialog.
 */
using System;
using System.Reactive.Disposables;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.FwdPgm;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Newtonsoft.Json;
using Shared;

namespace AirWare.UI.Views.FwdPgm
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Theme = "@android:style/Theme.Dialog")]
    internal class FwdPgmNumericSliderActivity : AirWareActivity
    {
        /// <summary> The line packet </summary>
        public static readonly string LOAD_OPTIONS_JSON = "LoadOptions";
        /// <summary>
        /// Intent key for the line index; if the extra is missing the index becomes
        /// ushort.MaxValue, which stops open-edit requests from being sent.
        /// </summary>
        public static readonly string LINE_INDEX = "LineIdx";

        private FwdPgmManager _fwdPgmManager;
        private TextView _npLabel;
        private NumberTextEdit _editText;
        private TextView _minLabel;
        private TextView _maxLabel;
        private DecimalSeekBar _slider;
        private IDisposable _sliderObservable;
        private Button _button_minus_001;
        private Button _button_minus_01;
        private Button _button_minus_1;
        private Button _button_plus_1;
        private Button _button_plus_01;
        private Button _button_plus_001;
        private Button _okButton;
        private Button _resetButton;
        private bool _updateInProgress = false;
        /// <summary>
        /// Defaults used when the intent carries no JSON: raw range 0 to 1, with current and
        /// default at 0.
        /// </summary>
        private STRU_LINE _lineOptions = new STRU_LINE
        {
            occupied = 0,
            modeSigned = 0,
            modeScroll = 0,
            modeOnExit = 0,
            modeUnits = 4,
            promptID = 0,
            variableID = 0,
            minValue = 0,
            maxValue = 1,
            defaultValue = 0,
            currentValue = 0,
        };
        private System.UInt16 _line;
        /// <summary>
        /// Decimal places (0, 1 or 2) chosen by SetupControls; it stays 0 if the masked mode
        /// matches none of the three modes.
        /// </summary>
        protected int _numDigits;
        /// <summary>
        /// Created on the first resume and reused afterwards; pausing only disables it.
        /// </summary>
        private System.Threading.Timer _openEditTimer;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returns before the manager, line data and controls are set up.
            if (!Globals.IsSplashStarted)
                return;

            _fwdPgmManager = Globals.FwdPgmMgr;
            var json = Intent.GetStringExtra(LOAD_OPTIONS_JSON);
            if (!string.IsNullOrEmpty(json))
                _lineOptions = JsonConvert.DeserializeObject<STRU_LINE>(json);
            // ushort.MaxValue is the "no line" value checked in HandleOpenEditTimerExpire.
            _line = (ushort)Intent.GetIntExtra(LINE_INDEX, ushort.MaxValue);

            // The order matters: the layout must exist before views are found, and initial values
            // are set before any handler is attached, so setting them sends nothing to the device.
            SetupDialogWindow();
            FindControls();
            SetupControls();
            RegisterEventHandlers();
        }

        protected override void OnDestroy()
        {
            // The manager is null when OnCreate returned early, so the handlers are only detached
            // if they were attached.
            if(_fwdPgmManager != null)
            {
                _fwdPgmManager.FieldValueUpdated -= HandleFieldValueUpdated;
                _fwdPgmManager.ConnectionTerminated -= HandleConnectionTerminated;
                _fwdPgmManager.InTimerExpired -= HandleConnectionTerminated;
                _fwdPgmManager.OutTimerExpired -= HandleConnectionTerminated;
            }
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Sends open-edit every 100 ms, first after 100 ms, until paused.
            StartOpenEditTimer(100);
            // Prevents a second subscription; OnPause disposes the subscription and clears the
            // field.
            if (_sliderObservable == null)
            {
                _sliderObservable = _slider.ValueObservable.Subscribe(args =>
                {
                    HandleSeekBarProgressChanged(args);
                });
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Sends the current value as updated and completed on every pause, even if it did not
            // change; this is the only place a modeOnExit line's value is sent.
            NotifyUpdate();
            StopOpenEditTimer();
            _fwdPgmManager.FwdSimple((ushort)FwdPgmTx.Cmd.CLOSE_EDIT_REQ, 4, _line);
            _fwdPgmManager.FwdSimple((ushort)FwdPgmTx.Cmd.CLOSE_EDIT_REQ, 4, _line);

            _sliderObservable?.Dispose();
            _sliderObservable = null;
        }

        private void NotifyUpdate()
        {
            // Negative values wrap to 16 bits, e.g. -5 is sent as 65531; HandleFieldValueUpdated
            // reverses this with a short cast for signed lines.
            var u16 = (UInt16)_lineOptions.currentValue;
            _fwdPgmManager.FwdSimple((UInt16)FwdPgmTx.Cmd.FIELD_UPDATED_REQ, 6, _lineOptions.variableID, u16);
            _fwdPgmManager.FwdSimple((UInt16)FwdPgmTx.Cmd.FIELD_COMPLETED_REQ, 4, _lineOptions.variableID);
        }

        private void SetupDialogWindow()
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.FwdPgmNumericSliderActivity);

            Utils.SetWindowLayout(Window, 400, 300);
            Window.Attributes.Gravity = GravityFlags.Center;
        }

        private void FindControls()
        {
            _npLabel        = FindViewById<TextView>(Resource.Id.pageLabel);
            _editText       = FindViewById<NumberTextEdit>(Resource.Id.text_value);
            _minLabel       = FindViewById<TextView>(Resource.Id.sliderValueMin);
            _maxLabel       = FindViewById<TextView>(Resource.Id.sliderValueMax);
            _slider         = FindViewById<DecimalSeekBar>(Resource.Id.decimalSeekbar);
            _button_minus_1 = FindViewById<Button>(Resource.Id.button_minus_1);
            _button_minus_01 = FindViewById<Button>(Resource.Id.button_minus_01);
            _button_minus_001 = FindViewById<Button>(Resource.Id.button_minus_001);
            _button_plus_1  = FindViewById<Button>(Resource.Id.button_plus_1);
            _button_plus_01  = FindViewById<Button>(Resource.Id.button_plus_01);
            _button_plus_001  = FindViewById<Button>(Resource.Id.button_plus_001);
            _okButton       = FindViewById<Button>(Resource.Id.okButton);
            _resetButton     = FindViewById<Button>(Resource.Id.ResetButton);
        }

        private void SetupControls()
        {
            // set up the formatting mode
            //                      FFFF
            // FWD_PGM_MODE_UNITS   0000   => # (signed?)
            // FWD_PGM_MODE_DEC1    0100   => #.# (signed?)
            // FWD_PGM_MODE_DEC2    1000   => #.## (signed?)
            var mode = (FwdPgmRx.Mode)(byte)(_lineOptions.modeUnits & 28);
            // The mode is modeUnits masked with 28, which keeps bits 2 to 4; the other bits do not
            // affect the mode.
            if (mode == FwdPgmRx.Mode.FWD_PGM_MODE_UNITS)
            {
                _button_minus_01.Visibility = ViewStates.Invisible;
                _button_plus_01.Visibility = ViewStates.Invisible;
                _button_minus_001.Visibility = ViewStates.Invisible;
                _button_plus_001.Visibility = ViewStates.Invisible;

                _numDigits = 0;
            }
            else if (mode == FwdPgmRx.Mode.FWD_PGM_MODE_DEC1)
            {
                _button_minus_01.Visibility = ViewStates.Visible;
                _button_plus_01.Visibility = ViewStates.Visible;
                _button_minus_001.Visibility = ViewStates.Invisible;
                _button_plus_001.Visibility = ViewStates.Invisible;

                _numDigits = 1;
            }
            else if (mode == FwdPgmRx.Mode.FWD_PGM_MODE_DEC2)
            {
                _button_minus_01.Visibility = ViewStates.Visible;
                _button_plus_01.Visibility = ViewStates.Visible;
                _button_minus_001.Visibility = ViewStates.Visible;
                _button_plus_001.Visibility = ViewStates.Visible;

                _numDigits = 2;
            }

            var min = new FwdPgmNumSplitter(_lineOptions.minValue, _numDigits);
            var max = new FwdPgmNumSplitter(_lineOptions.maxValue, _numDigits);
            var cur = new FwdPgmNumSplitter(_lineOptions.currentValue, _numDigits);

            // The labels use one decimal place whatever _numDigits is, so a two-digit range shows
            // rounded limits.
            _minLabel.Text = $"{min.Decimal:F1}";
            _maxLabel.Text = $"{max.Decimal:F1}";
            _slider.SetRange(min.Decimal, max.Decimal, _numDigits);
            _editText.SetRange(min.Decimal, max.Decimal);
           
            // The raw integer goes into the slider first, and the text box copies the slider's
            // decimal value so both show the same number.
            _slider.IntValue = _lineOptions.currentValue;
            _editText.Value = (float)_slider.Value;

            _npLabel.Text = FwdMsg.Message(Resources, _lineOptions.promptID);
        }

        private void RegisterEventHandlers()
        {
            // OK only closes the dialog; the value is sent by NotifyUpdate in OnPause.
            _okButton.Click += delegate(object sender, EventArgs args)
            {
                this.Finish();
            };

            _editText.TextChanged += delegate(object sender, EventArgs args)
            {
                // Set while the slider handler writes into the text box; returning here stops the
                // two controls from updating each other in a loop.
                if (_updateInProgress)
                    return;

                _updateInProgress = true;
                // The flag is still set while the slider changes, so the slider handler skips its
                // own pass and HandleValueChanged runs once, below.
                _slider.Value = _editText.Value;
                _updateInProgress = false;
                HandleValueChanged();
            };


            // A lost connection and either timer expiring all close the dialog through the same
            // handler.
            _fwdPgmManager.FieldValueUpdated += HandleFieldValueUpdated;
            _fwdPgmManager.ConnectionTerminated += HandleConnectionTerminated;
            _fwdPgmManager.InTimerExpired += HandleConnectionTerminated;
            _fwdPgmManager.OutTimerExpired += HandleConnectionTerminated;

            _button_minus_1.Click += delegate(object sender, EventArgs args)
            {
                HandleIncrement(-1);
            };

            _button_minus_01.Click += delegate(object sender, EventArgs args)
            {
                HandleIncrement(-0.1);
            };

            _button_minus_001.Click += delegate(object sender, EventArgs args)
            {
                HandleIncrement(-0.01);
            }; 
            
            _button_plus_1.Click += delegate(object sender, EventArgs args)
            {
                HandleIncrement(1);
            };

            _button_plus_01.Click += delegate(object sender, EventArgs args)
            {
                HandleIncrement(0.1);
            };

            _button_plus_001.Click += delegate(object sender, EventArgs args)
            {
                HandleIncrement(0.01);
            };

            _resetButton.Click += HandleResetButtonClicked;
        }

        /// <summary>
        /// Only the slider is set here; the text box and the device follow only if the slider
        /// reports the change through ValueObservable.
        /// </summary>
        private void HandleResetButtonClicked(object sender, EventArgs e)
        {
            _slider.IntValue = _lineOptions.defaultValue;
        }

        private void HandleIncrement(double delta)
        {
            // The result is clamped to the slider range, e.g. with max 5.0 and value 4.95, +0.1
            // gives 5.05, which becomes 5.0; at a bound nothing is assigned, so no update fires.
            var value = _slider.Value + delta;

            if(value > _slider.MaximumValue)
            {
                value = _slider.MaximumValue;
            }
            else if(value < _slider.MinimumValue)
            {
                value = _slider.MinimumValue;
            }

            if(value != _slider.Value)
                _slider.Value = value;
        }

        private void HandleSeekBarProgressChanged(DecimalSeekBar.ValueChangedEventArgs args)
        {
            // The text box handler is already writing this value into the slider.
            if (_updateInProgress)
            {
                SollazaLogger.WriteLine($"FPNSA: Slider Update Skipped {_slider.Value}");
                return;
            }

            _updateInProgress = true;
            SollazaLogger.WriteLine($"FPNSA: Slider Update {_slider.Value}");
            _editText.Value = (float)_slider.Value;
            _updateInProgress = false;
            HandleValueChanged();
        }

        /// <summary> sends the slider value to the device if it was changed </summary>
        protected void HandleValueChanged()
        {
            // Compares raw integers, so nothing is sent when the value is unchanged, including
            // when a device update has just moved the slider.
            var newValue = _slider.IntValue;
            if (newValue == _lineOptions.currentValue)
                return;

            SollazaLogger.WriteLine($"FPNSA: Cur Value changed to {newValue}");
            _lineOptions.currentValue = newValue;

            // On-exit lines only store the value here; OnPause sends it.
            if (_lineOptions.modeOnExit == 1)
            {
                SollazaLogger.WriteLine("modeOnExit == 1");
                return;
            }

            // Scroll lines send each change as field-updated without field-completed.
            if (_lineOptions.modeScroll == 1)
            {
                var u16 = (UInt16)_lineOptions.currentValue;
                SollazaLogger.WriteLine($"ScrollUpdate({_lineOptions.variableID}): {_lineOptions.currentValue:D8}  {u16:D4} 0x{u16:X4}");
                _fwdPgmManager.FwdSimple((UInt16)FwdPgmTx.Cmd.FIELD_UPDATED_REQ, 6, _lineOptions.variableID, u16);
                SollazaLogger.WriteLine("modeScroll == 1");
                return;
            }

            NotifyUpdate();
            SollazaLogger.WriteLine("else");
        }

        private void HandleConnectionTerminated(object sender, EventArgs e)
        {
            SollazaLogger.WriteLine($"NumSliderActivity: Connection Terminated");
            // These events may arrive off the UI thread, so Finish is posted to the UI context.
            Application.SynchronizationContext.Post(_ =>
            {
                SollazaLogger.WriteLine($"NumSliderActivity: Connection Terminated, Finishing");
                this.Finish();
            }, null);
        }

        private void HandleFieldValueUpdated(object sender, FwdPgmReturn tlm)
        {
            var msg = (STRU_FWD_FIELDVALUE)tlm;
            // Ignores values meant for another page or another variable.
            if (_fwdPgmManager.Page.page != msg.page || _lineOptions.variableID != msg.variableID)
                return;

            var newValue = (int)msg.currentValue;
            // Signed lines read the low 16 bits as a short, e.g. 65531 becomes -5.
            if(_lineOptions.modeSigned == 1)
            {
                var signed = (short)(int)msg.currentValue;
                newValue = signed;
            }

            // The value is stored before the slider moves, so HandleValueChanged then sees no
            // change and does not send it back to the device.
            if(_lineOptions.currentValue != newValue)
            {
                _lineOptions.currentValue = newValue;
                Application.SynchronizationContext.Post(_ =>
                {
                    _slider.IntValue = _lineOptions.currentValue;
                }, null);
            }
        }

        public void StartOpenEditTimer(int dueTime)
        {
            if (_openEditTimer == null)
                _openEditTimer = new System.Threading.Timer(HandleOpenEditTimerExpire, null, -1, -1);

            _openEditTimer.Change(dueTime, dueTime);
        }

        public void StopOpenEditTimer()
        {
            // Disables the timer without disposing it, so StartOpenEditTimer can restart it.
            _openEditTimer?.Change(-1, -1);
        }
        private void HandleOpenEditTimerExpire(object state)
        {
            // Runs on a thread-pool thread at each tick.
            if(_line != ushort.MaxValue)
                _fwdPgmManager.FwdSimple((System.UInt16)FwdPgmTx.Cmd.OPEN_EDIT_REQ, 4, _line);
        }
    }
}
