/*
 * A numeric entry field that filters typing in place: only digits, '-' and the locale's decimal
 * separator are accepted, text is capped at 9 characters, and a second separator is dropped. When
 * SetRange gave distinct bounds, each edit must also yield a value inside the range or one that
 * could still grow into it. NormalSetup installs these filters, either in the constructor or, for
 * a control marked isFirstOnScreen, on its first click. SetRange before that setup only stores the
 * bounds; after it, SetRange rebuilds the filters at once.
 */
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;

namespace AirWare.UI.Controls
{
	class NumericalTextEntry : LinearLayout
	{
		private class SeparatorFilter : Java.Lang.Object, IInputFilter
		{
			private readonly string _separator;
			public SeparatorFilter(char sep)
			{
				_separator = sep.ToString();
			}

			/// <summary>
			/// Returning an empty string drops the insertion and returning null keeps it as typed.
			/// Only whether dest already holds a separator anywhere is checked, so typing '.' into
			/// "1.5" is dropped.
			/// </summary>
			public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
			{
				var chars = source.ToString();
				if (chars.Contains(_separator) && dest.ToString().Contains(_separator))
				{
					return new Java.Lang.String(string.Empty);
				}
				return null;
			}
		}

		private class RangeInputFilter : Java.Lang.Object, IInputFilter
		{
			private double _minValue;
			private double _maxValue;
			public RangeInputFilter(double minVal, double maxVal)
			{
				_minValue = minVal;
				_maxValue = maxVal;
			}

			public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
			{
				try
				{
					// Builds the text as it would read after the edit by swapping dest's span from
					// dstart to dend for the source, e.g. "2" with "5" appended gives "25"; it is
					// parsed with the current .NET culture.
					var text = dest.ToString().Remove(dstart, dend - dstart).Insert(dstart, source.ToString());
					var isDouble = double.TryParse(text, out var newVal);
					// With range 10..50, typing "2" gives 2, which is outside the range but
					// accepted as partial; "5" after it gives 25, in range. Typing "0" after "6"
					// gives 60, which is neither, so it is rejected.
					if (text.Length == 0 || isDouble && (IsInRange(_minValue, _maxValue, newVal) || IsPartialEntry(newVal)))
					{ 	
						return null;
					}
				}
				catch (Exception e)
				{
					Shared.SollazaLogger.WriteLine("FilterFormatted Error: " + e.Message);
				}
				// Anything else that fails to parse or can no longer reach the range is rejected,
				// including a lone "-" or separator while typing; clearing the field is allowed.
				// Returning the replaced span keeps the text as it was, for deletions too.
				return new Java.Lang.String(dest.ToString().Substring(dstart, dend - dstart));
			}

			/// <summary>
			/// Bounds are ordered first; a range that includes zero, such as -5..5, gets no partial
			/// allowance, so each intermediate value must already lie in range.
			/// </summary>
			private bool IsPartialEntry(double c)
			{
				var lo = Math.Min(_minValue, _maxValue);
				var hi = Math.Max(_minValue, _maxValue);
				// A value nearer zero than a range lying wholly on one side of zero may still grow into it.
				return (lo > 0 && c >= 0 && c < lo) || (hi < 0 && c <= 0 && c > hi);
			}

			private bool IsInRange(double a, double b, double c)
			{
				// Accepts bounds in either order, inclusive at both ends: IsInRange(50, 10, 30) is
				// true.
				return b > a ? c >= a && c <= b : c >= b && c <= a;
			}
		}

		private EditText _entry;
		/// <summary>
		/// Read once from the isFirstOnScreen styled attribute, defaulting to false.
		/// </summary>
		private readonly bool _isFirstOnScreen;

		private double _min;
		private double _max;

		/// <summary>
		/// Set by NormalSetup; until then, SetRange leaves filter building to that setup.
		/// </summary>
		private bool _initialSetupComplete;

		public EventHandler TextChanged;

		public string Text => _entry.Text;

		public float Value
		{
			get
			{
				var value = 0f;
				try
				{
					// A failed parse, such as on empty text, is caught and yields 0; unlike
					// NumberTextEdit, the value is never floored.
					value = Java.Text.NumberFormat.Instance.Parse(_entry.Text).FloatValue();
				}
				catch (Exception)
				{
					value = 0;
				}
				return value;
			}
			set
			{
				_entry.Text = Java.Text.NumberFormat.Instance.Format(value);
			}
		}

		public NumericalTextEntry(global::Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

			inflater.Inflate(Resource.Layout.NumericalTextEntry, this);

			TypedArray customAttributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.NumericalTextEntry);
			_isFirstOnScreen = customAttributes.GetBoolean(Resource.Styleable.NumericalTextEntry_isFirstOnScreen, false);
			customAttributes.Recycle();

			_entry = FindViewById<EditText>(Resource.Id.editBox);
			if(_isFirstOnScreen)
			{
				// The field gets no input method until Clicked runs NormalSetup.
				_entry.InputType = InputTypes.Null;
				_entry.Click += Clicked;
			}
			else
			{
				NormalSetup();
			}
		}

		private void Clicked(object sender, EventArgs e)
		{
			// Runs once, because the handler detaches itself below, so later clicks neither add
			// another TextChanged forwarder nor rebuild the filters.
			NormalSetup();
			_entry.RequestFocus();
			var imm = (InputMethodManager)global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.InputMethodService);
			// Shows the soft keyboard explicitly right after the field is switched to number
			// input.
			imm.ShowSoftInput(_entry, ShowFlags.Forced);
			_entry.Click -= Clicked;
		}

		private void NormalSetup()
		{
			_entry.InputType = InputTypes.ClassNumber;
			UpdateFilters();
			_entry.TextChanged += (s, e) =>
			{ 
				TextChanged?.Invoke(this, e);
			};
			_initialSetupComplete = true;
		}

		private void UpdateFilters()
		{
			string separator = Java.Text.DecimalFormatSymbols.GetInstance(Java.Util.Locale.Default).DecimalSeparator.ToString();
			// Equal bounds, including the default 0 and 0 when SetRange was never called, mean no
			// range filter is added.
			if (_min == _max)
			{
				_entry.SetFilters(new IInputFilter[] { 
					new InputFilterLengthFilter(9), 
					new SeparatorFilter(separator[0]) });
			}
			else
			{
				// Filters run in array order, so the range filter sees the raw edit before the
				// length and separator filters do.
				_entry.SetFilters(new IInputFilter[] {
					new RangeInputFilter(_min, _max),
					new InputFilterLengthFilter(9),
					new SeparatorFilter(separator[0]) });
			}
			string accptChars = "0123456789-" + separator;
			// Assigned after InputType, so this character set is the key listener in effect.
			_entry.KeyListener = DigitsKeyListener.GetInstance(accptChars);
		}

		public void SetRange(double min, double max)
		{
			_min = min;
			_max = max;
			// Before setup the bounds are only stored; NormalSetup applies them later through
			// UpdateFilters.
			if(_initialSetupComplete)
			{
				UpdateFilters();
			}
		}
	}
}
