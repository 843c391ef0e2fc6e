/*
 * Edits two five-point curves, rows A and B, that share one row of time positions, and draws them
 * in two GraphSequencer views. Clicking an input cell selects a point and channel. Plus/minus
 * long-press ticks, Min/Max clicks and the time buttons then change that point, bound it, refresh
 * its text and both graphs, and raise ValuesHaveUpdated. Reset copies the default arrays back. A
 * System.Timers.Timer also moves a cursor across both graphs in 10-pixel steps in the direction
 * given by IsLeft. The public Update methods apply the same edits from outside without raising the
 * event.
 */
using System;
using System.Linq;
using Android.Widget;
using Android.Util;
using Android.Graphics;
using Android.Views;
using AndroidX.Core.Content;
using Shared;

namespace AirWare.UI.Controls {

	public class FivePointGraphInput : LinearLayout {
		public bool _CursorCondition { get; set; }
        
        // Occurs every time a value is changed. The event args include the current values as well as the parameter that was changed and the amount it was changed by.
        public event EventHandler<ValueChangeEventArgs> ValuesHaveUpdated;
		private string _title;
		private TextView _titleTextView;
		/// <summary>
		/// Cursor animation timer; StartTimer recomputes its interval from the requested speed and
		/// the graph width.
		/// </summary>
		private System.Timers.Timer timer=new System.Timers.Timer();
		/// <summary>
		/// 1 selects row A and any other value row B; it starts at 0, so before any click the B row
		/// is selected at index 0.
		/// </summary>
		private int _currentlySelectedChannel;
		private int _currentlySelectedTime;
		
		private TextView[] _timeValueTextViews;
		private TextView[] _inputValueTextViewsA;
		private TextView[] _inputValueTextViewsB;
		
		/// <summary>
		/// Current values: times are percent positions along the curve, and inputs are percents
		/// bounded to -100 to 100.
		/// </summary>
		private int[] _timeValues = { 0, 20, 40, 60, 80 };
		private int[] _inputValuesA = { 50, -50, 0, 75, 20 };
		private int[] _inputValuesB = { -50, -20, 0, -30, 10 };

		private const int _stepValuesUsed = 5; // There are 5 data points per graph & timeline

		/// <summary>
		/// Separate instances with the same content as the current arrays, so editing the current
		/// values leaves these intact for Reset.
		/// </summary>
		private int[] _defaultTimeValues = { 0, 20, 40, 60, 80 };
		private int[] _defaultInputValuesA = { 50, -50, 0, 75, 20 };
		private int[] _defaultInputValuesB = { -50, -20, 0, -30, 10 };

		private LongPressableButtonScrollable _incrementButton;
		private LongPressableButtonScrollable _decrementButton;
		private LongPressableButtonScrollable _timeIncreaseButton;
		private LongPressableButtonScrollable _timeDecreaseButton;
		
		private Button _minButton;
		private Button _maxButton;
		
		private Button _resetButton;

		private GraphSequencer _channelAGraph, _channelBGraph;

		/// <summary>
		/// Time values are bounded below by MIN_TIME_VALUE and above by MAX_VALUE, so the last time
		/// point and the input values both top out at 100.
		/// </summary>
		private static readonly int MIN_VALUE = -100;
		private static readonly int MIN_TIME_VALUE = 0;
		private static readonly int MAX_VALUE = 100;

		private int[] SelectedValueArray => _currentlySelectedChannel == 1 ? _inputValuesA : _inputValuesB;
		private TextView[] SelectedValueTextViewsArray => _currentlySelectedChannel == 1 ? _inputValueTextViewsA : _inputValueTextViewsB;

		/// <summary>
		/// Only this constructor reads the graphTitle attribute and hooks the cursor timer; the
		/// three-argument constructor just inflates.
		/// </summary>
		public FivePointGraphInput(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs) {
			InitializeViews(context);
			ProcessCustomAttributes(attrs);
			timer.Interval = 500;
			timer.Elapsed += timer_Elapsed;
		}

