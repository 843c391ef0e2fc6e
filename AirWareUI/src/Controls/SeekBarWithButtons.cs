/*
 * Combines a SeekBar, a value label and plus/minus long-press buttons into one integer control
 * whose changes are published through ValueObservable. The SeekBar works on an offset scale from 0
 * to max minus min, while Value holds the real number. UpdateControlsWithNewValue maps a value
 * onto the bar, and the drag handler maps it back through MathUtils.Interpolate. View fields are
 * only found in OnFinishInflate, which also sets a default range of 0 to 100 and a value of 0, so
 * members that touch the views work only after it. Every Value assignment emits an event, and
 * FromUser is true only while a drag is being handled.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AirWare.UI.Controls;
using Shared;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Slider widget with +/- buttons used throughout AirWare. Usage:
    /// - Set default value
    /// - Listen for value changed
    /// - Set slider controls accordingly
    /// </summary>
    class SeekBarWithButtons : LinearLayout
    {
        /// <summary>
        /// Delta is the new value minus the previous one; for example, going from 10 to 13 gives 3.
        /// </summary>
        public class ValueChangedEventArgs
        {
            public int Value { get; set; }
        
            public int Delta { get; set; }
        
            public bool FromUser { get; set; }
        }

        /// <summary>
        /// Drag step in progress units; at 1 no rounding is done.
        /// </summary>
        public int DragInterval { get; set; } = 1;

        /// <summary>
        /// Exposed only as an observable so that outside code cannot push values into it.
        /// </summary>
        private readonly Subject<ValueChangedEventArgs> _valueSubject;
        public IObservable<ValueChangedEventArgs> ValueObservable => _valueSubject.AsObservable();

        private int _value;
        private SeekBar _seekBar;
        private TextView _label;
        private LongPressableButton _minusButton;
        private LongPressableButton _plusButton;
        private int _min;
        private int _max;
        private bool _hideButtons;

        public bool Enabled
        {
            get { return _seekBar.Enabled; }
            set { UpdateEnabled(value); }
        }

        public SeekBarWithButtons(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _valueSubject = new Subject<ValueChangedEventArgs>();

            InitializeViews(context);
            // The hideButtons attribute is read here but applied later, in OnFinishInflate.
            GetLayoutAttributes(context, attrs);
        }

        public int MinimumValue
        {
            get { return _min; }
            private set { _min = value; }
        }

        public int MaximumValue
        {
            get { return _max; }
            private set { _max = value; }
        }

        /// <summary>
        /// Only resizes the SeekBar; the current Value is neither clamped nor redrawn.
        /// </summary>
        public void SetRange(int min, int max)
        {
            MinimumValue = min;
            MaximumValue = max;
            SetMaximumForSeekbar();
        }

        private void InitializeViews(Context context)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.SeekBarWithButtons, this);
        }

        private void GetLayoutAttributes(Context context, IAttributeSet attrs)
        {
            var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.SeekBarWithButtons);
            _hideButtons = attributes.GetBoolean(Resource.Styleable.SeekBarWithButtons_hideButtons, false);
            attributes.Recycle();
        }

        public int Value
        {
            get { return _value; }
            // No clamping happens here; only IncrementValue limits values to the range.
            set
            {
                _previousValue = _value;
                _value = value;
                UpdateControlsWithNewValue(Value);
                // Emitted even when the value is unchanged, in which case Delta is 0.
                _valueSubject.OnNext(new ValueChangedEventArgs
                {
                    Value = this.Value,
                    FromUser = _fromUser,
                    Delta = Value - _previousValue,
                });
            }
        }

        private void UpdateControlsWithNewValue(int value)
        {
            // Progress is offset by the minimum: with a range of -100 to 100, a Value of 25 sets
            // Progress to 125 on a bar whose Max is 200.
            _seekBar.Progress = value - MinimumValue;
            _label.Text = $"{value}";
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            // Must come first, because every later step uses the found views.
            FindControls();

            if (_hideButtons)
            {
                HideButtons();
            }

            UpdateEnabled(true);
            RegisterEventHandlers();

            // Default range and value; the Value = 0 assignment emits one event with Delta 0.
            SetRange(0, 100);
            InitializeValue();
        }

        private void InitializeValue()
        {
            _previousValue = 0;
            Value = 0;
        }

        private void HideButtons()
        {
            _minusButton.Visibility = ViewStates.Gone;
            _plusButton.Visibility = ViewStates.Gone;
            // The value label is hidden along with the buttons.
            _label.Visibility = ViewStates.Gone;
        }

        private void SetMaximumForSeekbar()
        {
            var newMax = _max - _min;
            _seekBar.Max = newMax;
        }

        private void FindControls()
        {
            _seekBar = FindViewById<SeekBar>(Resource.Id.slider);
            _label = FindViewById<TextView>(Resource.Id.sliderValue);
            _minusButton = FindViewById<LongPressableButton>(Resource.Id.SeekBarMinusButton);
            _plusButton = FindViewById<LongPressableButton>(Resource.Id.SeekBarPlusButton);
        }

        private bool _fromUser;

        private int _previousValue;

        private int RoundToMultiple(int value, int multiple)
        {
            // Integer division rounds to the nearest multiple, with halves going up: 37 with a
            // multiple of 5 gives 35, and 38 gives 40.
            var newValue = ((value + multiple / 2) / multiple) * multiple;

            return newValue;
        }

        private void RegisterEventHandlers()
        {
            _seekBar.ProgressChanged += (sender, args) =>
            {
                if (args.FromUser)
                {
                    // Set only around the Value assignment, so the emitted event reports FromUser
                    // true.
                    _fromUser = true;
                    var progress = _seekBar.Progress;

                    if (DragInterval > 1)
                    {
                        // Rounding can go past the bar's Max, so the result is capped: with Max 98
                        // and an interval of 5, 98 rounds to 100 and is capped back to 98.
                        progress = Math.Min(RoundToMultiple(progress, DragInterval), _seekBar.Max);
                    }

                    // Setting Value moves the SeekBar again, but that change is not from the user,
                    // so this branch does not run a second time.
                    Value = MathUtils.Interpolate(MinimumValue, MaximumValue, 0, _seekBar.Max, progress);
                    _fromUser = false;
                }
            };

            // Long-press ticks arrive on timer threads, so they are posted to the UI thread before
            // Value and the views are updated.
            _plusButton.LongPressTick += (sender, args) => { Post(() => IncrementValue(1)); };

            _minusButton.LongPressTick += (sender, args) => { Post(() => IncrementValue(-1)); };
        }

        public void IncrementValue(int amount)
        {
            // UpdateEnabled leaves the buttons active, so their ticks are ignored here while the
            // seek bar is disabled.
            if (Enabled == false)
                return;

            var newValue = Value + amount;

            // Clamped to the range, so a tick at either limit emits the same value again with
            // Delta 0.
            if (newValue < MinimumValue)
            {
                newValue = MinimumValue;
            }

            if (newValue > MaximumValue)
            {
                newValue = MaximumValue;
            }

            Value = newValue;
        }

        private void UpdateEnabled(bool value)
        {
            _seekBar.Enabled = value;
            
            ChangeThumbToSelected(value);
        }

        public void ChangeThumbToSelected(bool value)
        {
            // Uses the selected thumb when enabled and the unselected thumb when disabled.
            _seekBar.SetThumb(value ? ContextCompat.GetDrawable(Context, Resource.Drawable.slider_selected) : ContextCompat.GetDrawable(Context, Resource.Drawable.slider_unselected));
        }
    }
}
