/*
 * Lets the user view and edit one channel's sub-trim with a seek bar whose progress, from 0 to Max
 * minus Min, maps to a raw value between MinRawValue and MaxRawValue. On construction the servo's
 * stored sub-trim is read and halved, then shown on the value checkbox and used to place the seek
 * bar. Each progress change updates the label. Through a throttled subscription it also writes the
 * doubled value back with ChannelUtils.SaveServo, but only when it differs from the cached
 * hardware value. During plus/minus long presses a 500 ms timer re-sends the label value while it
 * still differs from that cache. Pause tears down the timer and both subscriptions, and Resume
 * rebuilds them.
 */
using System;
using System.Reactive.Linq;
using System.Timers;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using IXInterface.Model;
using Shared;
using AirWare.UI.Util;
using Application = Android.App.Application;
using Utils = AirWare.UI.Util.Utils;

namespace AirWare.UI.Controls {
    /// <summary>
    /// Expandable channel control: clicking the value checkbox opens the manipulation layout and
    /// raises Expanded, and the OK button collapses it and raises Collapsed.
    /// </summary>
    public class ChannelSubTrimControl : ControlWithChannelMonitor, IExpandableChannelControl {
        private LinearLayout _subLayout;
        private CheckBox _valueCheckbox;
        private SeekBarWithTickMarks _seekbar;
        /// <summary>
        /// Cache of the last raw value read from or written to the servo; both the throttled
        /// subscriber and the timer compare against it, so they save only when the value has
        /// changed.
        /// </summary>
        private int _rawProgressValueThatWeThinkTheHardwareHas;
        private static readonly int _defaultRawValue = 0;
        private System.Timers.Timer _timer;

        /// <summary>
        /// Read once during construction to size the seek bar and fill the min/max labels, so
        /// changing them later affects only the two conversion methods.
        /// </summary>
        public int MinRawValue { get; set; } = -450;
        public int MaxRawValue { get; set; } = 450;
        /// <summary>
        /// Label text captured when the value checkbox is clicked; Cancel parses it back to restore
        /// the seek bar.
        /// </summary>
        private string _lastProgressValue;

        public ChannelSubTrimControl(Context context, int channelNumber) : base(context, channelNumber) {
            InitializeView(context);
            // InitializeView must run first so the seek bar exists and has its Max. Reading the
            // hardware also fills the cache, so if this progress change reaches the throttled
            // subscriber it finds no difference and writes nothing.
            SetProgress(ConvertRawValueToProgress(GetSubTrimFromHardware()));
        }

        public IDisposable RawSubTrimValueSubscriber;
        public IDisposable ThrottledSubscriber;
        public IObservable<int> RawSubTrimValueObservable { get; private set; }

        /// <summary>
        /// Progress position for the default raw value, used by the Reset button.
        /// </summary>
        private int DefaultProgressValue => ConvertRawValueToProgress(_defaultRawValue);
        
        protected override void InitializeView(Context context) {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.ChannelSubTrimControl, this);
            InitializeMemberControls();
            InitializeLabels();
            // With the default limits this gives a progress range of 900, the same width as the
            // raw range of -450 to 450.
            _seekbar.Max = MaxRawValue - MinRawValue;

            // The observable must exist before SaveValueToHardwareContinuously subscribes to it,
            // and Max must already be set for the conversion.
            RawSubTrimValueObservable = _seekbar.ProgressObservable.Select(args => ConvertProgressToRawValue(args.Progress));
            SaveValueToHardwareContinuously();
            SetupClickHandlersForButtons();
            InitializeTimer();
            base.InitializeView(context);
        }

        /// <summary>
        /// The timer is created stopped: long-press ticks start it and long-press cancel stops it.
        /// Any earlier timer is disposed first so Resume can call this again.
        /// </summary>
        private void InitializeTimer(int windowDurationInMilliSeconds = 500) {
            var timerDuration = TimeSpan.FromMilliseconds(windowDurationInMilliSeconds);

            _timer?.Dispose(); // extra lick of cleanup. :)

            _timer = new System.Timers.Timer(timerDuration.TotalMilliseconds)
            {
                AutoReset = true,
            };
            _timer.Elapsed += OnTimerOnElapsed;
        }
        
