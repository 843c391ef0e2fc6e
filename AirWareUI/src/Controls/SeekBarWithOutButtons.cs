using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Shared;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Value is the new value, Delta its change from the previous one, and FromUser true only for
    /// a drag of the bar.
    /// </summary>
    public class SeekbarValueChangedEventArgs : EventArgs
    {
        public int Value { get; set; }

        public int Delta { get; set; }

        public bool FromUser { get; set; }
    }

    /// <summary>
    /// The slider of SeekBarWithButtons without its buttons and label, for rows that bring their
    /// own. Value runs from MinimumValue to MaximumValue; ValueChanged is raised on every set.
    /// </summary>
    public class SeekBarWithOutButtons : LinearLayout
    {
        private SeekBar _seekBar;
        private int _value;
        private bool _fromUser;

        public int DragInterval { get; set; } = 1;

        public int MinimumValue { get; private set; }

        public int MaximumValue { get; private set; } = 100;

        public event EventHandler<SeekbarValueChangedEventArgs> ValueChanged;

        public SeekBarWithOutButtons(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.SeekBarWithOutButtons, this);
            _seekBar = FindViewById<SeekBar>(Resource.Id.slider);
            _seekBar.Max = MaximumValue - MinimumValue;
            _seekBar.ProgressChanged += (sender, args) =>
            {
                if (!args.FromUser)
                    return;
                var progress = _seekBar.Progress;
                // Drags snap to the nearest multiple of the interval, halves going up.
                if (DragInterval > 1)
                {
                    progress = ((progress + DragInterval / 2) / DragInterval) * DragInterval;
                }
                _fromUser = true;
                Value = MathUtils.Interpolate(MinimumValue, MaximumValue, 0, _seekBar.Max, progress);
                _fromUser = false;
            };
        }

        public int Value
        {
            get { return _value; }
            set
            {
                var previous = _value;
                _value = value;
                _seekBar.Progress = value - MinimumValue;
                ValueChanged?.Invoke(this, new SeekbarValueChangedEventArgs { Value = value, Delta = value - previous, FromUser = _fromUser });
            }
        }

        /// <summary>
        /// Does not clamp the current Value to the new range.
        /// </summary>
        public void SetRange(int min, int max)
        {
            MinimumValue = min;
            MaximumValue = max;
            _seekBar.Max = max - min;
        }

        /// <summary>
        /// Steps the value, clamped to the range; a disabled bar does not move.
        /// </summary>
        public void IncrementValue(int amount)
        {
            if (!_seekBar.Enabled)
                return;
            Value = Math.Max(MinimumValue, Math.Min(MaximumValue, Value + amount));
        }

        public void ChangeThumbToSelected(bool value)
        {
            _seekBar.SetThumb(ContextCompat.GetDrawable(Context, value ? Resource.Drawable.slider_selected : Resource.Drawable.slider_unselected));
        }
    }
}
