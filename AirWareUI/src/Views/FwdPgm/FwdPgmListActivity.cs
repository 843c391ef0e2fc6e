/*
 * Shows a centered dialog for stepping one forward-programming line through its range and sends
 * the chosen value through FwdPgmManager. OnCreate reads the line as JSON plus a line index from
 * the intent, builds the window, then subscribes to the manager's events, which OnDestroy removes.
 * The line's currentValue is kept as an offset from minValue: plus, minus and reset clamp it with
 * CheckValue, and HandleValueChanged redraws, sends the value or sends the full update depending
 * on modeOnExit and modeScroll. While resumed, a timer resends command 26 every 100 ms; pausing
 * sends the current value, stops the timer and sends command 27.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using AirWare.ChannelProcessor.FwdPgm;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using Newtonsoft.Json;
using Shared;
using Object = Java.Lang.Object;

namespace AirWare.UI.Views.FwdPgm
{
    [Activity(
        Exported = false,
        Theme = "@android:style/Theme.Dialog",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    class FwdPgmListActivity : AirWareActivity
    {
        /// <summary>
        /// Intent extra keys: a JSON-serialized STRU_LINE and the line index.
        /// </summary>
        public static readonly string LOAD_OPTIONS_JSON = "LoadOptions";
        public static readonly string LINE_INDEX = "LineIdx";

        /// <summary>
        /// Used when no JSON extra is passed: a khzDecimal line with a 0 to 1 range.
        /// </summary>
        private STRU_LINE _lineOptions = new STRU_LINE
        {
            occupied = 0,
            modeSigned = 0,
            modeScroll = 0,
            modeOnExit = 0,
            modeUnits = (byte)FwdPgmRx.Mode.khzDecimal,
            promptID = 0,
            variableID = 0,
            minValue = 0,
            maxValue = 1,
            defaultValue = 0,
            currentValue = 0
        };

        private FwdPgmManager _fwdPgmManager;
        private TextView _pageLabel;
        private ImageButton _plusBtn;
        private ImageButton _minusBtn;
        private TextView _valueText;
        private Button _okButton;
        private Button _resetButton;
        private ushort _line;
        protected int _numDigits;
        /// <summary>
        /// Created lazily on the first resume and reused afterwards; its callback runs on a
        /// thread-pool thread.
        /// </summary>
        private Timer _openEditTimer = null;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // Without a started splash the activity stops here, leaving the manager, controls and
            // event handlers unset.
            if (!Globals.IsSplashStarted)
                return;
            
            _fwdPgmManager = Globals.FwdPgmMgr;

            var lineOptionsValue = Intent.GetStringExtra(LOAD_OPTIONS_JSON);
            if (!string.IsNullOrEmpty(lineOptionsValue))
            {
                _lineOptions = JsonConvert.DeserializeObject<STRU_LINE>(lineOptionsValue);
            }
            
            // ushort.MaxValue marks a missing index; the timer callback then sends nothing.
            _line = (ushort)Intent.GetIntExtra(LINE_INDEX, ushort.MaxValue);

            // The content view must be set before controls are looked up, and controls must exist
            // before they are filled and wired.
            SetupDialogWindow();
            FindControls();
            SetupControls();
            RegisterEventHandlers();
        }

        protected override void OnDestroy()
        {
            // Null when OnCreate returned early; unsubscribing keeps the manager from calling into
            // a destroyed activity.
            if (_fwdPgmManager != null)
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
            
            // Due time and period are both 100 ms, so the send repeats until OnPause stops it.
            StartOpenEditTimer(100);
        }

        protected override void OnPause()
        {
            base.OnPause();
            
            // Sends the current value on leaving, which is the only send for lines with modeOnExit
            // set.
            NotifyUpdate();
            StopOpenEditTimer();
            _fwdPgmManager.FwdSimple(27, 4, _line, 0);
            _fwdPgmManager.FwdSimple(27, 4, _line, 0);
        }

        private void NotifyUpdate()
        {
            // The ushort cast sends negative signed values as their 16-bit pattern, e.g. -1 as
            // 65535, with command 24, followed by command 25 for the same variable.
            var value = (ushort)_lineOptions.currentValue;
            _fwdPgmManager.FwdSimple(24, 6, _lineOptions.variableID, value);
            _fwdPgmManager.FwdSimple(25, 4, _lineOptions.variableID, 0);
        }

        private void SetupDialogWindow()
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.FwdPgmListActivity);
            // Size our dialog popup
            Utils.SetWindowLayout(Window, 333, 275);
            Window.Attributes.Gravity = GravityFlags.Center;
        }

        private void FindControls()
        {
            _pageLabel = FindViewById<TextView>(Resource.Id.pageLabel);
            _valueText = FindViewById<TextView>(Resource.Id.valueText);
            _plusBtn = FindViewById<ImageButton>(Resource.Id.button_plus);
            _minusBtn = FindViewById<ImageButton>(Resource.Id.button_minus);
            _okButton = FindViewById<Button>(Resource.Id.okButton);
            _resetButton = FindViewById<Button>(Resource.Id.ResetButton);
        }

        private void SetupControls()
        {
            UpdateValueText();
            _pageLabel.Text = FwdMsg.Message(Resources, _lineOptions.promptID);
        }

        private void UpdateValueText()
        {
            // The message id is the absolute value: minValue plus the stored offset.
            var value = _lineOptions.minValue + _lineOptions.currentValue;
            _valueText.Text = FwdMsgPD.Message(Resources, value);
        }

        /// <summary>
        /// Turns an offset into minValue plus offset, clamps it to the range and returns it as an
        /// offset again; e.g. min -5, max 5 and offset 11 give 6, clamped to 5, returned as 10.
        /// </summary>
        private int CheckValue(int offset)
        {
            var value = _lineOptions.minValue + offset;
            if (value > _lineOptions.maxValue)
            {
                value = _lineOptions.maxValue;
            }
            else if (value < _lineOptions.minValue)
            {
                value = _lineOptions.minValue;
            }

            return value - _lineOptions.minValue;
        }

        private void RegisterEventHandlers()
        {
            _okButton.Click += (object sender, EventArgs args) =>
            {
                Finish();
            };
            _plusBtn.Click += (object sender, EventArgs args) =>
            {
                var value = CheckValue(_lineOptions.currentValue + 1);
                HandleValueChanged(value);
            };
            _minusBtn.Click += (object sender, EventArgs args) =>
            {
                var value = CheckValue(_lineOptions.currentValue - 1);
                HandleValueChanged(value);
            };
            _resetButton.Click += HandleResetButtonClicked;

            _fwdPgmManager.FieldValueUpdated += HandleFieldValueUpdated;
            _fwdPgmManager.ConnectionTerminated += HandleConnectionTerminated;
            _fwdPgmManager.InTimerExpired += HandleConnectionTerminated;
            _fwdPgmManager.OutTimerExpired += HandleConnectionTerminated;
        }

        private void HandleResetButtonClicked(object sender, EventArgs e)
        {
            // defaultValue is absolute, so it is converted to an offset first, e.g. min 2 and
            // default 5 give 3.
            var value = CheckValue(_lineOptions.defaultValue - _lineOptions.minValue);
            HandleValueChanged(value);
        }

        protected void HandleValueChanged(int newValue)
        {
            // Clicks already clamped at either end yield the current value again and are ignored
            // here.
            if (newValue == _lineOptions.currentValue)
            {
                return;
            }
            _lineOptions.currentValue = newValue;
            // On-exit lines only redraw; their value is sent from OnPause.
            if (_lineOptions.modeOnExit == 1)
            {
                UpdateValueText();
            }
            else if (_lineOptions.modeScroll == 1)
            {
                // Scroll lines send only the value command on each step and redraw locally.
                var value = (ushort)_lineOptions.currentValue;
                _fwdPgmManager.FwdSimple(24, 6, _lineOptions.variableID, value);
                UpdateValueText();
            }
            else
            {
                // Other lines send the full update without redrawing here; the text changes when
                // HandleFieldValueUpdated runs.
                NotifyUpdate();
            }
        }

        /// <summary>
        /// Connection loss and both timer expiries close the dialog; Finish is posted to the UI
        /// synchronization context so it runs on the UI thread whatever thread raised the event.
        /// </summary>
        private void HandleConnectionTerminated(object sender, EventArgs e)
        {
            SollazaLogger.WriteLine("ListActivity: Connection Terminated");
            Application.SynchronizationContext.Post(_ =>
            {
                SollazaLogger.WriteLine("ListActivity: Connection Terminated, Finishing");
                Finish();
            }, null);
        }

        private void HandleFieldValueUpdated(object sender, FwdPgmReturn tlm)
        {
            var fieldValueMessage = (STRU_FWD_FIELDVALUE)tlm;
            // Only updates for the manager's current page and this line's variable apply.
            if (_fwdPgmManager.Page.page == fieldValueMessage.page &&
                _lineOptions.variableID == fieldValueMessage.variableID)
            {
                int value = fieldValueMessage.currentValue;
                if (_lineOptions.modeSigned == 1)
                {
                    // Casting to short reinterprets the low 16 bits as signed, e.g. 65535 becomes
                    // -1.
                    var signedValue = (short)fieldValueMessage.currentValue;
                    value = signedValue;
                }

                if (_lineOptions.currentValue != value)
                {
                    _lineOptions.currentValue = value;
                }

                // The text is redrawn on the UI thread even when the value did not change.
                Application.SynchronizationContext.Post(_ =>
                {
                    UpdateValueText();
                }, null);
            }
        }

        public void StartOpenEditTimer(int dueTime)
        {
            if (_openEditTimer == null) {
                _openEditTimer =
                    new System.Threading.Timer(HandleOpenEditTimerExpire, null, Timeout.Infinite, Timeout.Infinite);
            }
            _openEditTimer.Change(dueTime, dueTime);
        }

        public void StopOpenEditTimer() {
            _openEditTimer?.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread, resending command 26 for the line on every tick until the
        /// timer is stopped.
        /// </summary>
        private void HandleOpenEditTimerExpire(System.Object state)
        {
            // Attempt to send again
            if (_line != ushort.MaxValue) {
                _fwdPgmManager.FwdSimple(26, 4, _line, 0);
            }
        }
    }
}
