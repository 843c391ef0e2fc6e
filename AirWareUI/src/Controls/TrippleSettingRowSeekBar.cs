/*
 * Compound view that inflates a layout holding a title, three tappable value labels, three
 * SeekBarWithButtons sliders, plus and minus buttons, and OK, Cancel and Reset buttons. The
 * constructor inflates the layout and reads the name, unit, range and view-name attributes.
 * OnFinishInflate then finds the child views, applies the range, sets each slider to 0 and wires
 * the handlers, so any member that touches a view depends on that step having run. _isExpanded and
 * the three option flags, which mark the selected slider, are both read by UpdateMainContainer to
 * color the labels and to show or hide the extra controls. Slider moves, the plus and minus
 * buttons and the public value setters all end in UpdateTextValues, which keeps the labels
 * matching the slider values.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Shared;

namespace AirWare.UI.Controls
{
	/// <summary>
	/// Row with three values. Tapping a value expands the editor with that slider selected. OK
	/// keeps the changes, and Cancel restores the values captured when the row opened.
	/// </summary>
	internal class TrippleSettingRowSeekBar : ExpandableLayout
	{
		/// <summary>
		/// Backs the overridden Enabled; HandleTextViewClick, the label text colors and the
		/// visibility of the extra controls all read it.
		/// </summary>
		private bool _enabled = true;
		
		private LinearLayout _mainContainer;
		private LinearLayout _additionalControls;

		private TextView _rowTitle;
		public TextView ExtraRowTitle;
		private FrameLayout _rowHighlight;
		
		private TextView _firstTextView;
		private TextView _secondTextView;
		private TextView _thirdTextView;
		
		private SeekBarWithButtons _firstSeekBar;
		private SeekBarWithButtons _secondSeekBar;
		private SeekBarWithButtons _thirdSeekBar;
		
		private Space _secondSeekBarSpace;
		private Space _thirdSeekBarSpace;

		private Button _okButton;
		private Button _cancelButton;
		private Button _resetButton;

		/// <summary>
		/// Snapshot written when the row opens and on OK, and read back by Cancel.
		/// </summary>
		private int _savedFirstValue;
		private int _savedSecondValue;		
		private int _savedThirdValue;

		/// <summary>
		/// Marks whether the first slider is one that plus and minus move; the setter also switches
		/// that slider's thumb to its selected look.
		/// </summary>
		private bool _optionAEnabled;

		public bool OptionAEnabled
		{
			get { return _optionAEnabled; }
			set 
			{ 
				_optionAEnabled = value;
				_firstSeekBar.ChangeThumbToSelected(_optionAEnabled);
			}
		}

		private bool _optionBEnabled;

		public bool OptionBEnabled
		{
			get => _optionBEnabled;
			set 
			{ 
				_optionBEnabled = value;
				_secondSeekBar.ChangeThumbToSelected(_optionBEnabled);
			}
		}
		
		private bool _optionCEnabled;

		public bool OptionCEnabled
		{
			get => _optionCEnabled;
			set 
			{ 
				_optionCEnabled = value;
				_thirdSeekBar.ChangeThumbToSelected(_optionCEnabled);
			}
		}
		
		private int _min;

		private int _max;

		private string _name;

		private bool _labelHighlight;

		private string _unit;
		
		/// <summary>
		/// True from a tap on a value label until OK or Cancel; it selects the grey container
		/// background and the white text of the selected label.
		/// </summary>
		private bool _isExpanded;

		public string LabelName
		{
			get { return _name; }
			set
			{
				// Refreshes the title, highlight and labels together through UpdateControls.
				_name = value; 
				UpdateControls();
			}
		}

		private Dictionary<int, string> _valueDictionary;

		private string _leftViewName;
		private string _rightViewName;

		public string LeftViewName
		{
			get { return _leftViewName; }
			set
			{
				_leftViewName = value;
				UpdateControls();
			}
		}

		public string RightViewName
		{
			get { return _rightViewName; }
			set
			{
				_rightViewName = value;
				UpdateControls();
			}
		}

		public bool HighlightLabel
		{
			get { return _labelHighlight; }
			set
			{
				_labelHighlight = value;
				UpdateHighlight();
			}
		}

		public int FirstValue
		{
			get { return _firstSeekBar.Value; }
			set
			{
				_firstSeekBar.Value = value;
				UpdateTextValues();
			}
		}

		public int SecondValue
		{
			get { return _secondSeekBar.Value; }
			set
			{
				_secondSeekBar.Value = value;
				UpdateTextValues();
			}
		}

		public int ThirdValue
		{
			get { return _thirdSeekBar.Value; }
			set
			{
				_thirdSeekBar.Value = value;
				UpdateTextValues();
			}
		}

		public Dictionary<int, string> ValueDictionary
		{
			get { return _valueDictionary; }
			set
			{
				_valueDictionary = value;

				_min = 0;
				// The sliders then step through the dictionary keys: four entries give a range of
				// 0 to 3. This replaces any range set earlier by the attributes or by
				// SetFirstRange and its siblings.
				_max = _valueDictionary.Count - 1;
				
				_firstSeekBar.SetRange(_min, _max);
				_secondSeekBar.SetRange(_min, _max);
				_thirdSeekBar.SetRange(_min, _max);
				UpdateControls();
				UpdateTextValues();
			}
		}

		public override bool Enabled
		{
			get => _enabled;
			set 
			{
				_enabled = value;

				// Disabling clears all three selections, and enabling does not restore them, so a
				// value has to be tapped again before plus and minus move anything.
				if (!_enabled)
				{
					OptionAEnabled = value;	
					OptionBEnabled = value;
					OptionCEnabled = value;
				}

				UpdateMainContainer();
			}
		}

		public TrippleSettingRowSeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			InflateViews();
			GetLayoutAttributes(context, attrs);
		}

		/// <summary>
		/// Subscribes straight to the button's Click, so it needs the buttons found in
		/// OnFinishInflate; the handler runs alongside the internal OK logic that collapses the row
		/// and saves the values.
		/// </summary>
		public event EventHandler OkClicked
		{
			add => _okButton.Click += value;
			remove => _okButton.Click -= value;
		}
		
		public event EventHandler CancelClicked
		{
			add => _cancelButton.Click += value;
			remove => _cancelButton.Click -= value;
		}
		
		public event EventHandler ResetClicked
		{
			add => _resetButton.Click += value;
			remove => _resetButton.Click -= value;
		}

		public IObservable<int> FirstValueContinuousObservable
		{
			get
			{
				// Each read builds a new query that maps the slider's change arguments to the bare
				// integer value.
				return _firstSeekBar.ValueObservable.Select(args => args.Value);
			}
		}
		
		public IObservable<int> SecondValueContinuousObservable
		{
			get
			{
				return _secondSeekBar.ValueObservable.Select(args => args.Value);
			}
		}

		public IObservable<int> ThirdValueContinuousObservable
		{
			get
			{
				return _thirdSeekBar.ValueObservable.Select(args => args.Value);
			}
		}

		public IObservable<int> GetFirstThrottledObservable(TimeSpan windowDuration)
		{
			// Wraps the continuous stream in ThrottledObservable with the given window, and builds
			// a new one on every call.
			return new ThrottledObservable<int>(FirstValueContinuousObservable, windowDuration);
		}

		public IObservable<int> GetSecondThrottledObservable(TimeSpan windowDuration)
		{
			return new ThrottledObservable<int>(SecondValueContinuousObservable, windowDuration);
		}
		
		public IObservable<int> GetThirdThrottledObservable(TimeSpan windowDuration)
		{
			return new ThrottledObservable<int>(ThirdValueContinuousObservable, windowDuration);
		}

		/// <summary>
		/// Overrides only this slider's range; a later ValueDictionary assignment resets all three
		/// sliders to 0..Count-1.
		/// </summary>
		public void SetFirstRange(int min, int max)
		{
			_firstSeekBar.SetRange(min, max);
		}

		public void SetSecondRange(int min, int max)
		{
			_secondSeekBar.SetRange(min, max);
		}
		
		public void SetThirdRange(int min, int max)
		{
			_thirdSeekBar.SetRange(min, max);
		}

		private void InflateViews()
		{
			var inflater = Context.GetSystemService("layout_inflater") as LayoutInflater;
			inflater.Inflate(Resource.Layout.TrippleSettingRowSeekBar, this);
		}

		private void GetLayoutAttributes(Context context, IAttributeSet attrs)
		{
			// Reads the attributes declared for ExpandedSettingRowDualSeekBar; when min or max is
			// missing, the range defaults to 0..100.
			var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.ExpandedSettingRowDualSeekBar);

			_name = attributes.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_name);
			_unit = attributes.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_unit);
			_min = attributes.GetInt(Resource.Styleable.ExpandedSettingRowDualSeekBar_min, 0);
			_max = attributes.GetInt(Resource.Styleable.ExpandedSettingRowDualSeekBar_max, 100);
			_leftViewName = attributes.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_leftTextViewName);
			_rightViewName = attributes.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_rightTextViewName);

			attributes.Recycle();
		}

		protected override void OnFinishInflate()
		{
			// GetLayoutAttributes has already filled the fields during construction, so
			// InitializeSeekBar can apply _min and _max before any handler is attached.
			base.OnFinishInflate();
			FindControls();
			InitializeSeekBar(_firstSeekBar);
			InitializeSeekBar(_secondSeekBar);
			InitializeSeekBar(_thirdSeekBar);
			UpdateControls();
			RegisterEventHandlers();
			UpdateMainContainer();
		}

		private void FindControls()
		{
			_mainContainer = FindViewById<LinearLayout>(Resource.Id.MainContainer);
			_additionalControls = FindViewById<LinearLayout>(Resource.Id.AdditionalControls);
			
			_firstSeekBar = FindViewById<SeekBarWithButtons>(Resource.Id.FirstSeekBar);
			_secondSeekBar = FindViewById<SeekBarWithButtons>(Resource.Id.SecondSeekBar);
			_thirdSeekBar = FindViewById<SeekBarWithButtons>(Resource.Id.ThirdSeekBar);
			
			_rowTitle = FindViewById<TextView>(Resource.Id.RowTitle);
			
			ExtraRowTitle = FindViewById<TextView>(Resource.Id.ExtraRowTitle);
			
			_rowHighlight = FindViewById<FrameLayout>(Resource.Id.RowHighlight);
			
			_firstTextView = FindViewById<TextView>(Resource.Id.FirstValue);
			_secondTextView = FindViewById<TextView>(Resource.Id.SecondValue);
			_thirdTextView = FindViewById<TextView>(Resource.Id.ThirdValue);

			_secondSeekBarSpace = FindViewById<Space>(Resource.Id.SecondValueSpace);
			_thirdSeekBarSpace = FindViewById<Space>(Resource.Id.ThirdValueSpace);

			_okButton = FindViewById<Button>(Resource.Id.OkButton);
			_cancelButton = FindViewById<Button>(Resource.Id.CancelButton);
			_resetButton = FindViewById<Button>(Resource.Id.ResetButton);

			_okButton.Text = Resources.GetString(Resource.String.AirWare_14705_9900);
			_cancelButton.Text = Resources.GetString(Resource.String.Untranslated_7);
		}

		private void UpdateControls()
		{
			_rowTitle.Text = _name;
			UpdateHighlight();
			UpdateTextValues();
		}

		private void InitializeSeekBar(SeekBarWithButtons seekBar)
		{
			seekBar.SetRange(_min, _max);
			// Every slider starts at 0, which the labels show once UpdateControls runs.
			seekBar.Value = 0;
		}

		public void SetThirdSeekBarVisibility(bool visible)
		{
			// Gone, not Invisible, so the slider, its label and its spacer give up their room and
			// the row lays out with two values.
			var state = visible ? ViewStates.Visible : ViewStates.Gone;
			_thirdSeekBar.Visibility = state;
			_thirdTextView.Visibility = state;
			_thirdSeekBarSpace.Visibility = state;
		}

		private void RegisterEventHandlers()
		{
			RegisterValueHandlers();
			RegisterIncrementorHandlers();
			RegisterOkCancelHandlers();
			RegisterSeekBarHandlers();
		}

		private void RegisterSeekBarHandlers()
		{
			// Keeps the labels in step with drags and any other slider change, not only those made
			// through the plus and minus buttons.
			_firstSeekBar.ValueObservable.Subscribe(args =>
			{
				UpdateTextValues();
			});
			
			_secondSeekBar.ValueObservable.Subscribe(args =>
			{
				UpdateTextValues();
			});
			
			_thirdSeekBar.ValueObservable.Subscribe(args =>
			{
				UpdateTextValues();
			});
		}

		private void RegisterOkCancelHandlers()
		{
			_cancelButton.Click += (sender, args) =>
			{
				// Collapses and recolors first, then writes back the snapshot and refreshes the
				// labels, so the row shows the values it had when it was opened.
				DisableControls();
				UpdateMainContainer();
				
				_firstSeekBar.Value = _savedFirstValue;
				_secondSeekBar.Value = _savedSecondValue;
				_thirdSeekBar.Value = _savedThirdValue;
				UpdateTextValues();
			};

			_okButton.Click += (sender, args) =>
			{
				DisableControls();
				UpdateMainContainer();
				
				// Makes the confirmed values the new snapshot, so a later Cancel returns to them.
				_savedFirstValue = _firstSeekBar.Value;
				_savedSecondValue = _secondSeekBar.Value;
				_savedThirdValue = _thirdSeekBar.Value;
			};
		}

		private void DisableControls()
		{
			// Clears the expansion and every selection before OnCollapse, so the recoloring that
			// follows shows no label as selected.
			_isExpanded = false;
			OptionAEnabled = false;
			OptionBEnabled = false;
			OptionCEnabled = false;
			OnCollapse();
		}

		private void RegisterIncrementorHandlers()
		{
			var buttonBackgroundColor = Globals.Theme == AppTheme.Light
				? Resource.Drawable.button_box
				: Resource.Drawable.button_box_dark;
			
			var minusButton = FindViewById<LongPressableButton>(Resource.Id.MinusButton);
			// Each tick moves every selected slider by one step in the same direction. Ticks arrive
			// on timer threads, so they are posted to the UI thread.
			minusButton.LongPressTick += (sender, args) =>
			{
				Post(() => IncrementValues(-1));
			};
			minusButton.SetBackgroundResource(buttonBackgroundColor);
			
			var plusButton = FindViewById<LongPressableButton>(Resource.Id.PlusButton);
			plusButton.LongPressTick += (sender, args) =>
			{
				Post(() => IncrementValues(+1));
			};
			plusButton.SetBackgroundResource(buttonBackgroundColor);
		}

		private void IncrementValues(int amount)
		{
			// Only selected sliders move. HandleTextViewClick selects exactly one, but the public
			// Option properties can select more, and then each moves by the same amount.
			if (OptionAEnabled)
			{
				_firstSeekBar.IncrementValue(amount);
			}
			
			if (OptionBEnabled)
			{
				_secondSeekBar.IncrementValue(amount);
			}
			
			if (OptionCEnabled)
			{
				_thirdSeekBar.IncrementValue(amount);
			}
			UpdateTextValues();
		}

		private void RegisterValueHandlers()
		{
			_firstTextView.Click += (sender, args) => { HandleTextViewClick(1); };
			_secondTextView.Click += (sender, args) => { HandleTextViewClick(2); };
			_thirdTextView.Click += (sender, args) => { HandleTextViewClick(3); };
		}

		private void HandleTextViewClick(int seekBarIndex)
		{
			// Taps are ignored while disabled, so a disabled row never expands.
			if (!Enabled)
			{
				return;
			}

			// Any index other than 1 or 2 selects the third slider.
			if (seekBarIndex == 1)
			{
				OptionAEnabled = true;
				OptionBEnabled = false;
				OptionCEnabled = false;
			}
			else if (seekBarIndex == 2)
			{
				OptionAEnabled = false;
				OptionBEnabled = true;
				OptionCEnabled = false;
			}
			else
			{
				OptionAEnabled = false;
				OptionBEnabled = false;
				OptionCEnabled = true;
			}

			// Taken only when the row opens, so a tap on another value while expanded keeps the
			// values that Cancel restores.
			if (!_isExpanded)
			{
				_savedFirstValue = _firstSeekBar.Value;
				_savedSecondValue = _secondSeekBar.Value;
				_savedThirdValue = _thirdSeekBar.Value;
			}
			
			_isExpanded = true;
			UpdateMainContainer();
			OnExpand();
		}

		private Color GetTextViewForegroundForSeekbar(bool bar)
		{
			var burntOrangeColorId = Globals.Theme == AppTheme.Light ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange;
			// Disabled text is WarmGrey. When enabled, the selected label of an expanded row is
			// White on its orange background, and every other label is BurntOrange in the light
			// theme and PumpkinOrange otherwise.
			var selectedColorId = 0;
			
			if (!Enabled)
			{
				selectedColorId = Resource.Color.WarmGrey;
			}
			else
			{
				selectedColorId = (_isExpanded && bar) ? Resource.Color.White : burntOrangeColorId;
			}
			
			return new Color(ContextCompat.GetColor(Context, selectedColorId));
		}

		private void UpdateMainContainer()
		{
			int backgroundGreyColorId = Globals.Theme == AppTheme.Light ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;
			var backGroundGreyResId = Globals.Theme == AppTheme.Light ? Resource.Drawable.border_box_grey : Resource.Drawable.border_box_grey_dark;
			
			_mainContainer.SetBackgroundColor(_isExpanded ? new Color(ContextCompat.GetColor(Context, backgroundGreyColorId)) : Color.Transparent);
			
			// The selected label gets the BurntOrange background in both themes, and every other
			// label gets the theme's grey border box.
			_firstTextView.SetBackgroundResource(_isExpanded && OptionAEnabled ? Resource.Color.BurntOrange : backGroundGreyResId);
			_firstTextView.SetTextColor(GetTextViewForegroundForSeekbar(OptionAEnabled));
			
			_secondTextView.SetBackgroundResource(_isExpanded && OptionBEnabled ? Resource.Color.BurntOrange : backGroundGreyResId);
			_secondTextView.SetTextColor(GetTextViewForegroundForSeekbar(OptionBEnabled));
			
			_thirdTextView.SetBackgroundResource(_isExpanded && OptionCEnabled ? Resource.Color.BurntOrange : backGroundGreyResId);
			_thirdTextView.SetTextColor(GetTextViewForegroundForSeekbar(OptionCEnabled));

			// Both flags are needed: setting Enabled to false while expanded hides the extra
			// controls even though _isExpanded stays true.
			_additionalControls.Visibility = _isExpanded && Enabled ? ViewStates.Visible : ViewStates.Gone;
		}

		private void UpdateHighlight()
		{
			_rowHighlight.Visibility = _labelHighlight ? ViewStates.Visible : ViewStates.Gone;
		}

		private void UpdateTextValues()
		{
			_firstTextView.Text = GetValueForTextField(_firstSeekBar.Value);
			_secondTextView.Text = GetValueForTextField(_secondSeekBar.Value);
			_thirdTextView.Text = GetValueForTextField(_thirdSeekBar.Value);
		}

		private string GetValueForTextField(int value)
		{
			// Shows the number followed by the unit: 5 and "%" give "5%", or just "5" when no unit
			// was set. A matching ValueDictionary key replaces that with its text.
			var text = string.Format("{0}{1}", value, _unit);
			if (ValueDictionary != null && ValueDictionary.ContainsKey(value))
			{
				text = ValueDictionary[value];
			}
			return text;
		}
	}
}
