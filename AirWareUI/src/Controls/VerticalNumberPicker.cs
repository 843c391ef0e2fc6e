/*
 * Number entry with plus and minus buttons around an EditText, bounded by MinValue and MaxValue
 * and stepped by an increment read from layout attributes. An input filter rejects typed text that
 * would not parse to a number inside the bounds, while the Value setter and the buttons clamp to
 * the bounds. ValueChanged is raised from the Value setter and from every text change, so both
 * button presses and typing reach subscribers.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Lang;
using Shared;

namespace AirWare.UI.Controls
{
    class VerticalNumberPicker : LinearLayout
    {
        class InputFilterMinMax : Java.Lang.Object, IInputFilter
        {
            private long _min, _max;

            public InputFilterMinMax(long min, long max)
            {
                this._min = min;
                this._max = max;
            }

            /// <summary>
            /// Rebuilds the text as it would read after the edit. If that parses to a long within
            /// range, it returns null to accept the edit; otherwise it returns an empty string,
            /// which drops only the inserted characters. With a range of 0..100 and text "50",
            /// typing "0" gives "500", and the "0" is dropped.
            /// </summary>
            public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
            {
                try
                {
                    string destString = dest.ToString();
                    string resultingTxt = destString.Substring(0, dstart) + source.ToString().Substring(start, end - start) + destString.Substring(dend);
                    bool isValidParse = long.TryParse(resultingTxt, out var input);
                    if (isValidParse && IsInRange(_min, _max, input))
                    {
                        return null;
                    }

                    return new Java.Lang.String("");
                }
                catch (System.Exception e)
                {
                    SollazaLogger.WriteLine("FilterFormatted Error: " + e.Message);
                    return new Java.Lang.String("");
                }
            }

            private bool IsInRange(long min, long max, long input)
            {
                // Accepts bounds in either order: min 10 and max 0 allow 0..10.
                if (max > min)
                {
                    return (input >= min) && (input <= max);
                }
                else
                {
                    return (input >= max) && (input <= min);
                }
            }
        }

        private int _increment = 1;
        public long _minValue = int.MaxValue;
        public long _maxValue = int.MinValue;
        public long MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                UpdateFilters();
            }
        }

        public long MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                UpdateFilters();
            }
        }

        private ImageButton _plusBtn;
        private ImageButton _minusBtn;
        private EditText _editText;

        public event EventHandler ValueChanged;
        public VerticalNumberPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The defaults make an unset bound the full int range. Setting MinValue and MaxValue
            // here calls UpdateFilters, which does nothing yet because the EditText is not looked
            // up until FindControls.
            TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.VerticalNumberPicker);
            MinValue = a.GetInteger(Resource.Styleable.VerticalNumberPicker_vnp_min, Int32.MinValue);
            MaxValue = a.GetInteger(Resource.Styleable.VerticalNumberPicker_vnp_max, Int32.MaxValue);
            _increment = a.GetInteger(Resource.Styleable.VerticalNumberPicker_vnp_increment, 1);
            a.Recycle();

            InflateViews(context);
            FindControls(context);
            RegisterEventHandlers();
        }

        private void InflateViews(Context context)
        {
            var inflater = context.GetSystemService("layout_inflater") as LayoutInflater;
            inflater.Inflate(Resource.Layout.VerticalNumberPicker, this);
        }

        private void FindControls(Context context)
        {
            _editText = FindViewById<EditText>(Resource.Id.text_value);
            // Installs the filter now that the EditText exists; each later bound change replaces
            // it with a new one built from the current bounds.
            UpdateFilters();
            _editText.ImeOptions = ImeAction.ImeFlagNoExtractUi;

            _plusBtn = FindViewById<ImageButton>(Resource.Id.button_plus);
            _minusBtn = FindViewById<ImageButton>(Resource.Id.button_minus);
        }

        private void UpdateFilters()
        {
            _editText?.SetFilters(new IInputFilter[] { new InputFilterMinMax(MinValue, MaxValue) });
        }

        public long Value
        {
            get
            {
                long val = 0;
                try
                {
                    // Text that doesn't convert, such as an empty box, leaves the result at 0.
                    val = Convert.ToInt64(_editText.Text);

                }
                catch (System.Exception)
                {

                }
                return val;
            }
            set
            {
                // Clamps to the bounds before writing, so with MaxValue 10, setting 15 shows 10.
                long val = value;
                if (val > MaxValue)
                    val = MaxValue;
                else if (val < MinValue)
                    val = MinValue;

                _editText.Text = val.ToString();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void RegisterEventHandlers()
        {
            _plusBtn.Click += (sender, args) =>
            {
                // With increment 5, MaxValue 10 and value 9, the sum 14 is capped to 10.
                long newValue = Value + _increment;
                if (newValue > MaxValue)
                {
                    newValue = MaxValue;
                }

                Value = newValue;
            };

            _minusBtn.Click += (sender, args) =>
            {
                long newValue = Value - _increment;
                if (newValue < MinValue)
                {
                    newValue = MinValue;
                }

                Value = newValue;
            };

            // Fires on any text change, including the ones made by the Value setter.
            _editText.TextChanged += (sender, args) =>
            {
                ValueChanged?.Invoke(this, EventArgs.Empty);
            };
        }
    }
}