        /// <summary>
        /// Elapsed fires on a thread-pool thread. The value is parsed from the label text rather
        /// than read from the seek bar.
        /// </summary>
        private async void OnTimerOnElapsed(object sender, ElapsedEventArgs args) {
            // Check to see if the current UI state (even if released) matches the current possible Hardware state.
            // If match, do nothing.  If no match, set the new hardware state by the UI state.
            int rawValueDisplayedInUi = Convert.ToInt32(_valueCheckbox.Text);
            
            if (rawValueDisplayedInUi != _rawProgressValueThatWeThinkTheHardwareHas) {
                SetHardwareSubTrim(rawValueDisplayedInUi);
            }
        }

        private void SetupClickHandlersForButtons() {

            var okButton = FindViewById<Button>(Resource.Id.ChannelSubTrimOkButton);
            okButton.Click += (sender, args) => { HideSubLayout(); };
            
            var resetButton = FindViewById<Button>(Resource.Id.ChannelSubTrimResetButton);
            // Reset only moves the seek bar; saving happens through the progress subscriptions,
            // and the sub-layout stays open.
            resetButton.Click += (sender, args) => { SetProgress(DefaultProgressValue); };

            var cancelButton = FindViewById<Button>(Resource.Id.ChannelSubTrimCancelButton);
            cancelButton.Click += (sender, args) => {
                // Restores the value that was shown when the layout was opened; like Reset, this
                // leaves the layout open.
                var lastKnownGoodProgressValue = ConvertRawValueToProgress(Convert.ToInt32(_lastProgressValue));
                SetProgress(lastKnownGoodProgressValue);
            };
        }

        private void InitializeMemberControls() {
            _subLayout = FindViewById<LinearLayout>(Resource.Id.ChannelSubTrimManipulationLayout);
            _seekbar = FindViewById<SeekBarWithTickMarks>(Resource.Id.ChannelSubTrimProgress);
        }

        /// <summary>
        /// Two subscriptions on the same progress stream: the first updates the label on every
        /// change, and the second goes through ThrottledObservable with a parameter of 50 before
        /// saving. Earlier subscriptions are disposed first so repeated Resume calls leave no
        /// duplicates.
        /// </summary>
        private void SaveValueToHardwareContinuously() {
            RawSubTrimValueSubscriber?.Dispose();
            RawSubTrimValueSubscriber = null;
            RawSubTrimValueSubscriber = RawSubTrimValueObservable.Subscribe(SetValueLabelText);
            
            ThrottledSubscriber?.Dispose();
            ThrottledSubscriber = null;

            ThrottledSubscriber = new ThrottledObservable<int>(RawSubTrimValueObservable, 50).Subscribe(rawValue => {
                var currentHardwareSubTrim = _rawProgressValueThatWeThinkTheHardwareHas;

                // Skips the write when the cache already matches, for example after the timer has
                // sent the same value.
                if (rawValue != currentHardwareSubTrim) {
                    SetHardwareSubTrim(rawValue);
                }
            });
        }