		/// <summary>
		/// Only detaches the tick handler; the timer itself is not stopped or disposed here.
		/// </summary>
		public void OnDestroy() {
			
			timer.Elapsed -= timer_Elapsed;
		}
		public void ProcessCustomAttributes(IAttributeSet attrs) {
			// Recycle returns the TypedArray after the title has been read.
			var typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.FivePointGraphInput);
			_title = typedArray.GetString(Resource.Styleable.FivePointGraphInput_graphTitle);
			typedArray.Recycle();
		}

        public void SetGraphATitle(string input) {
            _channelAGraph.ChannelTitle = input;
            _channelAGraph.UpdateGraph();
        }
        public void SetGraphBTitle(string input) {
            _channelBGraph.ChannelTitle = input;
            _channelBGraph.UpdateGraph();
        }
	
        public void SetGraphAToStepFunction(bool input) {
            _channelAGraph.IsStepFunction = input;
            _channelAGraph.UpdateGraph();
        }
        public void SetGraphBToStepFunction(bool input) {
            _channelBGraph.IsStepFunction = input;
            _channelBGraph.UpdateGraph();
        }

        // Only use this methods with the default framework values -> inputValuesA = curve 1, inputValuesB = curve 2
        public void SetValueArrays(int[] timeValues, int[] inputValuesA, int[] inputValuesB) {
            _timeValues = timeValues;
            _inputValuesA = inputValuesA;
            _inputValuesB = inputValuesB;
            UpdateUi();
        }
        
        /// <summary>
        /// Also stored by reference and nothing is redrawn. If the same arrays are passed here and
        /// to SetValueArrays, Reset copies each element onto itself and changes nothing.
        /// </summary>
        public void SetDefaultValueArrays(int[] timeValues, int[] inputValuesA, int[] inputValuesB) {
            _defaultTimeValues = timeValues;
            _defaultInputValuesA = inputValuesA;
            _defaultInputValuesB = inputValuesB;
        }

        public FivePointGraphInput(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
			InitializeViews(context);
		}

		private void InitializeViews(Android.Content.Context context) {
			var inflater =
				(LayoutInflater) context.GetSystemService
					(Android.Content.Context.LayoutInflaterService);
			inflater.Inflate(Resource.Layout.FivePointGraphInput, this);
		}

		/// <summary>
		/// Runs after the constructor has read the title and once the inflated children exist, so
		/// the controls can be looked up and filled here.
		/// </summary>
		protected override void OnFinishInflate() {
			base.OnFinishInflate();
			FindControls();
			SetupEventHandlers();
			UpdateUi();
			_titleTextView.Text = _title;
		}

		private void FindControls() {
			_titleTextView = FindViewById<TextView>(Resource.Id.GraphTitle);

			// The order of the resource ids fixes the index of each point, matching the value
			// arrays.
			var timeSelectIds = new[]{Resource.Id.timeValue1, Resource.Id.timeValue2, Resource.Id.timeValue3, Resource.Id.timeValue4, Resource.Id.timeValue5};
			_timeValueTextViews = timeSelectIds.Select(x => FindViewById<TextView>(x)).ToArray();
			
			var inputRowAIds = new[] { Resource.Id.graphInputA1, Resource.Id.graphInputA2, Resource.Id.graphInputA3, Resource.Id.graphInputA4, Resource.Id.graphInputA5 };
			_inputValueTextViewsA = inputRowAIds.Select(x => FindViewById<TextView>(x)).ToArray();
			
			var inputRowBIds = new[] { Resource.Id.graphInputB1, Resource.Id.graphInputB2, Resource.Id.graphInputB3, Resource.Id.graphInputB4, Resource.Id.graphInputB5 };
			_inputValueTextViewsB = inputRowBIds.Select(x => FindViewById<TextView>(x)).ToArray();

			var buttonDrawable = Globals.Theme == AppTheme.Light ? Resource.Drawable.button_box : Resource.Drawable.button_box_dark;

			_incrementButton = FindViewById<LongPressableButtonScrollable>(Resource.Id.PlusButton);
			_decrementButton = FindViewById<LongPressableButtonScrollable>(Resource.Id.MinusButton);
			_minButton = FindViewById<Button>(Resource.Id.MinButton);
			_maxButton = FindViewById<Button>(Resource.Id.MaxButton);
			
			_timeDecreaseButton = FindViewById<LongPressableButtonScrollable>(Resource.Id.TimeDecreaseButton);
			_timeIncreaseButton = FindViewById<LongPressableButtonScrollable>(Resource.Id.TimeIncreaseButton);
			
			_incrementButton.SetBackgroundResource(buttonDrawable);
			_decrementButton.SetBackgroundResource(buttonDrawable);
			
			_timeDecreaseButton.SetBackgroundResource(buttonDrawable);
			_timeIncreaseButton.SetBackgroundResource(buttonDrawable);

			_channelAGraph = FindViewById<GraphSequencer>(Resource.Id.ChannelAGraph);
			_channelBGraph = FindViewById<GraphSequencer>(Resource.Id.ChannelBGraph);

			_resetButton = FindViewById<Button>(Resource.Id.ResetButton);
		}

