/*
 * An expandable settings row that shows one integer in a tappable text field and edits it with a
 * seek bar and step buttons. Tapping the value expands the row, marks the seek bar thumb as
 * selected and remembers the current value. OK keeps the new value and Cancel restores the
 * remembered one; both collapse the row. Seek bar changes flow through its observable into the
 * text field, which shows either the number with its unit or a label from ValueDictionary. Child
 * views are found and handlers registered in OnFinishInflate, and the seek bar subscription and
 * throttled observable are released on detach.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text;

namespace AirWare.UI.Controls
{
    internal class SingleSettingRowSeekBar : ExpandableLayout
    {
        /// <summary>
        /// Step used by the plus and minus buttons until SetDragInterval changes it; UpdateButtons
        /// compares against it to decide whether the ±1 buttons are needed.
        /// </summary>
        private const int DefaultDragInterval = 1;

        private LinearLayout _mainContainer;
        private LinearLayout _extraContainer;
        
        private SingleSettingRowSeekBarExtra _additionalControls;

        private TextView _rowTitle;
        public TextView ExtraRowTitle;
        private FrameLayout _rowHighlight;
        private TextView _firstTextView;
        private TextView _leftView;
        private SeekBarWithButtons _firstSeekBar;
        private Button _okButton, _cancelButton, _resetButton;
        private LongPressableButton _plusButton, _minusButton, _smallDecButton, _smallIncButton;


        /// <summary>
        /// Seek bar value captured when the row expands and again on OK; Cancel writes it back to
        /// the seek bar.
        /// </summary>
        private int _savedFirstValue;

        private int _dragInterval = DefaultDragInterval;

        private bool _optionAEnabled;
        private int _min, _max;
        private string? _name;
        private bool _labelHighlight;
        private string _unit;
        private bool _isExpanded;
        private bool _enabled = true;

        private Dictionary<int, string> _valueDictionary;

        private string? _leftViewName;
        /// <summary>
        /// Whether the seek bar is in its selected, editable state; IncrementValues ignores button
        /// presses while this is false.
        /// </summary>
        public bool OptionAEnabled
        {
            get => _optionAEnabled;
            set
            {
                _optionAEnabled = value;
                // Needs the seek bar found by FindControls, so this setter only works after
                // inflation has finished.
                _firstSeekBar.ChangeThumbToSelected(value);
            }
        }

        public string? LabelName
        {
            get => _name;
            set
            {
                _name = value;
                // UpdateControls also refreshes the highlight, the value text and the small-step
                // button visibility, not only the title.
                UpdateControls();
            }
        }
        public string? LeftViewName
        {
            get => _leftViewName;
            set
            {
                _leftViewName = value;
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

        public int FirstValue
        {
            get => _firstSeekBar.Value;
            set
            {
                _firstSeekBar.Value = value;
                UpdateTextValues();
            }
        }


        /// <summary>
        /// Turns the seek bar into an index over the dictionary's entries, e.g. three entries give
        /// the range 0 to 2, and each index with a matching key is shown by its label.
        /// </summary>
        public Dictionary<int, string> ValueDictionary
        {
            get { return _valueDictionary; }
            set
            {
                _valueDictionary = value;
                _min = 0;
                // An empty dictionary gives a maximum of -1, below the minimum of 0.
                _max = _valueDictionary.Count - 1;
                _firstSeekBar.SetRange(_min, _max);
                UpdateControls();
                UpdateTextValues();
            }
        }

        /// <summary>
        /// Passes the interval to the seek bar's dragging and to the plus and minus buttons, then
        /// shows or hides the ±1 buttons.
        /// </summary>
        public void SetDragInterval(int interval)
        {
            _dragInterval = interval;
            if (_firstSeekBar != null)
            {
                _firstSeekBar.DragInterval = interval;
            }
            UpdateButtons();
        }

        public override bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (!_enabled)
                {
                    // value is false here, so disabling also deselects the seek bar; enabling
                    // again leaves it deselected until the value is tapped.
                    OptionAEnabled = value;
                }
                UpdateMainContainer();
            }
        }


        /// <summary>
        /// Handlers attach directly to the button, so they run on the same clicks that the row's
        /// own OK handler uses to collapse the row and save the value.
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
        /// Each read builds a new Select pipeline that projects the seek bar's change arguments
        /// onto the bare integer value.
        /// </summary>
        public IObservable<int> FirstValueContinuousObservable
        {
            get 
                => _firstSeekBar.ValueObservable.Select(args => args.Value);
        }

        public SingleSettingRowSeekBar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            InflateViews();
            GetLayoutAttributes(context, attrs);
        }
        protected ThrottledObservable<int>? _throttledObservable;
        private IDisposable? _subscription;
        /// <summary>
        /// Created on the first call and reused afterwards, so a later windowDuration is ignored
        /// until detaching disposes and clears the instance.
        /// </summary>
        public IObservable<int> GetFirstThrottledObservable(TimeSpan windowDuration)
        {
            _throttledObservable ??= new ThrottledObservable<int>(FirstValueContinuousObservable, windowDuration);
            return _throttledObservable;
        }

        /// <summary>
        /// Only the seek bar changes; _min and _max keep their attribute or dictionary values.
        /// </summary>
        public void SetFirstRange(int min, int max)
        {
            _firstSeekBar.SetRange(min, max);
        }

        public void MakeSurroundingTextsVisible()
        {
            _leftView.Visibility = ViewStates.Visible;
        }


        private void InflateViews()
        {
            var inflater = (LayoutInflater?)Context.GetSystemService(Context.LayoutInflaterService);
            inflater?.Inflate(Resource.Layout.SingleSettingRowSeekBar, this);
        }
        /// <summary>
        /// Reads name, unit, range and left label from the ExpandedSettingRowDualSeekBar styleable,
        /// with a default range of 0 to 100; Recycle returns the TypedArray once the values are
        /// copied.
        /// </summary>
        private void GetLayoutAttributes(Context context, IAttributeSet attrs)
        {
            TypedArray array = context.ObtainStyledAttributes(attrs, Resource.Styleable.ExpandedSettingRowDualSeekBar);
            _name = array.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_name);
            _unit = array.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_unit);
            _min = array.GetInt(Resource.Styleable.ExpandedSettingRowDualSeekBar_min, 0);
            _max = array.GetInt(Resource.Styleable.ExpandedSettingRowDualSeekBar_max, 100);
            _leftViewName = array.GetString(Resource.Styleable.ExpandedSettingRowDualSeekBar_leftTextViewName);
            array.Recycle();
        }

        protected override void OnDetachedFromWindow()
        {
            _subscription?.Dispose();
            _subscription = null;

            _throttledObservable?.Dispose();
            _throttledObservable = null;
            
            base.OnDetachedFromWindow();
        }
        /// <summary>
        /// The extra controls are added before UpdateMainContainer runs, because that method sets
        /// their visibility.
        /// </summary>
        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            _extraContainer = FindViewById<LinearLayout>(Resource.Id.MainContainer);
            _additionalControls = new SingleSettingRowSeekBarExtra(Context);
            _extraContainer.AddView(_additionalControls);

            FindControls();
            // The range comes from the attributes read in the constructor, and the value starts at
            // 0 before any caller sets FirstValue.
            InitializeSeekBar(_firstSeekBar);
            UpdateControls();
            RegisterEventHandlers();
            UpdateMainContainer();
        }

        private void FindControls()
        {
            _mainContainer = FindViewById<LinearLayout>(Resource.Id.MainContainer);
            _firstSeekBar = FindViewById<SeekBarWithButtons>(Resource.Id.FirstSeekBar);
          
            _rowTitle = FindViewById<TextView>(Resource.Id.RowTitle);
            ExtraRowTitle = FindViewById<TextView>(Resource.Id.ExtraRowTitle);
            
            _rowHighlight = FindViewById<FrameLayout>(Resource.Id.RowHighlight);
            _firstTextView = FindViewById<TextView>(Resource.Id.FirstValue);
            _leftView = FindViewById<TextView>(Resource.Id.EmptyTvLeft);
            _okButton = FindViewById<Button>(Resource.Id.OkButton);
            _cancelButton = FindViewById<Button>(Resource.Id.CancelButton);
            _resetButton = FindViewById<Button>(Resource.Id.ResetButton);
            _minusButton = FindViewById<LongPressableButton>(Resource.Id.MinusButton);
            _plusButton = FindViewById<LongPressableButton>(Resource.Id.PlusButton);
            _smallDecButton = FindViewById<LongPressableButton>(Resource.Id.SmallDecrementButton);
            _smallIncButton = FindViewById<LongPressableButton>(Resource.Id.SmallIncrementButton);
        }

        private void UpdateControls()
        {
            _rowTitle.Text = _name;
            _leftView.Text = _leftViewName;
            UpdateHighlight();
            UpdateTextValues();
            UpdateButtons();
        }

        private void InitializeSeekBar(SeekBarWithButtons seekBar)
        {
            seekBar.SetRange(_min, _max);
            seekBar.Value = 0;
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
            // Kept in a field so OnDetachedFromWindow can dispose it and stop text updates.
            _subscription = _firstSeekBar.ValueObservable.Subscribe(args =>
            {
                UpdateTextValues();
            });
        }

        private void RegisterOkCancelHandlers()
        {
            _cancelButton.Click += (sender, args) =>
            {
                // DisableControls clears the expanded and selected flags first, so
                // UpdateMainContainer draws the collapsed look.
                DisableControls();
                UpdateMainContainer();
                // Restores the value captured in HandleTextViewClick or at the last OK.
                _firstSeekBar.Value = _savedFirstValue;
                UpdateTextValues();
            };
            _okButton.Click += (sender, args) =>
            {
                DisableControls();
                UpdateMainContainer();
                _savedFirstValue = _firstSeekBar.Value;
            };
        }

        private void DisableControls()
        {
            _isExpanded = false;
            OptionAEnabled = false;

            OnCollapse();
        }

        private void RegisterIncrementorHandlers()
        {
            // The same theme-dependent background is applied to all four step buttons.
            int incrementorBackground = Globals.Theme == AppTheme.Light ? Resource.Drawable.button_box : Resource.Drawable.button_box_dark;
            _minusButton.LongPressTick += (sender, args) =>
            {
                // Post queues the change on the view's UI thread rather than applying it inside
                // the tick handler; plus and minus step by the drag interval, the small buttons by
                // exactly 1.
                Post(() => IncrementValues(-_dragInterval));
            };
            _minusButton.SetBackgroundResource(incrementorBackground);
            _plusButton.LongPressTick += (sender, args) =>
            {
                Post(() => IncrementValues(_dragInterval));
            };
            _plusButton.SetBackgroundResource(incrementorBackground);
            _smallDecButton.LongPressTick += (sender, args) =>
            {
                Post(() => IncrementValues(-1));
            };
            _smallDecButton.SetBackgroundResource(incrementorBackground);
            _smallIncButton.LongPressTick += (sender, args) =>
            {
                Post(() => IncrementValues(+1));
            };
            _smallIncButton.SetBackgroundResource(incrementorBackground);
        }

        /// <summary>
        /// The text is refreshed even when nothing changed, so it always matches the seek bar.
        /// </summary>
        private void IncrementValues(int amount)
        {
            if (OptionAEnabled)
            {
                _firstSeekBar.IncrementValue(amount);
            }
            UpdateTextValues();
        }

        private void RegisterValueHandlers()
        {
            _firstTextView.Click += (sender, args) =>
            {
                HandleTextViewClick();
            };
        }

        private void HandleTextViewClick()
        {
            // A tap while expanded is ignored, so a second tap cannot overwrite the saved value
            // that Cancel restores.
            if (_isExpanded)
            {
                return;
            }
            OptionAEnabled = true;

            _savedFirstValue = _firstSeekBar.Value;
            _isExpanded = true;

            UpdateMainContainer();
            OnExpand();
        }

        /// <summary>
        /// Disabled rows are grey; an enabled row is white only when expanded and bar is true,
        /// otherwise orange in a shade chosen by theme. For example, enabled, expanded but bar
        /// false gives orange.
        /// </summary>
        private Color GetTextViewForegroundForSeekbar(bool bar)
        {
            int unselected = Globals.Theme == AppTheme.Light ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange;
            var colorResource = Enabled
                ? (_isExpanded && bar
                ? Resource.Color.White
                : unselected)
                : Resource.Color.WarmGrey;
            return new Color(ContextCompat.GetColor(Context, colorResource));
        }

        /// <summary>
        /// Reads _isExpanded, _optionAEnabled and Enabled, so it must run after any of them changes
        /// for the row to look right.
        /// </summary>
        private void UpdateMainContainer()
        {
            int backgroundId = Globals.Theme == AppTheme.Light ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;
            int backgroundTextId = Globals.Theme == AppTheme.Light ? Resource.Drawable.border_box_grey : Resource.Drawable.border_box_grey_dark;
            _mainContainer.SetBackgroundColor(_isExpanded ? new Color(ContextCompat.GetColor(Context, backgroundId)) : Color.Transparent); 
            // The filled orange background marks the value as being edited; otherwise the theme's
            // bordered box is used.
            _firstTextView.SetBackgroundResource((_isExpanded && _optionAEnabled) ? Resource.Color.BurntOrange : backgroundTextId);
            _firstTextView.SetTextColor(GetTextViewForegroundForSeekbar(_optionAEnabled));
            // The extra controls are shown only while the row is both expanded and enabled.
            _additionalControls.Visibility = _isExpanded && Enabled ? ViewStates.Visible : ViewStates.Gone;
            _firstTextView.Enabled = Enabled;
        }

        private void UpdateHighlight()
        {
            _rowHighlight.Visibility = ((_labelHighlight ? ViewStates.Visible : ViewStates.Gone));
        }

        private void UpdateTextValues()
        {
            _firstTextView.Text =  GetValueForTextField(_firstSeekBar.Value);
        }

        /// <summary>
        /// With no dictionary entry the number is joined with the unit, e.g. 5 and "%" give "5%"; a
        /// dictionary label such as one for key 2 replaces that text.
        /// </summary>
        private string GetValueForTextField(int value)
        {
            string text = value + _unit;
            if (ValueDictionary != null && ValueDictionary.ContainsKey(value))
            {
                text = ValueDictionary[value];
            }
            return text;
        }


        /// <summary>
        /// An interval of 5 shows the ±1 buttons for fine steps next to the coarse plus and minus;
        /// at 1 they are hidden because plus and minus already step by 1.
        /// </summary>
        private void UpdateButtons()
        {
            bool defaultIsOne = _dragInterval > DefaultDragInterval;
            _smallIncButton.Visibility = defaultIsOne ? ViewStates.Visible : ViewStates.Gone;
            _smallDecButton.Visibility = defaultIsOne ? ViewStates.Visible : ViewStates.Gone;
        }
    }


    /// <summary>
    /// Holds the content of the SingleSettingRowSeekBarExtra layout; the row adds it to its
    /// container and shows it only while expanded and enabled.
    /// </summary>
    internal class SingleSettingRowSeekBarExtra : ConstraintLayout
    {
        public SingleSettingRowSeekBarExtra(Context context) : base(context)
        {
            InflateViews();
        }
        /// <summary>
        /// Inflating into this view attaches the layout's views as children of this
        /// ConstraintLayout.
        /// </summary>
        private void InflateViews()
        {
            var inflater = (LayoutInflater?)Context.GetSystemService(Context.LayoutInflaterService);
            inflater?.Inflate(Resource.Layout.SingleSettingRowSeekBarExtra, this);
        }

        protected override void OnFinishInflate()
        {
        }
    }
}
