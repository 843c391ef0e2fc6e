/*
 * Presents one or two integer seek bars as a settings row whose values appear as text, and expands
 * into an editing panel when a value text is tapped. The constructor reads layout attributes that
 * set the label, unit, range and the single, locked and lock-hidden modes. OnFinishInflate then
 * finds the child views, applies that range and wires the handlers, so properties that touch child
 * views only work after inflation. Tapping a value snapshots both values and selects the bar that
 * plus and minus move; OK keeps the new values, while Cancel restores the snapshot. While locked,
 * a user drag on one bar shifts the other by the same delta.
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
using ModelLib.GenericModel;
using Shared;
using Observable = System.Reactive.Linq.Observable;

namespace AirWare.UI.Controls
{
    using Space = Android.Widget.Space;

    /// <summary>
    /// Calls the base layout's OnExpand when a value tap opens the row, and OnCollapse when OK or
    /// Cancel closes it.
    /// </summary>
    internal class ExpandableSettingRowSeekBar : ExpandableLayout
    {
        /// <summary>
        /// Marks the first bar as one the plus and minus buttons move, and shows its thumb as
        /// selected; IncrementValues and UpdateMainContainer read this flag. The setter touches the
        /// seek bar, so it needs inflation to have finished.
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
        /// Works like OptionAEnabled for the second bar; with both flags set, as while locked, each
        /// increment moves both bars.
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
        /// Setting it reapplies every row setting through UpdateControls, not only the title.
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
        /// After the bar is set in code the texts are refreshed, so the value label shows the new
        /// number or its dictionary text.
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
        /// Step used by the large plus and minus buttons; it stays 1 until SetDragInterval changes
        /// it.
        /// </summary>
        private int _dragInterval = 1;

        /// <summary>
        /// Can be called before inflation: the null checks skip bars and buttons not yet found, and
        /// the stored field still drives the plus and minus steps and the small-button visibility
        /// once UpdateControls runs.
        /// </summary>
        public void SetDragInterval(int interval)
        {
            _dragInterval = interval;

            if (_firstSeekBar != null)
            {
                _firstSeekBar.DragInterval = interval;
            }

            if (_secondSeekBar != null)
            {
                _secondSeekBar.DragInterval = interval;
            }

            if (_smallIncButton != null && _smallDecButton != null)
            {
                UpdateButtons();
            }
        }

        private bool _enabled = true;
        /// <summary>
        /// Turning the row off also deselects both bars, while turning it on leaves the selection
        /// as it was. Either way the value colours and panel visibility are redrawn, and while
        /// disabled the extra controls stay hidden even when expanded.
        /// </summary>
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
        /// Keeps the lock toggle's checked state in step by toggling it only when it differs.
        /// Locking selects both bars so increments move them together; unlocking changes no
        /// selection here, which the lock click handler does instead.
        /// </summary>
        public bool SeekBarsLocked
        {
            get => _seekBarsLocked;
            set
            {
                _seekBarsLocked = value;
                if (_lockButton?.Checked != value)
                {
                    _lockButton?.Toggle();
                }

                if (_seekBarsLocked)
                {
                    EnableSeekBars();
                }
            }
        }

        private void EnableSeekBars()
        {
            if (_firstSeekBar != null)
            {
                OptionAEnabled = true;
            }

            if (_secondSeekBar != null)
            {
                OptionBEnabled = true;
            }
        }

        /// <summary>
        /// Handlers attach straight to the inflated button, so subscribing needs OnFinishInflate to
        /// have run first; the button field is null before that.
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

        private LinearLayout _mainContainer;
        private LinearLayout _additionalControls;
        private TextView _rowTitle;
        public TextView ExtraRowTitle;
        private FrameLayout _rowHighlight;
        private TextView _firstTextView;
        private TextView _secondTextView;
        private TextView _leftView;
        private TextView _rightView;
        private LongPressableButton _plusButton;
        private LongPressableButton _minusButton;
        private LongPressableButton _smallDecButton;
        private LongPressableButton _smallIncButton;
        private SeekBarWithButtons _firstSeekBar;
        private SeekBarWithButtons _secondSeekBar;
        private Space _secondSeekBarSpace;
        private Button _okButton;
        private Button _cancelButton;
        private Button _resetButton;
        private ImageToggleButton _lockButton;

        /// <summary>
        /// Values captured when the row first expands and again on OK; Cancel puts the bars back to
        /// them.
        /// </summary>
        private int _savedFirstValue;
        private int _savedSecondValue;
        private bool _optionAEnabled;
        private bool _optionBEnabled;

        /// <summary>
        /// Bounds used to clamp locked mirroring; they come from the layout attributes or from
        /// ValueDictionary, not from SetFirstRange or SetSecondRange.
        /// </summary>
        private int _min;
        private int _max;

        private string _name;
        private bool _labelHighlight;
        private string _unit;
        /// <summary>
        /// _isSingle is true unless the dualSeekBars attribute is set; _isExpanded tracks whether
        /// the editing panel is open.
        /// </summary>
        private bool _isSingle;
        private bool _isExpanded;

        /// <summary>
        /// Projects each change event of the bar to its new value; each read builds a new
        /// projection over the same source.
        /// </summary>
        public IObservable<int> FirstValueContinuousObservable => _firstSeekBar.ValueObservable.Select(args => args.Value);

        public IObservable<int> SecondValueContinuousObservable => _secondSeekBar.ValueObservable.Select(args => args.Value);
        private Dictionary<int, string> _valueDictionary;

        /// <summary>
        /// Turns the row into a picker over dictionary entries. Both bars get the range 0 to
        /// Count-1, so three entries give 0..2, and a value that is a key shows that entry's text
        /// instead of number and unit. The assigned dictionary must not be null, because Count is
        /// read directly.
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
        /// Inflates first and reads attributes second; both finish before OnFinishInflate, which
        /// relies on _min, _max and the mode flags read here.
        /// </summary>
        public ExpandableSettingRowSeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InflateViews();
            GetLayoutAttributes(context, attrs);
        }

        /// <summary>
        /// Wraps the continuous value stream in ThrottledObservable with the given window; each
        /// call creates a separate wrapper.
        /// </summary>
        public IObservable<int> GetFirstThrottledObservable(TimeSpan windowDuration)
        {
            return new ThrottledObservable<int>(FirstValueContinuousObservable, windowDuration);
        }

        public IObservable<int> GetSecondThrottledObservable(TimeSpan windowDuration)
        {
            return new ThrottledObservable<int>(SecondValueContinuousObservable, windowDuration);
        }

        /// <summary>
        /// Changes only the bar's own range; the _min and _max used for locked clamping stay as
        /// they were.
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
        /// The side texts carry LeftViewName and RightViewName; nothing else in this class changes
        /// their visibility.
        /// </summary>
        public void MakeSurroundingTextsVisible()
        {
            _leftView.Visibility = ViewStates.Visible;
            _rightView.Visibility = ViewStates.Visible;
        }
        private void InflateViews()
        {
            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.ExpandableSettingRowSeekBar, this);
        }

        private void GetLayoutAttributes(Context context, IAttributeSet attrs)
        {
            // Attribute indices come from the ExpandedSettingRowDualSeekBar styleable. Min
            // defaults to 0 and max to 100, and the typed array is recycled after reading.
            var styledAttrs = context.ObtainStyledAttributes(attrs, Resource.Styleable.ExpandedSettingRowDualSeekBar);
            _name = styledAttrs.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_name);
            _unit = styledAttrs.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_unit);
            _min = styledAttrs.GetInt(Resource.Styleable.ExpandedSettingRowDualSeekBar_min, 0);
            _max = styledAttrs.GetInt(Resource.Styleable.ExpandedSettingRowDualSeekBar_max, 100);
            _leftViewName = styledAttrs.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_leftTextViewName);
            _rightViewName = styledAttrs.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_rightTextViewName);

            // The attribute states dual mode, so its negation gives single mode; without the
            // attribute the row shows one bar.
            _isSingle = !styledAttrs.GetBoolean(Resource.Styleable.ExpandedSettingRowDualSeekBar_dualSeekBars, false);
            _isLockedByDefault = styledAttrs.GetBoolean(Resource.Styleable.ExpandedSettingRowDualSeekBar_locked, false);
            _hideLock = styledAttrs.GetBoolean(Resource.Styleable.ExpandedSettingRowDualSeekBar_hideLock, false);
            styledAttrs.Recycle();
        }

        /// <summary>
        /// Order matters here. Controls must be found before the bars get their range and start
        /// value. UpdateControls and the handlers use those views, and UpdateMainContainer draws
        /// the collapsed state last.
        /// </summary>
        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            FindControls();
            InitializeSeekBar(_firstSeekBar);
            InitializeSeekBar(_secondSeekBar);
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
            _okButton.Text = this.Resources.GetString(Resource.String.AirWare_14705_9900);     // OK
            _cancelButton.Text = this.Resources.GetString(Resource.String.Untranslated_7);     // Cancel
            _minusButton = FindViewById<LongPressableButton>(Resource.Id.MinusButton);
            _plusButton = FindViewById<LongPressableButton>(Resource.Id.PlusButton);
            _smallDecButton = FindViewById<LongPressableButton>(Resource.Id.SmallDecrementButton);
            _smallIncButton = FindViewById<LongPressableButton>(Resource.Id.SmallIncrementButton);
        }

        private string _leftViewName;
        private string _rightViewName;

        /// <summary>
        /// Applies the mode flags and texts. Hiding only goes one way: nothing here makes the
        /// second bar or the lock visible again. Several property setters call this, so it requires
        /// the views found by FindControls.
        /// </summary>
        private void UpdateControls()
        {
            if (_isSingle)
            {
                HideSecondSeekBar();
            }
            if (_hideLock)
            {
                _lockButton.Visibility = ViewStates.Gone;
            }
            _rowTitle.Text = _name;

            _leftView.Text = _leftViewName;
            _rightView.Text = _rightViewName;

            UpdateHighlight();
            UpdateTextValues();
            UpdateButtons();
        }

        /// <summary>
        /// Both bars start at value 0 within the attribute range.
        /// </summary>
        private void InitializeSeekBar(SeekBarWithButtons seekBar)
        {
            seekBar.SetRange(_min, _max);
            seekBar.Value = 0;
        }

        /// <summary>
        /// The lock is hidden too, since HandleSeekBarProgressChanged only mirrors drags when two
        /// bars are shown.
        /// </summary>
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

        /// <summary>
        /// With two bars, each bar's changes go to the handler with the other bar as target, so a
        /// locked drag can be mirrored. With one bar, changes only refresh the texts.
        /// </summary>
        private void RegisterSeekBarHandlers()
        {
            if (!_isSingle)
            {
                _firstSeekBar.ValueObservable.Subscribe(args => HandleSeekBarProgressChanged(_secondSeekBar, args));
                _secondSeekBar.ValueObservable.Subscribe(args => HandleSeekBarProgressChanged(_firstSeekBar, args));
            }
            else
            {
                _firstSeekBar.ValueObservable.Subscribe(args => UpdateTextValues());
                _secondSeekBar.ValueObservable.Subscribe(args => UpdateTextValues());
            }
        }

        /// <summary>
        /// Mirrors only when two bars are shown, the lock is on and the change is marked as coming
        /// from the user. For example, with the other bar at 40, a user drag of +15 and _max 50,
        /// the result 55 is clamped to 50. The text refresh runs for every change.
        /// </summary>
        private void HandleSeekBarProgressChanged(SeekBarWithButtons otherSeekBar, SeekBarWithButtons.ValueChangedEventArgs args)
        {
            if (!_isSingle && SeekBarsLocked && args.FromUser)
            {
                var newValue = otherSeekBar.Value + args.Delta;
                if (newValue < _min)
                {
                    newValue = _min;
                }

                if (newValue > _max)
                {
                    newValue = _max;
                }

                otherSeekBar.Value = newValue;
            }

            UpdateTextValues();
        }

        private void RegisterOkCancelHandlers()
        {
            // Cancel collapses first, then restores the snapshot taken on expansion and rewrites
            // the texts.
            _cancelButton.Click += (sender, args) =>
            {
                DisableControls();
                UpdateMainContainer();
                _firstSeekBar.Value = _savedFirstValue;
                _secondSeekBar.Value = _savedSecondValue;
                UpdateTextValues();
            };

            // OK collapses and makes the current values the new snapshot for a later Cancel.
            _okButton.Click += (sender, args) =>
            {
                DisableControls();
                UpdateMainContainer();
                _savedFirstValue = _firstSeekBar.Value;
                _savedSecondValue = _secondSeekBar.Value;
            };
        }

        /// <summary>
        /// Clears the expansion flag and both selections before calling the base layout's
        /// OnCollapse.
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
            // Chooses the button background for the light or dark theme once, at registration.
            var buttonBgDrawable = Globals.Theme == AppTheme.Light ? Resource.Drawable.button_box : Resource.Drawable.button_box_dark;

            // Each long-press tick posts its step onto the view's message queue. The large buttons
            // use _dragInterval as read when the tick runs, and the small ones always step by one.
            _minusButton.LongPressTick += (sender, args) =>
            {
                Post(() => IncrementValues(0 - _dragInterval));
            };
            _minusButton.SetBackgroundResource(buttonBgDrawable);

            _plusButton.LongPressTick += (sender, args) =>
            {
                Post(() => IncrementValues(_dragInterval));
            };
            _plusButton.SetBackgroundResource(buttonBgDrawable);

            _smallDecButton.LongPressTick += (sender, args) =>
            {
                Post(() => IncrementValues(-1));
            };
            _smallDecButton.SetBackgroundResource(buttonBgDrawable);

            _smallIncButton.LongPressTick += (sender, args) =>
            {
                Post(() => IncrementValues(1));
            };
            _smallIncButton.SetBackgroundResource(buttonBgDrawable);
        }

        /// <summary>
        /// Only selected bars move, all by the same amount. With an interval of 5 and both bars
        /// selected under lock, one plus tick moves both by 5.
        /// </summary>
        private void IncrementValues(int amount)
        {
            if (OptionAEnabled)
            {
                _firstSeekBar.IncrementValue(amount);
            }

            if (OptionBEnabled)
            {
                _secondSeekBar.IncrementValue(amount);
            }

            UpdateTextValues();
        }

        private void RegisterValueHandlers()
        {
            // Index 1 picks the first bar and index 2 the second in HandleTextViewClick.
            _firstTextView.Click += (sender, args) =>
            {
                HandleTextViewClick(1);

            };

            _secondTextView.Click += (sender, args) =>
            {
                HandleTextViewClick(2);
            };
        }

        /// <summary>
        /// Taps do nothing when the row is disabled, when a single-bar row is already open, or when
        /// a locked row is open. An unlocked dual row can switch bars while open.
        /// </summary>
        private void HandleTextViewClick(int seekBarIndex)
        {
            if (!Enabled)
            {
                return;
            }
            if (_isSingle && _isExpanded)
            {
                return;
            }
            if (SeekBarsLocked && _isExpanded)
            {
                return;
            }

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

            // The snapshot is taken only by the tap that opens the row, so switching bars keeps
            // the original values for Cancel.
            if (!_isExpanded)
            {
                _savedFirstValue = _firstSeekBar.Value;
                _savedSecondValue = _secondSeekBar.Value;
            }
            // The default lock applies only when opening; a switch while open leaves the lock off.
            // Locking here selects both bars through the SeekBarsLocked setter.
            SeekBarsLocked = _isLockedByDefault && !_isExpanded;
            _isExpanded = true;
            UpdateMainContainer();

            OnExpand();
        }

        private bool _seekBarsLocked;
        private bool _isLockedByDefault;
        private bool _hideLock;

        private void RegisterLockButtonHandler()
        {

            // Unlocking falls back to the first bar alone; locking selects both through the
            // SeekBarsLocked setter.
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
        /// Disabled rows use warm grey. Otherwise, while expanded, the selected bar's value text
        /// turns white on its orange fill, and every other value text uses the theme's orange.
        /// </summary>
        private Color GetTextViewForegroundForSeekbar(bool bar)
        {
            int orangeResourceId = Globals.Theme == AppTheme.Light ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange;
            return new Color(Enabled ? ContextCompat.GetColor(Context, _isExpanded && bar ? Resource.Color.White : orangeResourceId) : ContextCompat.GetColor(Context, Resource.Color.WarmGrey));
        }

        /// <summary>
        /// Redraws the expanded state: a grey panel background, an orange fill on each selected
        /// value text and a bordered box on the others. The extra controls show only when the row
        /// is expanded and enabled.
        /// </summary>
        private void UpdateMainContainer()
        {
            int backgroundResourceId = Globals.Theme == AppTheme.Light ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;
            int borderDrawable = Globals.Theme == AppTheme.Light ? Resource.Drawable.border_box_grey : Resource.Drawable.border_box_grey_dark;

            _mainContainer.SetBackgroundColor(_isExpanded ? new Color(ContextCompat.GetColor(Context, backgroundResourceId)) : Color.Transparent);
            _firstTextView.SetBackgroundResource(_isExpanded && OptionAEnabled ? Resource.Color.BurntOrange : borderDrawable);
            _firstTextView.SetTextColor(GetTextViewForegroundForSeekbar(OptionAEnabled));
            _secondTextView.SetBackgroundResource(_isExpanded && OptionBEnabled ? Resource.Color.BurntOrange : borderDrawable);
            _secondTextView.SetTextColor(GetTextViewForegroundForSeekbar(OptionBEnabled));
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
        }

        /// <summary>
        /// Formats the value followed by the unit, so 5 with unit % gives 5%, and a null unit adds
        /// nothing. A ValueDictionary entry for the value replaces that text entirely.
        /// </summary>
        private string GetValueForTextField(int value)
        {
            var valueStr = $"{value}{_unit}";
            if (ValueDictionary != null && ValueDictionary.ContainsKey(value))
            {
                valueStr = ValueDictionary[value];
            }

            return valueStr;
        }
        /// <summary>
        /// The small one-step buttons appear only when the large step exceeds 1: an interval of 5
        /// shows them and an interval of 1 hides them.
        /// </summary>
        private void UpdateButtons()
        {
            var buttonVisibility = _dragInterval > 1 ? ViewStates.Visible : ViewStates.Gone;
            _smallIncButton.Visibility = buttonVisibility;
            _smallDecButton.Visibility = buttonVisibility;
        }
    }
}