		private void SetupEventHandlers() {
			SetupHandlersForInputRow(_inputValueTextViewsA, 1);
			SetupHandlersForInputRow(_inputValueTextViewsB, 2);
			
			// Increase/Decrease values by 1 simple. Ticks arrive on timer threads, so they are posted
			// to the UI thread.
			_decrementButton.LongPressTick += (sender, args) => {
				Post(() => AdjustSelectedValueBy(-1));
			};
			_incrementButton.LongPressTick += (sender, args) => {
				Post(() => AdjustSelectedValueBy(1));
			};

			// Min / Max button, displays either 0/100 or 0/-100. Shortcuts to 100% or -100%
			_minButton.Click += (sender, args) => {
				// Min steps down in two stages: a positive value goes to 0, and zero or a negative
				// value goes to -100, so 50 takes two clicks. At -100 nothing happens and no event
				// is raised.
				var currentValue = SelectedValueArray[_currentlySelectedTime];
				if (currentValue == MIN_VALUE) return;
				
				if (currentValue > 0)
					AdjustSelectedValue(0);
				else
					AdjustSelectedValue(MIN_VALUE);
			};
			// Max mirrors Min: a negative value goes to 0, otherwise to 100, so -30 goes to 0 and
			// then to 100.
			_maxButton.Click += (sender, args) => {
				var currentValue = SelectedValueArray[_currentlySelectedTime];
				if (currentValue == MAX_VALUE) return;
				if (currentValue < 0)
					AdjustSelectedValue(0);
				else
					AdjustSelectedValue(MAX_VALUE); ;
			};
			
			// Time value adjustment
			_timeDecreaseButton.LongPressTick += (sender, args) => {
				Post(() => AdjustTimeValueBy(-1));
			};
			_timeIncreaseButton.LongPressTick += (sender, args) => {
				Post(() => AdjustTimeValueBy(1));
			};
			
			// Reset button event handler
			_resetButton.Click += (sender, args) => {
				// Copies element by element, keeping the array instances that the graphs and any
				// caller hold.
				for (int i = 0; i < _stepValuesUsed; i++) {
					_inputValuesA[i] = _defaultInputValuesA[i];
					_inputValuesB[i] = _defaultInputValuesB[i];
					_timeValues[i] = _defaultTimeValues[i];
				}
				UpdateUi();
				
				// Amount is 0 and IsReset is true; the item and channel are the current selection.
				ValuesHaveUpdated?.Invoke(this, new ValueChangeEventArgs(_currentlySelectedTime, 0, _currentlySelectedChannel, true));
			};
		}

		/// <summary>
		/// Restores only the first and last points, indices 0 and 4, of all three arrays, while the
		/// middle three keep their values. Redraws but raises no event.
		/// </summary>
		public void ResetValues() {
			int i = 0;
				_inputValuesA[i] = _defaultInputValuesA[i];
				_inputValuesB[i] = _defaultInputValuesB[i];
				_timeValues[i] = _defaultTimeValues[i];
			
			 i = 4;
			_inputValuesA[i] = _defaultInputValuesA[i];
			_inputValuesB[i] = _defaultInputValuesB[i];
			_timeValues[i] = _defaultTimeValues[i];
			UpdateUi();
			
		}

