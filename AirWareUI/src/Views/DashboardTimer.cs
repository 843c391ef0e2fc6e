/*
 * Dashboard tile that shows one of two global timers, or a telemetry reading chosen for that
 * timer. The constructor reads the timer index from layout attributes, inflates and wires the
 * views, then derives the labels once in InitializeFromCp. After that, each SecondElapsed tick is
 * posted to the UI thread and redrawn by UpdateUi. UpdateUi shows either the timer's TimeDisplay
 * or the telemetry text built by ProcessTelemetry. TimerFragment's initializeTimer event reruns
 * the label setup for the matching index, and DeRegisterEventsfromTimer drops both subscriptions.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;

using Android.Content.Res;
using System;
using AirWare.UI.Controls;
using AirWare.UI.BaseClass;
using static Shared.ViewModels.TimerViewModel;
using AirWare.UI.Util;
using Java.Util;
using Android.Graphics;

namespace AirWare.UI.Views
{
    public class DashboardTimer : LinearLayout
    {
        // Controls

        ImageButton _editTimerButton;
        TextView _timerOutput;
        TextView _textViewTimer;

        /// <summary>
        /// 0 selects Globals.timer1; any other value selects Globals.timer2.
        /// </summary>
        int _timerIndex;
        protected TelemetryAttributes _attributes;
        /// <summary>
        /// _isBattery and _isPercent choose how ProcessTelemetry formats its value. _nameText and
        /// _valueText feed the title and output in telemetry mode.
        /// </summary>
        protected bool _isBattery;
        protected bool _isPercent;
        protected string _nameText;
        protected string _titleText;
        protected string _valueText;

        public AutoResizeHelper TextSizeHelper { get; set; } = new AutoResizeHelper();

        private CrouchingPilotHiddenTimer Timer
        {
            get
            {
                return _timerIndex == 0
                       ? Globals.timer1
                       : Globals.timer2;

            }
        }

        Context _context;

        public DashboardTimer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;

            var styled = context.ObtainStyledAttributes(attrs, Resource.Styleable.DashboardTimer);
            // Defaults to 1 when the layout omits timer_index, which maps to timer2.
            _timerIndex = styled.GetInteger(Resource.Styleable.DashboardTimer_timer_index, 1);
            styled.Recycle();
            
            // Order matters: FindControls needs the inflated layout, and the event wiring needs
            // the found controls. InitializeFromCp ends in UpdateUi, which writes to those
            // controls.
            InflateViews(context);
            FindControls();
            SetupEventHandler();  
            InitializeFromCp();
            // Both events hold a delegate to this view until DeRegisterEventsfromTimer removes it,
            // so the tile stays referenced and keeps updating until then.
            TimerFragment.initializeTimer += TimerFragment_initializeTimer;
            TickProvider.GetTickProviderSingleton().SecondElapsed += ProcessTick;

        }

        private void TimerFragment_initializeTimer(bool timerStart, int callingIndex)
        {
            // Both tiles receive this event; only the tile whose index equals callingIndex reacts.
            if (_timerIndex != callingIndex)
                return ;
            
            // A start re-derives the telemetry labels and redraws. Otherwise only the title's
            // visibility and translated name are refreshed.
            if (timerStart)
                InitializeFromCp();
            else
            {
                _textViewTimer.Visibility = (Timer.ViewModel.TimerMode > 0) ? ViewStates.Visible : ViewStates.Invisible;
                _textViewTimer.Text = Utils.GetSwitchLangValue(Timer.ViewModel.Name, Locale.Default.Language);
            }
        }

        private void FindControls()
        {
            _timerOutput = FindViewById<TextView>(Resource.Id.TimerOutput);
            TextSizeHelper.targetControl = _timerOutput;
            // On a 320 dpi screen the text may grow to 75 dp, elsewhere to 60. Both bounds are
            // converted to pixels below, and the helper keeps the output on one line.
            int maxSize = (int)Resources.DisplayMetrics.DensityDpi == 320 ? 75 : 60; //changed .DensityDpi for viewing on different screen sizes
            int minSize = 25;
            TextSizeHelper.maxTextSize = TypedValue.ApplyDimension(ComplexUnitType.Dip, maxSize, Resources.DisplayMetrics);
            TextSizeHelper.minTextSize = TypedValue.ApplyDimension(ComplexUnitType.Dip, minSize, Resources.DisplayMetrics);
            TextSizeHelper.maxLines = 1;
            TextSizeHelper.IsDynamic = true;

            _editTimerButton = FindViewById<ImageButton>(Resource.Id.TimerEdit);
            _textViewTimer = FindViewById<TextView>(Resource.Id.TimerTitle);

            var color = Globals.Theme == AppTheme.Light ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;  //create temp color variable
            LinearLayout layout = FindViewById<LinearLayout>(Resource.Id.MainLayout);   //find the UI component
            layout.SetBackgroundResource(color); //set the component background color                           

        }

        private void InitializeFromCp()
        {
            // Non-telemetry timers leave the label fields as they were, because UpdateUi reads
            // them only in telemetry mode.
            if (Timer.ViewModel.DisplayType == Display.Telemetry)
            {
                // Telemetry starts as battery percent with empty texts. A set macro refines these
                // below; with no macro, ProcessTelemetry still shows battery percent.
                _isBattery = true;
                _isPercent = true;
                _titleText = "";
                _nameText = "";
                _valueText = "";

                if (Timer.ViewModel.TelemMacro != null)
                {
                    _attributes = TelemetryAttributes.GetInstance();
                    TelemetryAttributeKeyValue attributeKeyValue = _attributes.GetValue(Timer.ViewModel.TelemMacro);
                    _titleText = TelemetryUtils.GetSensorLangValue(attributeKeyValue.SensorName);
                    _nameText = TelemetryUtils.GetSensorLangValue(attributeKeyValue.DisplayName);
                    _valueText = "";

                    // Drops a repeated sensor prefix from the display name: title "Alt" and name
                    // "Alt Max" leave " Max". Equal strings are kept whole.
                    if ((!_titleText.Equals(_nameText)) && (_nameText.StartsWith(_titleText)))
                    {
                        _nameText = _nameText.Remove(0, _titleText.Length);
                    }

                    // The two transmitter battery macros get fixed labels and the battery path.
                    // Any other macro reads its value from the attribute table.
                    if (Timer.ViewModel.TelemMacro == TelemetryUtils.TransmitterBattPercentMacro)
                    {
                        _titleText = Resources.GetString(Resource.String.AirWare_30776_82333); //Rx Batt
                        _nameText = _titleText;
                        _isPercent = true;
                    }
                    else if (Timer.ViewModel.TelemMacro == TelemetryUtils.TransmitterBattVoltsMacro)
                    {
                        _titleText = Resources.GetString(Resource.String.AirWare_30776_82334); //Rx Voltage
                        _nameText = _titleText;
                        _isPercent = false;
                    }
                    else
                    {
                        _isBattery = false;
                    }
                }
            }

            UpdateUi();
        }

        private void UpdateUi()
        {
            if (Timer == null)
                return;

            // Any exception while redrawing is caught here, so it never leaves UpdateUi or the
            // posted tick callback.
            try
            {
                // A TimerMode of 0 or less hides both the output and the title.
                var timerVisibility = Timer.ViewModel.TimerMode > 0 ? ViewStates.Visible : ViewStates.Invisible;
                _timerOutput.Visibility = timerVisibility;
                _textViewTimer.Visibility = timerVisibility;

                string myWord = Timer.TimeDisplay;
                string myLabel = Utils.GetSwitchLangValue(Timer.ViewModel.Name, Locale.Default.Language);

                // In telemetry mode the timer's own display and name are replaced by the telemetry
                // value and sensor name.
                if (Timer.ViewModel.DisplayType == Display.Telemetry)
                {
                    ProcessTelemetry();
                    myWord = _valueText;
                    myLabel = _nameText;
                }

                _timerOutput.Text = myWord;
                 // Resizing runs after the text is set, so the helper measures the new string.
                 TextSizeHelper.AdjustTextSizeIfRequired();
                _textViewTimer.Text = myLabel;

                UpdateTimerOutputTextColor();
            }
            catch (Exception)
            {

            }
        }

        private void SetupEventHandler()
        {
            _editTimerButton.Click += ((sender, args) =>
            {
                var myIntent = new Intent(Context, typeof(TimerActivity));
                myIntent.PutExtra(TimerActivity.TIMER_INDEX_EXTRA_INTENT_LABEL, _timerIndex);
                AirWareActivityManager.CurrentActivity.StartActivity(myIntent);
            });

            _timerOutput.LongClick += ((sender, args) =>
            {
                // A long press resets only count-up timers.
                if (Timer.ViewModel.DisplayType == Display.Countup)
                {
                    Timer?.ClearTimer();
                }
            });
        }

        protected override void OnVisibilityChanged(View changedView, ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
            // Gone reaches neither branch; only Invisible and Visible notify the timer.
            if (visibility == ViewStates.Invisible)
                Timer?.OnHidden();

            if (visibility == ViewStates.Visible)
                Timer?.OnShown();
        }

        private void UpdateTimerOutputTextColor()
        {
            var color = Globals.Theme == AppTheme.Light ? Resource.Color.TextDarkGrey : Resource.Color.White;
            var neg_color = Globals.Theme == AppTheme.Light ? Resource.Color.FullRed : Resource.Color.FullRed;
            // Zero counts as non-negative; below zero the digits turn red.
            if (Timer.TotalSeconds >= 0)
                _timerOutput.SetTextColor(new Color(ContextCompat.GetColor(Context, color)));
            else
                 _timerOutput.SetTextColor(new Color(ContextCompat.GetColor(Context, neg_color)));
        }

        #region Util functions

        private void InflateViews(Android.Content.Context context)
        {
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Android.Content.Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.DashboardTimer, this);
        }

        #endregion

        #region Tick Event

        void ProcessTick(object sender, EventArgs e)
        {
            // Dispatch to UI thread
            Handler?.Post(() => 
            {
                UpdateUi();
            });
        }
        #endregion
        /// <summary>
        /// Process telemetry to display on timer mod
        /// </summary>

        public void ProcessTelemetry()
        {
            // Battery readings come from BatteryUtils, not from the attribute table.
            if (_isBattery)
            {
                int percent;
                int volt;
                BatteryUtils.CalcPercent(out volt, out percent);

                // volt is scaled by 0.001, so 7400 becomes 7.4 before "V" is appended; percent
                // gets "%" instead.
                var volts = volt * .001f;
                _valueText = _isPercent ? percent.ToString() + "%" : volts.ToString() + "V";
            }
            else
            {
                if (Timer.ViewModel.TelemMacro != null)
                {
                    // Created here if needed, because InitializeFromCp sets _attributes only when
                    // a macro was present at that time.
                    if(_attributes == null)
                    {
                        _attributes = TelemetryAttributes.GetInstance();
                    }

                    TelemetryAttributeKeyValue attributeKeyValue = _attributes.GetValue(Timer.ViewModel.TelemMacro);
                    if (attributeKeyValue.IsValid)
                    {
                        // A valid null value shows "---". A valid value is joined to its short
                        // unit by a space, while an invalid reading shows "---" directly followed
                        // by the unit.
                        _valueText = attributeKeyValue.Value == null ? "---" : attributeKeyValue.Value?.ToString() + " " + attributeKeyValue.Unit_Short;
                    }
                    else
                    {
                        _valueText = "---" + attributeKeyValue.Unit_Short;
                    }
                }
                else
                {
                    _valueText = "---";
                }
            }
        }

        public void DeRegisterEventsfromTimer()
        {
            TimerFragment.initializeTimer -=  TimerFragment_initializeTimer;
            TickProvider.GetTickProviderSingleton().SecondElapsed -= ProcessTick;
        }

    }
}