        /// <summary>
        /// Tears down the timer and both subscriptions. Resume recreates the timer and both
        /// subscriptions.
        /// </summary>
        public override void Pause() {

            // Guarded so a second Pause does nothing here; afterwards the long-press handlers see
            // a null timer and leave it alone.
            if (_timer != null) {
                _timer.Elapsed -= OnTimerOnElapsed;
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
            
            RawSubTrimValueSubscriber?.Dispose();
            RawSubTrimValueSubscriber = null;
            
            ThrottledSubscriber?.Dispose();
            ThrottledSubscriber = null;
            
            base.Pause();
        }

        public override void Resume() {
            // Recreates what Pause disposed; the seek bar keeps its position and the cache is not
            // re-read from the servo.
            InitializeTimer();
            SaveValueToHardwareContinuously();
            base.Resume();
        }

        private void SetProgress(int progress) {
            _seekbar.Progress = progress;
        }
        
        private void HideSubLayout() {
            // The early return means Collapsed is raised once per collapse.
            if (_subLayout.Visibility == ViewStates.Gone) return;
            _subLayout.Visibility = ViewStates.Gone;
            _valueCheckbox.Enabled = true;
            // Re-enabling and unchecking the checkbox lets the next click open the layout again.
            _valueCheckbox.Checked = false;
            Collapsed?.Invoke(this, EventArgs.Empty);
        }

        private int GetSubTrimFromHardware() {
            // The servo stores twice the displayed value. Integer division truncates, so a stored
            // 301 shows as 150. This call also overwrites the cache and the label.
            _rawProgressValueThatWeThinkTheHardwareHas = Channel.SubTrim / 2;
            SetValueLabelText(_rawProgressValueThatWeThinkTheHardwareHas);
            return _rawProgressValueThatWeThinkTheHardwareHas;
        }

        /// <summary>
        /// Looked up through ChannelUtils on each access, with the channel number cast to byte.
        /// </summary>
        private IServo Channel => ChannelUtils.GetServo((byte) ChannelNumber);

        /// <summary>
        /// Writes rawValue times 2 as a short, so 450 becomes 900, then saves the servo and updates
        /// the cache. It is called both from the throttled subscriber and from the timer's thread.
        /// </summary>
        private async void SetHardwareSubTrim(int rawValue) {
            var channel = Channel;
            channel.SubTrim = (short) (rawValue*2);
            ChannelUtils.SaveServo(channel, ChannelNumber);
            _rawProgressValueThatWeThinkTheHardwareHas = rawValue;
        }
        
        private void InitializeLabels() {
            _valueCheckbox = FindViewById<CheckBox>(Resource.Id.ChannelSubTrimValue);
            _valueCheckbox.Click += (sender, args) => {
                // Captured before expanding so Cancel can return to it.
                _lastProgressValue = _valueCheckbox.Text;
                ShowSubLayout();
            };
            var checkboxDrawable = Globals.Theme == AppTheme.Light ? Resource.Drawable.radio_background_selector : Resource.Drawable.radio_background_selector_dark;
            _valueCheckbox.SetBackgroundResource(checkboxDrawable);
            
            var minLabel = FindViewById<TextView>(Resource.Id.ChannelSubTrimMinLabel);
            minLabel.Text = $"{MinRawValue}";

            var maxLabel = FindViewById<TextView>(Resource.Id.ChannelSubTrimMaxLabel);
            maxLabel.Text = $"{MaxRawValue}";

            var buttonDrawable = Globals.Theme == AppTheme.Light ? Resource.Drawable.button_box : Resource.Drawable.button_box_dark;
            
            
            
            // Minus button on long press handler.
            var minusButton = FindViewById<LongPressableButton>(Resource.Id.MinusButton);
            minusButton.LongPressTick += (s, e) => {
                // Ticks are posted to the UI synchronization context because the seek bar is
                // changed here. A tick finding the timer stopped starts it, and each tick moves
                // one progress step down.
                Application.SynchronizationContext.Post(_ => {
                    if (_timer != null && !_timer.Enabled) {
                        _timer.Start();
                    }
                    _seekbar.Progress = _seekbar.Progress - 1;
                }, null);
            };
            minusButton.LongPressCancel += (s, e)  => {
                // Release stops the re-send timer; the null-conditional covers a paused control
                // whose timer was set to null.
                _timer?.Stop();
            };
            minusButton.SetBackgroundResource((buttonDrawable));
            
            // Plus button on long press handler.
            var plusButton = FindViewById<LongPressableButton>(Resource.Id.PlusButton);
            // Mirror of the minus handler, moving one progress step up.
            plusButton.LongPressTick += (s, e) => {
                Application.SynchronizationContext.Post(_ => {
                    if (_timer != null && !_timer.Enabled) {
                        _timer.Start();
                    }
                    _seekbar.Progress = _seekbar.Progress + 1;
                }, null);
            };
            plusButton.LongPressCancel += (s, e)  => {
                _timer?.Stop();
            };
            plusButton.SetBackgroundResource((buttonDrawable));
        }

        private void ShowSubLayout() {
            // Disabling the checkbox while expanded keeps a second click from overwriting the
            // captured Cancel value.
            if (_subLayout.Visibility == ViewStates.Visible) return;
            _subLayout.Visibility = ViewStates.Visible;
            _valueCheckbox.Enabled = false;
            Expanded?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Expanded, Collapsed;
        
        private void SetValueLabelText(int rawValue) {
            _valueCheckbox.Text = $"{rawValue}";
        }

        private int ConvertProgressToRawValue(int progress) {
            // Both conversions use MathUtils.Interpolate with the raw and progress ranges swapped;
            // before the seek bar has been found, its range is taken as 0 to 0.
            return MathUtils.Interpolate(MinRawValue, MaxRawValue, 0, _seekbar?.Max ?? 0, progress);
        }

        private int ConvertRawValueToProgress(int rawValue) {
            return MathUtils.Interpolate(0, _seekbar?.Max ?? 0, MinRawValue, MaxRawValue, rawValue);
        }
    }
}