		/// <summary>
		/// The selected column comes from the last input-cell click, since the time cells have no
		/// click handlers. The new time is bounded by its neighbours so points stay in order. With
		/// times 0, 20, 40, 60, 80, index 2 and +1 gives 41, and it cannot pass 20 or 60. The first
		/// point's lower limit is 0 and the last point's upper limit is 100.
		/// </summary>
		private void AdjustTimeValueBy(int amount) {
			// Returns the value of the next or previous time value in the array, or the min/max values for the curve time.
			int prevTimeValue = (_currentlySelectedTime > 0) ? _timeValues[_currentlySelectedTime - 1] : MIN_TIME_VALUE;
			int nextTimeValue = (_currentlySelectedTime < _timeValues.Length - 1) ? _timeValues[_currentlySelectedTime + 1] : MAX_VALUE;
			
			int boundAmount = MathUtils.BoundValue(_timeValues[_currentlySelectedTime] + amount, prevTimeValue, nextTimeValue);
			_timeValues[_currentlySelectedTime] = boundAmount;
			UpdateSelectedTimeTextView(amount);
		}

        /// <summary>
        /// Same bounding as AdjustTimeValueBy but for a caller-chosen index. It updates only that
        /// cell and the graphs and raises no event, so applying an outside change does not echo
        /// back.
        /// </summary>
        public void UpdateAdjustTimeValueBy(int amount, int CurrentSelectedItem) {
			// Returns the value of the next or previous time value in the array, or the min/max values for the curve time.

            int prevTimeValue = (CurrentSelectedItem > 0) ? _timeValues[CurrentSelectedItem -1] : MIN_TIME_VALUE;
            int nextTimeValue = (CurrentSelectedItem < _timeValues.Length - 1) ? _timeValues[CurrentSelectedItem + 1] : MAX_VALUE;

            int boundAmount = MathUtils.BoundValue(_timeValues[CurrentSelectedItem] + amount, prevTimeValue, nextTimeValue);
            _timeValues[CurrentSelectedItem] = boundAmount;

			_timeValueTextViews[CurrentSelectedItem].Text = $"{_timeValues[CurrentSelectedItem]}%";

            UpdateGraph();
        }

        private void UpdateSelectedTimeTextView(int amount) {
            _timeValueTextViews[_currentlySelectedTime].Text = $"{_timeValues[_currentlySelectedTime]}%";
            UpdateGraph();
			
			// IsAdjustTimeValue marks this as a time edit, and Amount is the step, not the new
			// time.
			ValuesHaveUpdated?.Invoke(this, new ValueChangeEventArgs(_currentlySelectedTime, amount, _currentlySelectedChannel, false, true));
		}

		private void AdjustSelectedValueBy(int amount) {
			AdjustSelectedValue(SelectedValueArray[_currentlySelectedTime] + amount);
		}
		
		/// <summary>
		/// The argument is the target value, not a step. It is bounded to -100 to 100 before being
		/// stored, but the event carries the requested value, so a +1 tick at 100 stores 100 and
		/// reports 101.
		/// </summary>
		private void AdjustSelectedValue(int amount) {
			SelectedValueArray[_currentlySelectedTime] = MathUtils.BoundValue(amount, MIN_VALUE, MAX_VALUE);
			UpdateInputTextView();
			
			ValuesHaveUpdated?.Invoke(this, new ValueChangeEventArgs(_currentlySelectedTime, amount, _currentlySelectedChannel));
		}

		private void UpdateInputTextView() {
			// Shows the stored, bounded value followed by a percent sign.
			SelectedValueTextViewsArray[_currentlySelectedTime].Text = $"{SelectedValueArray[_currentlySelectedTime]}%";
			UpdateGraph();
		}
        
