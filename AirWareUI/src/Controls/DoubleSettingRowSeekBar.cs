/*
 * Implements a collapsible settings row with two seek bars, whose values show in two tappable text
 * fields. Tapping a field expands the row, selects one bar (or both when locked) and saves both
 * values. OK makes the current values the new saved pair, Cancel writes the saved pair back, and
 * both collapse the row. Long-press buttons move only the selected bars, and with the lock on a
 * user drag on one bar moves the other by the same delta. UpdateMainContainer draws the row from
 * the shared state in _isExpanded, Enabled, the two OptionXEnabled flags and the theme.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Views;
using AndroidX.Core.Content;
using JetBrains.Annotations;
using Object = Java.Lang.Object;
using Space = Android.Widget.Space;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Inherits the delayed scroll-into-view from ExpandableLayout, which starts when a value field
    /// is tapped and OnExpand runs.
    /// </summary>
    internal class DoubleSettingRowSeekBar : ExpandableLayout
    {
        /// <summary>
        /// Marks the first bar as selected: its thumb changes look, and IncrementValues moves this
        /// bar only while the flag is true. The setter does not recolour the value field; callers
        /// follow it with UpdateMainContainer.
        /// </summary>
        public bool OptionAEnabled
        {
            get => _optionAEnabled;
            set
            {
                _optionAEnabled = value;
                _firstSeekBar.ChangeThumbToSelected(value);
            }
        }

        /// <summary>
        /// Same as OptionAEnabled, for the second bar.
        /// </summary>
        public bool OptionBEnabled
        {
            get => _optionBEnabled;
            set
            {
                _optionBEnabled = value;
                _secondSeekBar.ChangeThumbToSelected(value);
            }
        }

        /// <summary>
        /// Setting the title here, or either side caption below, re-runs the whole UpdateControls
        /// pass, so the child views must already be found (after OnFinishInflate).
        /// </summary>
        public string LabelName
        {
            get => _name;
            set
            {
                _name = value;
                UpdateControls();
            }
        }

        public string LeftViewName
        {
            get => _leftViewName;
            set
            {
                _leftViewName = value;
                UpdateControls();
            }
        }

        public string RightViewName
        {
            get => _rightViewName;
            set
            {
                _rightViewName = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// Shows or hides the highlight frame behind the row.
        /// </summary>
        public bool HighlightLabel
        {
            get => _labelHighlight;
            set
            {
                _labelHighlight = value;
                UpdateHighlight();
            }
        }

        /// <summary>
        /// Writes straight to the bar and refreshes both text fields. The value Cancel restores is
        /// captured only when the row opens or OK is pressed.
        /// </summary>
        public int FirstValue
        {
            get => _firstSeekBar.Value;
            set
            {
                _firstSeekBar.Value = value;
                UpdateTextValues();
            }
        }

        public int SecondValue
        {
            get => _secondSeekBar.Value;
            set
            {
                _secondSeekBar.Value = value;
                UpdateTextValues();
            }
        }

        /// <summary>
        /// Switches both bars to index mode: the range becomes 0..Count-1 and each field shows the
        /// dictionary string for its index. Example: three entries give range 0..2, and a bar at 1
        /// shows the entry with key 1. It also overwrites _min/_max, which bound the locked-drag
        /// clamp.
        /// </summary>
        public Dictionary<int, string> ValueDictionary
        {
            get => _valueDictionary;
            set
            {
                _valueDictionary = value;
                _min = 0;
                _max = _valueDictionary.Count - 1;
                _firstSeekBar.SetRange(_min, _max);
                _secondSeekBar.SetRange(_min, _max);
                UpdateControls();
                UpdateTextValues();
            }
        }

        /// <summary>
        /// Step used by the large plus/minus buttons, mirrored into both bars' DragInterval.
        /// </summary>
        private int _dragInterval = 1;

        /// <summary>
        /// Example: interval 5 makes plus/minus move the selected bars by 5 and reveals the ±1
        /// buttons; interval 1 hides them again.
        /// </summary>
        public void SetDragInterval(int interval)
        {
            _dragInterval = interval;
            if (_firstSeekBar != null) _firstSeekBar.DragInterval = interval;
            if (_secondSeekBar != null) _secondSeekBar.DragInterval = interval;
            UpdateButtons();
        }

        /// <summary>
        /// Disabling deselects both bars and greys the value text. Enabling only restores colours
        /// and clickability, and leaves both bars unselected until a field is tapped.
        /// </summary>
        private bool _enabled = true;

        public override bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (!_enabled)
                {
                    OptionAEnabled = value;
                    OptionBEnabled = value;
                }
                UpdateMainContainer();
            }
        }

        /// <summary>
        /// Keeps the lock button's checked state in step with the value, toggling it only when they
        /// differ. Locking selects both bars, so increments act on both. Unlocking changes no
        /// selection here.
        /// </summary>
        public bool SeekBarsLocked
        {
            get => _seekBarsLocked;
            set
            {
                _seekBarsLocked = value;
                if (_lockButton?.Checked != value) _lockButton?.Toggle();
                if (_seekBarsLocked) EnableSeekBars();
            }
        }

        /// <summary>
        /// The null checks skip a bar that has not been looked up yet, because the OptionXEnabled
        /// setters call into the bar.
        /// </summary>
        private void EnableSeekBars()
        {
            if (_firstSeekBar != null) OptionAEnabled = true;
            if (_secondSeekBar != null) OptionBEnabled = true;
        }

        /// <summary>
        /// These events hand subscriptions straight to the child buttons, so they need the buttons
        /// found first (after OnFinishInflate). The row's own OK and Cancel handlers from
        /// RegisterOkCancelHandlers run alongside external ones.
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

        /// <summary>
        /// External handlers join the same event that the row uses for text refresh and lock
        /// propagation.
        /// </summary>
        public event EventHandler<SeekbarValueChangedEventArgs> FirstValueChanged
        {
            add => _firstSeekBar.ValueChanged += value;
            remove => _firstSeekBar.ValueChanged -= value;

        }

        public event EventHandler<SeekbarValueChangedEventArgs> SecondValueChanged
        {
            add => _secondSeekBar.ValueChanged += value;
            remove => _secondSeekBar.ValueChanged -= value;
        }

        /// <summary>
        /// Inflation and attribute reading happen here. Child lookup waits for OnFinishInflate,
        /// which runs after the constructor when the row comes from XML, so the attribute values
        /// are ready by then.
        /// </summary>
        public DoubleSettingRowSeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InflateViews();
            GetLayoutAttributes(context, attrs);
        }

        /// <summary>
        /// Sets one bar's range without touching _min/_max, so the locked-drag clamp still uses the
        /// row-wide bounds.
        /// </summary>
        public void SetFirstRange(int min, int max)
        {
            _firstSeekBar.SetRange(min, max);
        }

        public void SetSecondRange(int min, int max)
        {
            _secondSeekBar.SetRange(min, max);
        }

        /// <summary>
        /// The side captions get their text in UpdateControls; this class makes them visible only
        /// here.
        /// </summary>
        public void MakeSurroundingTextsVisible()
        {
            _leftView.Visibility = ViewStates.Visible;
            _rightView.Visibility = ViewStates.Visible;
        }

        private void InflateViews()
        {
            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.DoubleSettingRowSeekBar, this);
        }

        private void GetLayoutAttributes(Context context, IAttributeSet attrs)
        {
            // Attribute defaults: range 0..100, unlocked, lock button shown. Every value is read
            // before Recycle releases the TypedArray.
            TypedArray typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.ExpandedSettingRowDualSeekBar);
            _name = typedArray.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_name);
            _unit = typedArray.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_unit);
            _min = typedArray.GetInt(Resource.Styleable.ExpandedSettingRowDualSeekBar_min, 0);
            _max = typedArray.GetInt(Resource.Styleable.ExpandedSettingRowDualSeekBar_max, 100);
            _leftViewName = typedArray.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_leftTextViewName);
            _rightViewName = typedArray.GetString(
                Resource.Styleable.ExpandedSettingRowDualSeekBar_rightTextViewName);
            _isLockedByDefault = typedArray.GetBoolean(Resource.Styleable.ExpandedSettingRowDualSeekBar_locked, false);
            _hideLock = typedArray.GetBoolean(Resource.Styleable.ExpandedSettingRowDualSeekBar_hideLock, false);
            typedArray.Recycle();
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            _extraContainer = FindViewById<LinearLayout>(Resource.Id.MainContainer);
            // The extra layout is added under MainContainer before FindControls runs, so lookups
            // by id also search the views it inflated.
            _additionalControls = new GenericExtraControl(Context, Resource.Layout.DoubleSettingRowSeekBarExtra);
            _extraContainer.AddView(_additionalControls);
            FindControls();
            // Both bars start at 0 within the attribute range; a later ValueDictionary or
            // SetXRange call replaces that range.
            InitializeSeekBar(_firstSeekBar);
            InitializeSeekBar(_secondSeekBar);
            UpdateControls();
            RegisterEventHandlers();
            // Runs last, so the first drawn state is collapsed and matches Enabled and the theme.
            UpdateMainContainer();
        }

        /// <summary>
        /// _mainContainer and _extraContainer are both looked up by the MainContainer id.
        /// </summary>
        private LinearLayout _mainContainer,
            _extraContainer;

        private GenericExtraControl _additionalControls;

        private TextView _rowTitle;
        public TextView ExtraRowTitle;
        private FrameLayout _rowHighlight;

        private TextView _firstTextView,
            _secondTextView,
            _leftView,
            _rightView;

        private LongPressableButton _plusButton,
            _minusButton,
            _smallDecButton,
            _smallIncButton;

        private SeekBarWithOutButtons _firstSeekBar,
            _secondSeekBar;

        private Space _secondSeekBarSpace;

        private Button _okButton,
            _cancelButton,
            _resetButton;

        private ImageToggleButton _lockButton;

        /// <summary>
        /// Restore point: captured when the row opens and on OK, written back by Cancel.
        /// </summary>
        private int _savedFirstValue,
            _savedSecondValue;

        private bool _optionAEnabled,
            _optionBEnabled;

        private int _min,
            _max;

        [UsedImplicitly]
        private string _name;

        private bool _labelHighlight;

        [UsedImplicitly]
        private string _unit;

        /// <summary>
        /// True from a field tap until OK or Cancel collapses the row.
        /// </summary>
        private bool _isExpanded;

        private Dictionary<int, string> _valueDictionary;

        /// <summary>
        /// _isLockedByDefault comes from the attribute and is applied each time the row opens.
        /// </summary>
        private bool _seekBarsLocked,
            _isLockedByDefault;

        private bool _hideLock;
        private string _leftViewName;
        private string _rightViewName;

        private void FindControls()
        {
            _mainContainer = FindViewById<LinearLayout>(Resource.Id.MainContainer);
            _firstSeekBar = FindViewById<SeekBarWithOutButtons>(Resource.Id.FirstSeekBar);
            _secondSeekBar = FindViewById<SeekBarWithOutButtons>(Resource.Id.SecondSeekBar);
            _rowTitle = FindViewById<TextView>(Resource.Id.RowTitle);
            ExtraRowTitle = FindViewById<TextView>(Resource.Id.ExtraRowTitle);
            _rowHighlight = FindViewById<FrameLayout>(Resource.Id.RowHighlight);
            _firstTextView = FindViewById<TextView>(Resource.Id.FirstValue);
            _secondTextView = FindViewById<TextView>(Resource.Id.SecondValue);
            _leftView = FindViewById<TextView>(Resource.Id.EmptyTvLeft);
            _rightView = FindViewById<TextView>(Resource.Id.EmptyTvRight);
            _secondSeekBarSpace = FindViewById<Space>(Resource.Id.SecondValueSpace);
            _okButton = FindViewById<Button>(Resource.Id.OkButton);
            _cancelButton = FindViewById<Button>(Resource.Id.CancelButton);
            _resetButton = FindViewById<Button>(Resource.Id.ResetButton);
            _lockButton = FindViewById<ImageToggleButton>(Resource.Id.SeekBarLockButton);
            _okButton.Text = Resources.GetString(Resource.String.AirWare_14705_9900);
            _cancelButton.Text = Resources.GetString(Resource.String.Untranslated_7);

            _minusButton = FindViewById<LongPressableButton>(Resource.Id.MinusButton);
            _plusButton = FindViewById<LongPressableButton>(Resource.Id.PlusButton);
            _smallDecButton = FindViewById<LongPressableButton>(Resource.Id.SmallDecrementButton);
            _smallIncButton = FindViewById<LongPressableButton>(Resource.Id.SmallIncrementButton);
        }

        private void UpdateControls()
        {
            // _hideLock only ever hides the button; clearing it does not show the button again.
            if (_hideLock) _lockButton.Visibility = ViewStates.Gone;
            _rowTitle.Text = _name;
            _leftView.Text = _leftViewName;
            _rightView.Text = _rightViewName;
            UpdateHighlight();
            UpdateTextValues();
            UpdateButtons();
        }

        private void InitializeSeekBar(SeekBarWithOutButtons seekBar)
        {
            seekBar.SetRange(_min, _max);
            seekBar.Value = 0;
        }

        private void HideSecondSeekBar()
        {
            _secondSeekBar.Visibility = ViewStates.Gone;
            _secondTextView.Visibility = ViewStates.Gone;
            _secondSeekBarSpace.Visibility = ViewStates.Gone;
            _lockButton.Visibility = ViewStates.Gone;
        }

        public void HideLock()
        {
            _lockButton.Visibility = ViewStates.Gone;
        }

        private void RegisterEventHandlers()
        {
            RegisterValueHandlers();
            RegisterIncrementorHandlers();
            RegisterOkCancelHandlers();
            RegisterSeekBarHandlers();
            RegisterLockButtonHandler();
        }

        private void RegisterSeekBarHandlers()
        {
            _firstSeekBar.ValueChanged += _firstSeekBar_ValueChanged;
            _secondSeekBar.ValueChanged += _secondSeekBar_ValueChanged;
        }

        /// <summary>
        /// Each bar's handler passes the opposite bar, so a locked drag moves the partner.
        /// </summary>
        private void _firstSeekBar_ValueChanged(object sender, SeekbarValueChangedEventArgs args)
        {
            HandleSeekBarProgressChanged(_secondSeekBar, args);
        }

        private void _secondSeekBar_ValueChanged(object sender, SeekbarValueChangedEventArgs args)
        {
            HandleSeekBarProgressChanged(_firstSeekBar, args);
        }

        /// <summary>
        /// Example: locked, range 0..100, second bar at 95, first bar dragged by +10: the second
        /// becomes 105, clamped to 100. The clamp uses _min/_max, not ranges set by SetFirstRange
        /// or SetSecondRange. Text fields refresh even when nothing is mirrored.
        /// </summary>
        private void HandleSeekBarProgressChanged(SeekBarWithOutButtons otherSeekBar, SeekbarValueChangedEventArgs args)
        {
            if (SeekBarsLocked && args.FromUser)
            {
                // Propagates seekbar moves if seekbars are locked
                int newValue = otherSeekBar.Value + args.Delta;
                if (newValue < _min) newValue = _min;
                if (newValue > _max) newValue = _max;
                otherSeekBar.Value = newValue;
            }
            UpdateTextValues();
        }

        private void RegisterOkCancelHandlers()
        {
            // DisableControls runs first so that UpdateMainContainer paints the collapsed state.
            // The bars then go back to the values saved when the row opened, which discards the
            // edits.
            _cancelButton.Click += (sender, args) =>
            {
                DisableControls();
                UpdateMainContainer();
                _firstSeekBar.Value = _savedFirstValue;
                _secondSeekBar.Value = _savedSecondValue;
                UpdateTextValues();
            };
            // OK keeps the edited values and makes them the restore point for the next Cancel.
            _okButton.Click += (sender, args) =>
            {
                DisableControls();
                UpdateMainContainer();
                _savedFirstValue = _firstSeekBar.Value;
                _savedSecondValue = _secondSeekBar.Value;
            };
        }

        /// <summary>
        /// Collapsing clears both selections. OnCollapse does nothing in ExpandableLayout unless it
        /// is overridden.
        /// </summary>
        private void DisableControls()
        {
            _isExpanded = false;
            OptionAEnabled = false;
            OptionBEnabled = false;
            OnCollapse();
        }

        private void RegisterIncrementorHandlers()
        {
            int buttonResource = Globals.Theme == AppTheme.Light
                ? Resource.Drawable.button_box
                : Resource.Drawable.button_box_dark;
            // The large buttons step by the drag interval and the small ones by 1. The small ones
            // are shown only when the interval is above 1. Ticks arrive on timer threads, so they
            // are posted to the UI thread.
            _minusButton.LongPressTick += (sender, args) => { Post(() => IncrementValues(0 - _dragInterval)); };
            _minusButton.SetBackgroundResource(buttonResource);
            _plusButton.LongPressTick += (sender, args) => { Post(() => IncrementValues(_dragInterval)); };
            _plusButton.SetBackgroundResource(buttonResource);
            _smallDecButton.LongPressTick += (sender, args) => { Post(() => IncrementValues(-1)); };
            _smallDecButton.SetBackgroundResource(buttonResource);
            _smallIncButton.LongPressTick += (sender, args) => { Post(() => IncrementValues(1)); };
            _smallIncButton.SetBackgroundResource(buttonResource);
        }

        /// <summary>
        /// Only selected bars move; with the lock on both are selected, so both shift by the same
        /// amount. No clamping happens in this method.
        /// </summary>
        private void IncrementValues(int amount)
        {
            if (OptionAEnabled) _firstSeekBar.IncrementValue(amount);
            if (OptionBEnabled) _secondSeekBar.IncrementValue(amount);
            UpdateTextValues();
        }

        private void RegisterValueHandlers()
        {
            // Index 1 selects the first bar; any other index selects the second.
            _firstTextView.Click += (sender, args) => { HandleTextViewClick(1); };
            _secondTextView.Click += (sender, args) => { HandleTextViewClick(2); };
        }

        /// <summary>
        /// Opening a value selects only that bar; opening the row saves both values so Cancel can
        /// restore them. While expanded and locked, a tap is ignored so the lock stays in place.
        /// </summary>
        private void HandleTextViewClick(int seekBarIndex)
        {
            if (SeekBarsLocked && _isExpanded) return;
            if (seekBarIndex == 1)
            {
                OptionAEnabled = true;
                OptionBEnabled = false;
            }
            else
            {
                OptionAEnabled = false;
                OptionBEnabled = true;
            }
            if (!_isExpanded)
            {
                // Saving only on the first open keeps the pre-edit values when the user switches
                // between the two fields.
                _savedFirstValue = _firstSeekBar.Value;
                _savedSecondValue = _secondSeekBar.Value;
            }
            // The default lock applies only when the row first opens; a tap while expanded and
            // unlocked evaluates to false and keeps it unlocked. Locking selects both bars, so
            // this step runs after the single selection above and overrides it.
            SeekBarsLocked = _isLockedByDefault && !_isExpanded;
            _isExpanded = true;
            UpdateMainContainer();
            // Starts the delayed scroll-into-view from ExpandableLayout.
            OnExpand();
        }

        private void RegisterLockButtonHandler()
        {
            // Unlocking leaves only the first bar selected, so later increments act on one bar.
            _lockButton.Click += (sender, args) =>
            {
                SeekBarsLocked = !SeekBarsLocked;
                if (!SeekBarsLocked)
                {
                    OptionAEnabled = true;
                    OptionBEnabled = false;
                }
                UpdateMainContainer();
            };
        }

        /// <summary>
        /// Priority: disabled gives grey; expanded with this bar selected gives white, set on the
        /// orange fill that UpdateMainContainer gives a selected field; otherwise the theme orange.
        /// A selected bar in a collapsed row keeps the orange text.
        /// </summary>
        private Color GetTextViewForegroundForSeekbar(bool bar)
        {
            int normalColor = Globals.Theme == AppTheme.Light
                ? Resource.Color.BurntOrange
                : Resource.Color.PumpkinOrange;
            int colorResource = !Enabled
                ? Resource.Color.WarmGrey
                : _isExpanded & bar
                    ? Resource.Color.White
                    : normalColor;
            return new Color(ContextCompat.GetColor(Context, colorResource));
        }

        /// <summary>
        /// Redraws the row from _isExpanded, Enabled and the selection flags; call it after
        /// changing any of them. Expanded rows get the theme background and show the extra controls
        /// only while enabled; collapsed rows are transparent.
        /// </summary>
        private void UpdateMainContainer()
        {
            int backgroundResource =
                Globals.Theme == AppTheme.Light ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;
            int borderResource = Globals.Theme == AppTheme.Light
                ? Resource.Drawable.border_box_grey
                : Resource.Drawable.border_box_grey_dark;
            _mainContainer.SetBackgroundColor(_isExpanded
                ? new Color(ContextCompat.GetColor(Context, backgroundResource))
                : Color.Transparent);
            _firstTextView.SetBackgroundResource(_isExpanded && OptionAEnabled
                ? Resource.Color.BurntOrange
                : borderResource);
            _firstTextView.SetTextColor(GetTextViewForegroundForSeekbar(OptionAEnabled));
            _secondTextView.SetBackgroundResource(_isExpanded && OptionBEnabled
                ? Resource.Color.BurntOrange
                : borderResource);
            _secondTextView.SetTextColor(GetTextViewForegroundForSeekbar(OptionBEnabled));
            _additionalControls.Visibility = _isExpanded && Enabled ? ViewStates.Visible : ViewStates.Gone;
            _firstTextView.Enabled = Enabled;
            _secondTextView.Enabled = Enabled;
        }
        
        private void UpdateHighlight()
        {
            _rowHighlight.Visibility = _labelHighlight ? ViewStates.Visible : ViewStates.Gone;
        }

        private void UpdateTextValues()
        {
            _firstTextView.Text = GetValueForTextField(_firstSeekBar.Value);
            _secondTextView.Text = GetValueForTextField(_secondSeekBar.Value);
        }
        
        /// <summary>
        /// Example: value 5 with unit "%" gives "5%". If ValueDictionary has key 5, its string
        /// replaces that text, unit included. Values missing from the dictionary fall back to the
        /// number plus unit.
        /// </summary>
        private string GetValueForTextField(int value)
        {
            string stringValue = $"{value}{_unit}";
            if (ValueDictionary != null && ValueDictionary.ContainsKey(value)) stringValue = ValueDictionary[value];
            return stringValue;
        }

        private void UpdateButtons()
        {
            bool visible = _dragInterval > 1;
            _smallIncButton.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            _smallDecButton.Visibility = visible? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
