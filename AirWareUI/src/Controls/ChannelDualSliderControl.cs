/*
 * Edits a servo channel's low and high limits with two seek bars; subclasses supply each limit's
 * range and default and how it is read from and written to an IServo. The constructor loads both
 * limits into the bars without writing them back. Resume subscribes to each bar's progress deltas,
 * and Pause disposes those subscriptions. The low, both and high radio buttons enable one or both
 * bars and open the adjust panel, whose plus/minus, reset, cancel and OK buttons act on the
 * enabled bars. In both mode, a low change or a user drag of the high bar shifts the other bar by
 * the opposite step count.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Model;
using Shared;
using String = System.String;
using View = Android.Views.View;

namespace AirWare.UI.Controls
{
    public abstract class ChannelDualSliderControl : ControlWithChannelMonitor, IExpandableChannelControl
    {
        private View _adjustLayout;
        private SeekBarWithTickMarks _lowSeekBar;
        private SeekBarWithTickMarks _highSeekBar;
        private RadioButton _lowValueRadioButton;
        private RadioButton _bothRadioButton;
        private RadioButton _highValueRadioButton;
        private FrameLayout _bothLabelLeftBorder;
        /// <summary>
        /// Raw limit ranges set each bar's length: the low bar gets MaxLow - MinLow steps and the
        /// high bar MaxHigh - MinHigh steps. For example, MinLow 1000 and MaxLow 1500 give a
        /// 500-step low bar.
        /// </summary>
        protected abstract int MinHigh { get; }
        protected abstract int MaxHigh { get; }
        protected abstract int MinLow { get; }
        protected abstract int MaxLow { get; }
        protected abstract int DefaultRawLowValue { get; }
        protected abstract int DefaultRawHighValue { get; }
        protected abstract void SetLowOnChannel(IServo channel, int newValue);
        protected abstract void SetHighOnChannel(IServo channel, int newValue);
        protected abstract int GetLowFromChannel(IServo channel);
        protected abstract int GetHighFromChannel(IServo channel);
        /// <summary>
        /// Looked up by ChannelNumber on every call rather than kept in a field.
        /// </summary>
        private IServo GetChannel() => ChannelUtils.GetServo((byte)ChannelNumber);

        private StickLabels _servoLabels =  new StickLabels();
        /// <summary>
        /// Raised by the silent setters so that the next progress event from that bar only
        /// refreshes its label and is otherwise dropped; the subscriber clears it after one event.
        /// </summary>
        private bool _ignoreLowProgressChange;
        private bool _ignoreHighProgressChange;

        /// <summary>
        /// Raw channel limits kept as strings, captured when a radio button opens the panel after
        /// OK; cancel parses them back to restore the bars.
        /// </summary>
        private string _lastHighProgressValue;
        private string _lastLowProgressValue;
        /// <summary>
        /// True from the first radio click until OK, so later radio clicks don't overwrite the
        /// values that cancel restores.
        /// </summary>
        private bool setFlag = false;
        protected ChannelDualSliderControl(Context context, int channelNumber, bool invertProgressFills = false) 
            : base(context, channelNumber)
        {
            // The bars and labels must exist before the drawables, label text and progress below
            // are set, so inflation comes first.
            InitializeView(context);
            SetProgressBarFillsInsideToOutside(invertProgressFills);

            var servo = GetChannel();
            var rawLowValue = GetLowFromChannel(servo);
            var rawHighValue = GetHighFromChannel(servo);

            // Loaded before any limit text is written, since SetLimitLabelText takes its prefixes
            // from these labels.
            _servoLabels = ChannelUtils.GetServoLabels(Resources, servo);
            
            SetLimitLabelText(true, rawLowValue);
            SetLimitLabelText(false, rawHighValue);

            // No subscriptions exist yet during construction, so these silent sets raise no ignore
            // flags. The low bar's raw endpoints are passed as MaxLow, MinLow, in reverse of the
            // high bar's MinHigh, MaxHigh.
            SetLowProgressSilently(MathUtils.Interpolate(
                0, _lowSeekBar.Max,
                MaxLow, MinLow, rawLowValue));
            SetHighProgressSilently(MathUtils.Interpolate(
                0, _highSeekBar.Max,
                MinHigh, MaxHigh, rawHighValue));
        }

        /// <summary>
        /// Applies one fill drawable to both bars; true selects the reversed orange fill.
        /// </summary>
        public void SetProgressBarFillsInsideToOutside(bool input)
        {
            var drawable = input ? Resource.Drawable.progress_drawable_orange_fill_reversed : Resource.Drawable.progress_drawable_orange_fill;
            _lowSeekBar.SetProgressDrawableTiled(Resources.GetDrawable(drawable));
            _highSeekBar.SetProgressDrawableTiled(Resources.GetDrawable(drawable));
        }
        public event EventHandler Expanded;
        public event EventHandler Collapsed;

        /// <summary>
        /// Reset targets: the subclass's default raw limits converted to progress with the same
        /// mappings the constructor uses.
        /// </summary>
        private int DefaultLowProgressValue => MathUtils.Interpolate(
            0, _lowSeekBar.Max,
            MaxLow, MinLow, DefaultRawLowValue);

        private int DefaultHighProgressValue => MathUtils.Interpolate(
            0, _highSeekBar.Max,
            MinHigh, MaxHigh, DefaultRawHighValue);

        /// <summary>
        /// Null while paused; the silent setters check these to decide whether an ignore flag is
        /// needed.
        /// </summary>
        public IDisposable LowProgressSubscriber;
        public IDisposable HighProgressSubscriber;
        public IObservable<int> LowProgressObservable { get; private set; }
        public IObservable<int> HighProgressObservable { get; private set; }

        /// <summary>
        /// Pairs progress Max with MinLow and progress 0 with MaxLow, the same pairing the
        /// constructor uses to turn a raw limit into progress.
        /// </summary>
        public int LowRawValue => MathUtils.Interpolate(
            MinLow, MaxLow,
            _lowSeekBar.Max, 0, _lowSeekBar.Progress);

        /// <summary>
        /// For the high bar, progress 0 pairs with MinHigh and Max with MaxHigh, the direct order.
        /// </summary>
        public int HighRawValue => MathUtils.Interpolate(
            MinHigh, MaxHigh,
            0, _highSeekBar.Max, _highSeekBar.Progress);

        protected override void InitializeView(Context context)
        {
            var inflater = (LayoutInflater) context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.ChannelDualSliderControl, this);
            InitializeControls();
            // The light theme gets a white background, and any other theme gets the dark color.
            var selected = Globals.Theme == AppTheme.Light ? Resource.Color.White : Resource.Color.themeDark;
            SetBackgroundResource(selected);
            base.InitializeView(context);
        }

        private void InitializeControls()
        {
            void InflateAdjustLayoutView()
            {
                _adjustLayout = FindViewById<LinearLayout>(Resource.Id.ChannelDualSliderManipulationLayout);
                InitializeRadioButtons();
                InitializeSeekBars();
                InitializeRangeLabels();
            }
            InflateAdjustLayoutView();
            void InitializeOkButton()
            {
                var okayButton = FindViewById<Button>(Resource.Id.ChannelDualSliderOkButton);
                okayButton.Click += (sender, args) =>
                {
                    // Clearing setFlag lets the next radio click recapture the cancel values from
                    // the channel.
                    setFlag = false;
                    HideAdjustLayout();
                    UncheckRadioButtons();
                };
            }

            InitializeOkButton();

            void InitializeResetButton()
            {
                var resetButton = FindViewById<Button>(Resource.Id.ChannelDualSliderResetButton);

                resetButton.Click += (sender, args) =>
                {
                    // Both Stick Selected
                    if (_lowSeekBar.Enabled && _highSeekBar.Enabled)
                    {
                        // Stops the low subscriber from moving the high bar by the opposite delta
                        // while both bars jump to their defaults.
                        IsCancelBtnClicked = true;
                        _lowSeekBar.Progress = DefaultLowProgressValue;
                        _highSeekBar.Progress = DefaultHighProgressValue;
                        IsCancelBtnClicked = false;
                    }
                    // Low Stick Selected
                    else if (_lowSeekBar.Enabled && _highSeekBar.Enabled != true)
                    {
                        // With one bar enabled no linking applies, so that bar's subscriber just
                        // writes and saves the default.
                        _lowSeekBar.Progress = DefaultLowProgressValue;
                    }
                    // High Stick Selected
                    else if (_highSeekBar.Enabled  && _lowSeekBar.Enabled != true)
                    {
                        _highSeekBar.Progress = DefaultHighProgressValue;
                    }
                };
            }

            InitializeResetButton();

            void InitializeCancelButton()
            {
                var cancelButton = FindViewById<Button>(Resource.Id.ChannelSubTrimCancelButton);

                cancelButton.Click += (sender, args) =>
                {
                 
                    // Both Stick Selected
                    if (_lowSeekBar.Enabled && _highSeekBar.Enabled)
                    {
                        IsCancelBtnClicked = true;
                        // The saved strings hold raw limits read from the channel in
                        // ShowAdjustLayout, not progress values.
                        var lowValueToInterpolate = Convert.ToInt32(_lastLowProgressValue);
                        var interpolatedLowValue = MathUtils.Interpolate(MinLow, MaxLow,
                            _lowSeekBar.Max, 0, lowValueToInterpolate);
                        _lowSeekBar.Progress = interpolatedLowValue;
                     
                        var highValueToInterpolate = Convert.ToInt32(_lastHighProgressValue);
                        // The raw high limit goes back to progress with the constructor's high
                        // mapping.
                        var interpolatedHighValue = MathUtils.Interpolate(0, _highSeekBar?.Max ?? 0,
                            MinHigh, MaxHigh, highValueToInterpolate);
                        _highSeekBar.Progress = interpolatedHighValue;
                        IsCancelBtnClicked = false;
                    }
                    // Low Stick Selected
                    else if (_lowSeekBar.Enabled && _highSeekBar.Enabled != true)
                    {
                        // With only the low bar enabled, ConvertRawValueToProgress takes its low
                        // branch.
                        var selectedInterpolateValue = ConvertRawValueToProgress(
                            Convert.ToInt32(_lastLowProgressValue));
                        _lowSeekBar.Progress = selectedInterpolateValue;
                    }
                    // High Stick selected
                    if (_highSeekBar.Enabled && _lowSeekBar.Enabled != true)
                    {
                        // With only the high bar enabled, the helper's last branch decides the
                        // value.
                        var selectedInterpolateValue = ConvertRawValueToProgress(
                            Convert.ToInt32(_lastHighProgressValue));
                        _highSeekBar.Progress = selectedInterpolateValue;
                    }
                };
            }

            InitializeCancelButton();

            void InitializePlusMinusButtons()
            {
                var backgroundId = Globals.Theme == AppTheme.Light
                    ? Resource.Drawable.button_box
                    : Resource.Drawable.button_box_dark;

                var minusButton = FindViewById<LongPressableButton>(Resource.Id.MinusButton);
                // Each LongPressTick steps an enabled bar by one, and the tick handlers choose the
                // bar and the direction.
                minusButton.LongPressTick += (sender, args) =>
                {
                    OnMinusButtonTick();
                };
                minusButton.SetBackgroundResource(backgroundId);

                var plusButton = FindViewById<LongPressableButton>(Resource.Id.PlusButton);
                plusButton.LongPressTick += (sender, args) =>
                {
                    OnPlusButtonTick();
                };
                plusButton.SetBackgroundResource(backgroundId);
            }
            InitializePlusMinusButtons();

            _bothLabelLeftBorder = FindViewById<FrameLayout>(Resource.Id.ChannelDualSliderBothLeftBorder);
        }

        private void OnMinusButtonTick()
        {
            if (_lowSeekBar.Enabled && _highSeekBar.Enabled)
            {
                // In both mode only the low bar is stepped; the low subscriber then moves the high
                // bar by the opposite step.
                _lowSeekBar.Progress--;
            }
            else if (_lowSeekBar.Enabled)
            {
                // In low-only mode the direction depends on the limits: MaxLow 1500 with MaxHigh
                // 2000 decrements, while MaxLow 2000 with MaxHigh 2000 increments.
                if (MaxLow < MaxHigh)
                    _lowSeekBar.Progress--;
                else
                    _lowSeekBar.Progress = _lowSeekBar.Progress + 1;
            }
            else if (_highSeekBar.Enabled)
            {
                _highSeekBar.Progress--;
            }
        }

        /// <summary>
        /// Mirror of OnMinusButtonTick with every direction reversed.
        /// </summary>
        private void OnPlusButtonTick()
        {
            if (_lowSeekBar.Enabled && _highSeekBar.Enabled)
            {
                _lowSeekBar.Progress++;
            }
            else if (_lowSeekBar.Enabled)
            {
                if (MaxLow < MaxHigh)
                    _lowSeekBar.Progress++;
                else
                    _lowSeekBar.Progress = _lowSeekBar.Progress - 1;
            }
            else if (_highSeekBar.Enabled)
            {
                _highSeekBar.Progress++;
            }
        }

        /// <summary>
        /// Scale labels show MinLow, the integer midpoint of MinLow and MaxHigh, and MaxHigh. For
        /// example, 1000 and 2001 show 1000, 1500 and 2001, because the division drops the half.
        /// </summary>
        private void InitializeRangeLabels()
        {
            var minLabel = FindViewById<TextView>(Resource.Id.ChannelDualSliderMinLabel);
            minLabel.Text = string.Format("{0}", MinLow);

            var zeroLabel = FindViewById<TextView>(Resource.Id.ChannelDualSliderZeroLabel);
            zeroLabel.Text = string.Format("{0}", (MaxHigh + MinLow) / 2);

            var maxLabel = FindViewById<TextView>(Resource.Id.ChannelDualSliderMaxLabel);
            maxLabel.Text = string.Format("{0}", MaxHigh);
        }

        /// <summary>
        /// Clearing the group leaves no mode checked, but the bars keep the Enabled state the last
        /// radio click gave them.
        /// </summary>
        private void UncheckRadioButtons()
        {
            var radioGroup = FindViewById<RadioGroup>(Resource.Id.ChannelDualSliderRadioGroup);
            radioGroup.ClearCheck();
        }

        private void InitializeSeekBars()
        {
            _lowSeekBar = FindViewById<SeekBarWithTickMarks>(Resource.Id.ChannelLowDualSliderProgress);
            // One progress step per raw unit. The 180° rotation makes the low bar's progress grow
            // the opposite way on screen from the high bar's.
            _lowSeekBar.Max = MaxLow - MinLow;
            _lowSeekBar.Rotation = 180f;

            _highSeekBar = FindViewById<SeekBarWithTickMarks>(Resource.Id.ChannelHighDualSliderProgress);
            _highSeekBar.Max = MaxHigh - MinHigh;
        }

        /// <summary>
        /// Subscriptions are rebuilt on every Resume; InitializeObservables disposes any that are
        /// still open first.
        /// </summary>
        public override void Resume()
        {
            InitializeObservables();
            base.Resume();
        }

        /// <summary>
        /// Nulling the subscribers matters, because the silent setters raise an ignore flag only
        /// while a subscriber exists, so no stale flag carries into the next Resume.
        /// </summary>
        public override void Pause()
        {
            LowProgressSubscriber?.Dispose();
            LowProgressSubscriber = null;
            HighProgressSubscriber?.Dispose();
            HighProgressSubscriber = null;
            base.Pause();
        }

        private void InitializeObservables()
        {
            // User deltas on the high bar are negated, so adding one to low progress moves the low
            // bar by the opposite step count, just as a low delta is subtracted from high
            // progress.
            LowProgressObservable = _lowSeekBar.ProgressObservable.Select(args => args.ProgressDelta);
            HighProgressObservable = _highSeekBar.ProgressObservable.Select(args => 
                args.FromUser ? -args.ProgressDelta : args.ProgressDelta);

            LowProgressSubscriber?.Dispose();
            LowProgressSubscriber = null;
            LowProgressSubscriber = LowProgressObservable.Subscribe(progressDelta =>
            {
                // The label is refreshed before the ignore check, so silent sets still show the
                // new value.
                SetLimitLabelText(true, LowRawValue);
                
                // ignore low progress change & this is silent
                if (_ignoreLowProgressChange) 
                { 
                    // The flag covers a single event.
                    _ignoreLowProgressChange = false;
                    return; 
                }

                var channel = GetChannel();
                // move high progress if low is locked
                if (_highSeekBar.Enabled && !IsCancelBtnClicked)
                {
                    // Opposite step for the high bar, clamped to 0..Max. For example, a low delta
                    // of +3 with high progress 1 gives -2, which is clamped to 0. The high limit
                    // is written before the silent set moves the bar.
                    var newProgress = ClampHighProgress(_highSeekBar.Progress - progressDelta);
                    SetHighOnChannel(channel, MathUtils.Interpolate(
                        MinHigh, MaxHigh,
                        0, _highSeekBar.Max, newProgress));
                    SetHighProgressSilently(newProgress);
                }
                // The low limit is written after any linked high change, and the servo is saved
                // once for both.
                SetLowOnChannel(channel, LowRawValue);
                ChannelUtils.SaveServo(channel, ChannelNumber);
            });
            HighProgressSubscriber?.Dispose();
            HighProgressSubscriber = null;
            HighProgressSubscriber = HighProgressObservable.Subscribe(progressDelta =>
            {
                // As on the low side, the label is updated even for an event that is then ignored.
                SetLimitLabelText(false, HighRawValue);

                // ignore high progress change & this is silent
                if (_ignoreHighProgressChange) 
                { 
                    _ignoreHighProgressChange = false;
                    return; 
                }

                var channel = GetChannel();
                // move low progress if high is locked
                if (_lowSeekBar.Enabled)
                {
                    // Reset and cancel in "both" mode set the low bar first and then the high bar.
                    // This handler sees the second change and clears the flag; the buttons clear it
                    // too, for a high bar that did not move, so later drags link the bars again.
                    if (!IsCancelBtnClicked)
                    {
                        // The already negated delta is added. For example, a user drag of +4 on
                        // the high bar arrives as -4 and moves low progress from 10 to 6.
                        var newProgress = ClampLowProgress(_lowSeekBar.Progress + progressDelta);
                        SetLowOnChannel(channel, MathUtils.Interpolate(
                            MinLow, MaxLow,
                            _lowSeekBar.Max, 0, newProgress));
                        SetLowProgressSilently(newProgress);
                    }
                    else
                    {
                        IsCancelBtnClicked = false;
                    }
                }
                // The high limit is written after any linked low change, and the servo is saved
                // once.
                SetHighOnChannel(channel, HighRawValue);
                ChannelUtils.SaveServo(channel, ChannelNumber);
            });
        }

        /// <summary>
        /// Raised around both-mode reset and cancel so the low subscriber skips linking.
        /// </summary>
        private bool IsCancelBtnClicked = false;
        private void SetLowProgressSilently(int progress)
        {
            // Recorded before the assignment because an unchanged progress may raise no event,
            // leaving the label to be refreshed here instead.
            var progressUnchanged = _lowSeekBar.Progress == progress;
            // Raised only while subscribed, so nothing is ignored during construction or while
            // paused.
            _ignoreLowProgressChange = LowProgressSubscriber != null;
            _lowSeekBar.Progress = progress;
            if (progressUnchanged) SetLimitLabelText(true, LowRawValue);
        }

        private void SetHighProgressSilently(int progress)
        {
            var progressUnchanged = _highSeekBar.Progress == progress;
            _ignoreHighProgressChange = HighProgressSubscriber != null;
            _highSeekBar.Progress = progress;
            if (progressUnchanged) SetLimitLabelText(false, HighRawValue);
        }

        /// <summary>
        /// Keeps linked progress inside the bar's 0..Max range.
        /// </summary>
        private int ClampHighProgress(int progress)
        {
            return Clamp(progress, 0, _highSeekBar.Max);
        }

        private int ClampLowProgress(int progress)
        {
            return Clamp(progress, 0, _lowSeekBar.Max);
        }

        /// <summary>
        /// Returns low for values below it and high for values above it. For example, Clamp(12, 0,
        /// 10) returns 10.
        /// </summary>
        private int Clamp(int value, int low, int high)
        {
            if (value < low) return low;
            if (value > high) return high;
            return value;
        }

        private void InitializeRadioButtons()
        {
            // Low enables only the low bar, both enables both bars, and high enables only the high
            // bar.
            _lowValueRadioButton = SetupRadioButton(Resource.Id.ChannelDualSliderLowValue, true, false);
            _bothRadioButton = SetupRadioButton(Resource.Id.ChannelDualSliderBoth, true, true);
            _highValueRadioButton = SetupRadioButton(Resource.Id.ChannelDualSliderHighValue, false, true);

            var radioButtonBackground = Globals.Theme == AppTheme.Light ? Resource.Drawable.radio_background_selector : Resource.Drawable.radio_background_selector_dark;
            // The both button gets the lock background, and the single-bar buttons get the plain
            // selector.
            var radioButtonLockBackground = Globals.Theme == AppTheme.Light ? Resource.Drawable.radio_background_lock : Resource.Drawable.radio_background_lock_dark;
            _lowValueRadioButton.SetBackgroundResource(radioButtonBackground);
            _bothRadioButton.SetBackgroundResource(radioButtonLockBackground);
            _highValueRadioButton.SetBackgroundResource(radioButtonBackground);
        }

        private RadioButton SetupRadioButton(int id, bool enablesLow, bool enablesHigh)
        {
            var lowHighRadioButton = FindViewById<RadioButton>(id);
            lowHighRadioButton.Click += (sender, args) =>
            {
                // Opening the panel first captures the cancel values if they are not yet captured,
                // before the bars' Enabled states change.
                ShowAdjustLayout();

                _lowSeekBar.Enabled = enablesLow;
                _highSeekBar.Enabled = enablesHigh;

                // Together, the three thumb checks give each enabled bar the selected thumb and a
                // disabled bar the unselected one.
                if (enablesLow)
                {
                    _highSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_unselected));
                }
                else
                {
                    _highSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_selected));
                }
                if (enablesHigh)
                {
                    _lowSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_unselected));
                }
                else
                {
                    _lowSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_selected));
                }

                if (enablesLow & enablesHigh)
                {
                    _lowSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_selected));
                    _highSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_selected));

                }
            };
            return lowHighRadioButton;
        }

        private void ShowAdjustLayout()
        {
            // This runs on every call while setFlag is false, even when the panel is already
            // visible.
            if (setFlag != true)
            {
                var servoChannel = GetChannel();
                _lastLowProgressValue = Convert.ToString(GetLowFromChannel(servoChannel));
                _lastHighProgressValue = Convert.ToString(GetHighFromChannel(servoChannel));
                setFlag = true;
            }

            // Expanded fires only when the panel was not already visible.
            if (_adjustLayout.Visibility == ViewStates.Visible) return;
            _adjustLayout.Visibility = ViewStates.Visible;
            _bothRadioButton.Visibility = ViewStates.Visible;
            _bothLabelLeftBorder.Visibility = ViewStates.Visible;

            Expanded?.Invoke(this, EventArgs.Empty);
        }

        private void HideAdjustLayout()
        {
            // Collapsed fires only when the panel was not already gone.
            if (_adjustLayout.Visibility == ViewStates.Gone) return;
            _adjustLayout.Visibility = ViewStates.Gone;
            _bothRadioButton.Visibility = ViewStates.Gone;
            _bothLabelLeftBorder.Visibility = ViewStates.Gone;
            Collapsed?.Invoke(this, EventArgs.Empty);
        }

        // Writes a limit into its label: a reversed servo shows its high limit in the first label
        // and its low limit in the second.
        private void SetLimitLabelText(bool low, int value)
        {
            var first = low != (GetChannel().Reverse == 1);
            // The limit text is shown in the low and high radio buttons themselves.
            SetValueLabelText(first ? _lowValueRadioButton : _highValueRadioButton,
                first ? _servoLabels.FirstPrefix : _servoLabels.SecondPrefix, value);
        }

        private void SetValueLabelText(TextView label, string prefix, int value)
        {
            // A prefix P with value 1200 gives "P 1200"; without a prefix only the number is
            // shown.
            if (!String.IsNullOrEmpty(prefix))
            {
                label.Text = string.Format("{0} {1}", prefix, value);
            }
            else
            {
                label.Text = string.Format("{0}", value);
            }
        }
        private int ConvertRawValueToProgress(int rawValue)
        {
            var progressValue = 0;
            // Later branches overwrite earlier ones, so with both bars enabled the high-bar
            // mapping wins, and with neither enabled the result is 0.
            if (_lowSeekBar.Enabled && _highSeekBar.Enabled)
            {
                progressValue = MathUtils.Interpolate(
                    MinLow, MaxLow,
                    _lowSeekBar.Max, 0, rawValue);
            }

            if (_lowSeekBar.Enabled)
            {
                progressValue = MathUtils.Interpolate(
                    MinLow, MaxLow,
                    _lowSeekBar.Max, 0, rawValue);
            }
            if (_highSeekBar.Enabled)
            {
                progressValue = MathUtils.Interpolate(
                    0, _highSeekBar?.Max ?? 0,
                    MinHigh, MaxHigh, rawValue);
            }

            return progressValue;
        }
    }
}