		/// <summary>
		/// Outside counterpart of AdjustSelectedValue for any channel and index: it bounds and
		/// stores the value and updates that cell and the graphs, with no event raised.
		/// </summary>
		public void UpdateAdjustSelectedValue(int amount, int CurrentSelectedItem, int CurrentlySelectedChannel) {
        
            var CurrentlySelectedChannelArray = CurrentlySelectedChannel == 1 ? _inputValuesA : _inputValuesB;
            var currentChannelTextArray = CurrentlySelectedChannel == 1 ? _inputValueTextViewsA : _inputValueTextViewsB;
			
			CurrentlySelectedChannelArray[CurrentSelectedItem] = MathUtils.BoundValue(amount, MIN_VALUE, MAX_VALUE);
            currentChannelTextArray[CurrentSelectedItem].Text = $"{CurrentlySelectedChannelArray[CurrentSelectedItem]}%";
				
            UpdateGraph();
        }

        private void UpdateUi() {
			// Rewrites every cell from the arrays, then redraws both graphs.
			for (int i = 0; i < _stepValuesUsed; i++) {
				_inputValueTextViewsA[i].Text = $"{_inputValuesA[i]}%";
				_inputValueTextViewsB[i].Text = $"{_inputValuesB[i]}%";
				_timeValueTextViews[i].Text = $"{_timeValues[i]}%";
			}
			UpdateGraph();
		}
		
		private void UpdateGraph() {
			// Both graphs get the same time array, so a time change moves the matching point on
			// both curves.
			_channelAGraph.SetValueArrays(_timeValues, _inputValuesA);
			_channelBGraph.SetValueArrays(_timeValues, _inputValuesB);
        }

		private void SetupHandlersForInputRow(TextView[] _inputRow, int channel) {
			for (int i = 0; i < _inputRow.Length; i++) {
				// The loop variable is shared across iterations, so it is copied to give each
				// handler its own index.
				var index = i;
				_inputRow[i].Click += (sender, args) => {
					// Clears every cell's highlight first, so only the clicked cell appears
					// selected.
					ResetChannelTextViews();
					_currentlySelectedTime = index;
					_currentlySelectedChannel = channel;
					
					_inputRow[index].SetBackgroundResource(Resource.Drawable.border_box_orange_selected);
					_inputRow[index].SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.White)));
				};
			}
		}
		
		/// <summary>
		/// Selects row A, point 0, and highlights it as a click on that cell would, without raising
		/// an event.
		/// </summary>
		public void ShowDefaultSelection() {
			ResetChannelTextViews();
			_currentlySelectedTime = 0;
			_currentlySelectedChannel = 1;
			_inputValueTextViewsA[0].SetBackgroundResource(Resource.Drawable.border_box_orange_selected);;
			_inputValueTextViewsA[0].SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.White)));
		}

		private void ResetChannelTextViews() {

			var selectorControls = _inputValueTextViewsA.Concat(_inputValueTextViewsB);
			
			var borderDrawable = Globals.Theme == AppTheme.Light ? Resource.Drawable.border_bottom_grey : Resource.Drawable.border_bottom_grey_dark;
			var textColor = Globals.Theme == AppTheme.Light ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange;
			foreach (var control in selectorControls) {
				control.SetBackgroundResource(borderDrawable);
				control.SetTextColor(new Color(ContextCompat.GetColor(Context, textColor)));
			}
		}

		/// <summary>
		/// Sets the interval so that 10-pixel steps cross the graph in about speed seconds. For
		/// width 400 there are 40 steps, and speed 2 gives 2000 / 40 = 50 ms per tick. Width / 10
		/// is integer division, and graph A's width is used for both graphs.
		/// </summary>
		private void StartTimer(double speed) {
			timer.Stop();
			timer.Interval = speed*1000.0/(_channelAGraph.Width/10);
			if (!timer.Enabled) {
				timer.Start();
			}
		}

		/// <summary>
		/// Runs on a timer thread. Each tick moves each graph's cursor 10 pixels in its IsLeft
		/// direction, stopping at 10 pixels from either edge. Because the timer is shared, the
		/// first graph to reach its edge stops both.
		/// </summary>
		private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			if (!_channelAGraph.IsLeft) {
				if (_channelAGraph.CursorPosition>=_channelAGraph.Width-10) {
					_channelAGraph.CursorPosition = _channelAGraph.Width-10;
					timer.Stop();
				} else {
					_channelAGraph.CursorPosition +=10;
				}
				_channelAGraph.UpdateGraph();
			} else {
				if (_channelAGraph.CursorPosition <= 10) {
					_channelAGraph.CursorPosition = 10;
					timer.Stop();
				} else {
					_channelAGraph.CursorPosition -= 10;
				}
				_channelAGraph.UpdateGraph();
			}

			if (!_channelBGraph.IsLeft) {
				if (_channelBGraph.CursorPosition >= _channelBGraph.Width - 10) {
					_channelBGraph.CursorPosition = _channelBGraph.Width - 10;
					timer.Stop();
				} else {
					_channelBGraph.CursorPosition += 10;
				}
				_channelBGraph.UpdateGraph();
			} else {
				if (_channelBGraph.CursorPosition <= 10) {
					_channelBGraph.CursorPosition = 10;
					timer.Stop();
				} else {
					_channelBGraph.CursorPosition -= 10;
				}
				_channelBGraph.UpdateGraph();
			}
		}

		/// <summary>
		/// The getter reads graph A only, while the setter keeps both graphs in step.
		/// </summary>
		public bool IsLeft {
			get => _channelAGraph.IsLeft;
			set {
				_channelAGraph.IsLeft = value;
				_channelBGraph.IsLeft = value;

			}
		}

		/// <summary>
		/// A positive speed animates through the timer, whose direction comes from IsLeft rather
		/// than from which of these two methods was called; zero or a negative speed jumps to the
		/// edge.
		/// </summary>
		internal void MoveCursorRight(double speed) {
			if (speed > 0) {
				StartTimer(speed);
			} else {
				MoveCursorFarRight();
			}
			
		}

		internal void MoveCursorLeft(double speed) {
			if (speed > 0) {
				StartTimer(speed);
			} else { 
				MoveCursorFarLeft();
			}

		}
		/// <summary>
		/// Stops any animation and jumps to the full width when IsLeft is set, or else to 10 pixels
		/// short of it.
		/// </summary>
		public void MoveCursorFarRight() {
			timer.Stop();
			_channelAGraph.CursorPosition = _channelAGraph.Width - (_channelAGraph.IsLeft ? 0 : 10);
			_channelAGraph.UpdateGraph();
			_channelBGraph.CursorPosition = _channelBGraph.Width - (_channelBGraph.IsLeft ? 0 : 10);
			_channelBGraph.UpdateGraph();
		}

		
		/// <summary>
		/// Stops any animation and jumps to 10 pixels from the left edge when IsLeft is set, or
		/// else to 0.
		/// </summary>
		public void MoveCursorFarLeft() {
			timer.Stop();
			_channelAGraph.CursorPosition = _channelAGraph.IsLeft ? 10 : 0;
			_channelAGraph.UpdateGraph();

			_channelBGraph.CursorPosition = _channelBGraph.IsLeft ? 10 : 0;
			_channelBGraph.UpdateGraph();
		}
	}

    /// <summary>
    /// Describes one edit: the point index, the step or requested value, the channel (1 for A,
    /// otherwise B), and whether it came from Reset or a time adjustment.
    /// </summary>
    public class ValueChangeEventArgs : EventArgs {
        public ValueChangeEventArgs(int CurrentSelectedItem, int Amount, int CurrentlySelectedChannel, bool IsReset = false, bool IsAdjustTimeValue = false) {
            this.CurrentSelectedItem = CurrentSelectedItem;
            this.Amount = Amount;
            this.CurrentlySelectedChannel = CurrentlySelectedChannel;
            this.IsReset = IsReset;
            this.IsAdjustTimeValue = IsAdjustTimeValue;
        }

		public int CurrentSelectedItem { get; private set; }

		/// <summary>
		/// The step for time edits, the requested target for value edits, and 0 for Reset.
		/// </summary>
		public int Amount { get; private set; }

		public int CurrentlySelectedChannel { get; private set; }

        public bool IsReset { get; private set; }

        public bool IsAdjustTimeValue { get; private set; }
    }
}
