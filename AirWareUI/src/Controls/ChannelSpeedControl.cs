/*
 * Lets the user set a channel's two speed values with a pair of seek bars whose positions map to
 * members of the Times enum. InitializeView inflates the layout, labels the ends from the servo's
 * stick labels, loads the stored speeds into the bars and subscribes to their progress. Each bar's
 * progress updates its radio button text and EnumLow or EnumHigh, and a throttled merge of both
 * streams writes the values back through SaveSpeed. Tapping a radio button expands the adjustment
 * area and enables one bar; OK collapses the area and saves, Reset restores defaults and saves,
 * and Pause drops the subscriptions.
 */
using System;
using Android.Content;
using Android.Widget;
using IXInterface.Model;
using Shared;
using System.Reactive.Linq;
using Android.Util;
using Android.Views;
using static Shared.DataStructures.TimeIds;
using AirWare.UI.Util;

namespace AirWare.UI.Controls
{
    public sealed class ChannelSpeedControl : ControlWithChannelMonitor, IExpandableChannelControl
    {
        /// <summary>
        /// Both defaults are enum value 0, which Reset converts back to a slider position.
        /// </summary>
        private static int _enumLowDefaultValue = 0;
        private static int _enumHighDefaultValue = 0;
        /// <summary>
        /// Numeric Times values last shown on the low and high bars; RefreshLow and RefreshHigh
        /// write them and SaveSpeed reads them.
        /// </summary>
        public int EnumLow = _enumLowDefaultValue;
        public int EnumHigh = _enumHighDefaultValue;

        private View _adjustLayout;
        private Button _okButton;
        private string[] _sliderTextValues;
        private int[] _sliderEnumValues;
        private SeekBarWithTickMarks _lowSeekBar;
        private SeekBarWithTickMarks _highSeekBar;
        private RadioButton _lowValueRadioButton;
        private RadioButton _highValueRadioButton;
        private Context _context;
        
        /// <summary>
        /// Servo loaded in InitializeControls; SaveSpeed writes the speeds into it and then saves
        /// it.
        /// </summary>
        private IServo _channel;
        /// <summary>
        /// Holds whichever radio button SetupRadioButton looked up last; the click handlers do not
        /// read it.
        /// </summary>
        private RadioButton _radio;

        public IDisposable LowProgressSubscriber;
        public IDisposable HighProgressSubscriber;
        public IDisposable BothProgressSubscriber;
        
        public IObservable<int> LowProgressObservable { get; private set; }
        public IObservable<int> HighProgressObservable { get; private set; }
        private TextView _channelSpeedMinLabel;
        private TextView _channelSpeedMaxLabel;
        /// <summary>
        /// Highest seek position, one less than the number of Times names: five names give
        /// positions 0 to 4.
        /// </summary>
        public int MaxSeekValue
        {
            get { return Enum.GetNames(typeof(Times)).Length - 1; }
        }
        /// <summary>
        /// Both bars have Max set to MaxSeekValue, so the two ranges passed to Interpolate are the
        /// same.
        /// </summary>
        public int LowProgress
        {
            get { return MathUtils.Interpolate(0, MaxSeekValue, 0, _lowSeekBar.Max, _lowSeekBar.Progress); }
        }
        public int HighProgress
        {
            get { return MathUtils.Interpolate(0, MaxSeekValue, 0, _highSeekBar.Max, _highSeekBar.Progress); }
        }
      
        public event EventHandler Expanded;
        public event EventHandler Collapsed;
        
        public ChannelSpeedControl(Context context, int channelNumber, bool invertProgressFills = false)
            : base(context, channelNumber)
        {
            _context = context;
            InitializeView(context);
            SetProgressBarFillsInsideToOutside(invertProgressFills);
        }
        
        public ChannelSpeedControl(Context context, IAttributeSet attrs, int channelNumber, bool invertProgressFills = false)
            : base(context, attrs, channelNumber)
        {
            InitializeView(context);
            SetProgressBarFillsInsideToOutside(invertProgressFills);
        }

        /// <summary>
        /// Both bars get the same drawable; true selects the reversed orange fill.
        /// </summary>
        public void SetProgressBarFillsInsideToOutside(bool input)
        {
            var reversed = input ? Resource.Drawable.progress_drawable_orange_fill_reversed : Resource.Drawable.progress_drawable_orange_fill;
            _lowSeekBar.SetProgressDrawableTiled(Resources.GetDrawable(reversed));
            _highSeekBar.SetProgressDrawableTiled(Resources.GetDrawable(reversed));
        }
        
        private IServo GetChannel()
        {
            return ChannelUtils.GetServo((byte)ChannelNumber);
        }

        protected override void InitializeView(Context context)
        {
            // Instantiate the view
            var li = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            li.Inflate(Resource.Layout.ChannelSpeedControl, this);
            _sliderTextValues = Enum.GetNames(typeof(Times));
            _sliderEnumValues = (int[])Enum.GetValues(typeof(Times));

            _okButton = FindViewById<Button>(Resource.Id.ChannelSpeedOkButton);
            _okButton.Click += OnOkButtonOnClick;

            Button resetButton = FindViewById<Button>(Resource.Id.ChannelSpeedResetButton);
            resetButton.Click += OnResetButtonOnClick;

            _channelSpeedMinLabel = FindViewById<TextView>(Resource.Id.ChannelSpeedMinLabel);
            _channelSpeedMaxLabel = FindViewById<TextView>(Resource.Id.ChannelSpeedMaxLabel);

            var channel = GetChannel();
            var stickLabels = ChannelUtils.GetServoLabels(Resources, channel);
            // A name containing THR puts the first prefix at the minimum end. Names containing
            // AIL, RUD, ELE or FLP swap the two prefixes, and any other channel leaves both labels
            // blank.
            if (stickLabels.Name.Contains("THR"))
            {
                _channelSpeedMinLabel.Text = stickLabels.FirstPrefix;
                _channelSpeedMaxLabel.Text = stickLabels.SecondPrefix;
            }
            else if (stickLabels.Name.Contains("AIL") || stickLabels.Name.Contains("RUD") || stickLabels.Name.Contains("ELE") || stickLabels.Name.Contains("FLP"))
            {
                _channelSpeedMinLabel.Text = stickLabels.SecondPrefix;
                _channelSpeedMaxLabel.Text = stickLabels.FirstPrefix;
            }
            else
            {
                _channelSpeedMinLabel.Text = string.Empty;
                _channelSpeedMaxLabel.Text = string.Empty;
            }

            var buttonID = Globals.Theme == AppTheme.Light ? Resource.Drawable.button_box : Resource.Drawable.button_box_dark;
            LongPressableButton minusButton = FindViewById<LongPressableButton>(Resource.Id.MinusButton);
            // Each long-press tick steps every enabled bar by one; SeekBar clamps a step past 0 or
            // Max.
            minusButton.LongPressTick += (sender, args) =>
            {
                if (_lowSeekBar.Enabled) _lowSeekBar.Progress--;
                if (_highSeekBar.Enabled) _highSeekBar.Progress--;
            };
            minusButton.SetBackgroundResource(buttonID);
            LongPressableButton plusButton = FindViewById<LongPressableButton>(Resource.Id.PlusButton);
            plusButton.LongPressTick += (sender, args) =>
            {
                if (_lowSeekBar.Enabled) _lowSeekBar.Progress++;
                if (_highSeekBar.Enabled) _highSeekBar.Progress++;
            };
            plusButton.SetBackgroundResource(buttonID);

            // The seek bars must exist before InitializeObservables subscribes to their progress
            // streams.
            InitializeControls();
            InitializeObservables();
            base.InitializeView(context);
        }
        
        private void OnResetButtonOnClick(object sender, EventArgs args)
        {
            SetValuesToDefaults();
            SaveSpeed( EnumLow, EnumHigh );
        }
        
        private void OnOkButtonOnClick(object sender, EventArgs args)
        {
            HideAdjustLayout();
            UncheckRadioButtons();
            SaveSpeed( EnumLow, EnumHigh );
        }
        
        /// <summary>
        /// On a reversed channel (Reverse equal to 1) the down value goes to Speed and the up value
        /// to SpeedDown; otherwise Speed takes the up value. Reverse is read from a fresh
        /// GetChannel, while the speeds are written into _channel, which is then saved.
        /// </summary>
        private void SaveSpeed(int downSpeed, int upSpeed)
        {
            var servoFromChannelInfo = GetChannel();
            
            if (servoFromChannelInfo.Reverse == 1)
            {
                _channel.Speed = (ushort)downSpeed;
                _channel.SpeedDown = (ushort)upSpeed;
            }
            else
            {
                _channel.Speed = (ushort)upSpeed;
                _channel.SpeedDown = (ushort)downSpeed;
            }

            ChannelUtils.SaveServo(_channel, ChannelNumber);
        }
        
        private void InitializeControls()
        {
            _adjustLayout = FindViewById<LinearLayout>(Resource.Id.ChannelSpeedManipulationLayout);
            InitializeRadioButtons();
            InitializeSeekBars();

            _channel = GetChannel();
            // Speed feeds the high slider and SpeedDown feeds the low slider, swapped on a
            // reversed channel as SaveSpeed stores them.
            var reversed = _channel.Reverse == 1;
            _highSeekBar.Progress = ConvertSpeedEnumToProgress((int)(reversed ? _channel.SpeedDown : _channel.Speed));
            RefreshHigh(_highSeekBar.Progress);
            _lowSeekBar.Progress = ConvertSpeedEnumToProgress((int)(reversed ? _channel.Speed : _channel.SpeedDown));
            RefreshLow(_lowSeekBar.Progress);
        }
        
        /// <summary>
        /// Resets only the bars that are currently enabled; a disabled bar keeps its position.
        /// </summary>
        private void SetValuesToDefaults()
        {
            if(_highSeekBar.Enabled)
            {
                _highSeekBar.Progress = ConvertSpeedEnumToProgress(_enumHighDefaultValue);
                RefreshHigh(_highSeekBar.Progress);
            }

            if (_lowSeekBar.Enabled)
            {
                _lowSeekBar.Progress = ConvertSpeedEnumToProgress(_enumLowDefaultValue);
                RefreshLow(_lowSeekBar.Progress);
            }
        }
        
        /// <summary>
        /// Progress counts from the end of the enum values, so position i matches the value at
        /// index MaxSeekValue - i. With values [0,1,2,3], MaxSeekValue is 3: value 3 gives position
        /// 0 and value 0 gives position 3. A value not found falls back to position 0.
        /// </summary>
        private int ConvertSpeedEnumToProgress(int speedEnumValue)
        {
            //this would be easier if I could index into reversed arrays
            for(int i = 0; i < _sliderEnumValues.Length; i++)
            {
                if (speedEnumValue == _sliderEnumValues[MaxSeekValue - i])
                    return i;
            }

            return 0;
        }
        
        /// <summary>
        /// Inverse of ConvertSpeedEnumToProgress: it parses the name at MaxSeekValue - progress,
        /// and a failed parse leaves the default Times value.
        /// </summary>
        private Times ConvertProgressToSpeedEnum(int progress)
        {
            Enum.TryParse(_sliderTextValues[MaxSeekValue-progress], out Times returnVal);

            return returnVal;
        }
        
        private void UncheckRadioButtons()
        {
            RadioGroup radioGroup = FindViewById<RadioGroup>(Resource.Id.ChannelSpeedRadioGroup);
            radioGroup.ClearCheck();
        }
        
        private void InitializeSeekBars()
        {
            _lowSeekBar = FindViewById<SeekBarWithTickMarks>(Resource.Id.ChannelLowSpeedProgress);
            _lowSeekBar.Max = MaxSeekValue;
            // The low bar is turned upside down so it fills from the side opposite the high bar.
            _lowSeekBar.Rotation = 180;

            _highSeekBar = FindViewById<SeekBarWithTickMarks>(Resource.Id.ChannelHighSpeedProgress);
            _highSeekBar.Max = MaxSeekValue;
        }

        /// <summary>
        /// Disposing and nulling each subscription stops progress from refreshing labels or saving
        /// while paused; nothing in this method subscribes again.
        /// </summary>
        public override void Pause()
        {
            LowProgressSubscriber?.Dispose();
            LowProgressSubscriber = null;
            HighProgressSubscriber?.Dispose();
            HighProgressSubscriber = null;
            BothProgressSubscriber?.Dispose();
            BothProgressSubscriber = null;
            base.Pause();
        }


        private void InitializeObservables()
        {
            // Each stream emits the bar's current mapped position rather than the event arguments.
            LowProgressObservable = _lowSeekBar.ProgressObservable.Select(args => LowProgress);
            HighProgressObservable = _highSeekBar.ProgressObservable.Select(args => HighProgress);
            
            var bothProgresses = LowProgressObservable.Merge(HighProgressObservable);
            // SaveSpeed runs on the output of a ThrottledObservable built over both streams with
            // 50, and it saves both current values whichever bar moved.
            var both = new ThrottledObservable<int>(bothProgresses, 50);

            // Earlier subscriptions are disposed first, so repeated calls leave one subscription
            // per stream.
            LowProgressSubscriber?.Dispose();
            LowProgressSubscriber = LowProgressObservable.Subscribe(RefreshLow);
            HighProgressSubscriber?.Dispose();
            HighProgressSubscriber = HighProgressObservable.Subscribe(RefreshHigh);
            BothProgressSubscriber?.Dispose();
            BothProgressSubscriber = both.Subscribe(_ =>
            {
                SaveSpeed(EnumLow, EnumHigh);
            });
        }

        private void RefreshHigh(int progress)
        {
            Times value = ConvertProgressToSpeedEnum(progress);
            _highValueRadioButton.Text = value.GetDescription() ?? "";
            // The int[] cast in InitializeView requires Times to be int-backed, and an int-backed
            // enum's hash code is its numeric value, so this stores the speed value itself.
            EnumHigh = value.GetHashCode();
        }
        private void RefreshLow(int progress)
        {
            Times value = ConvertProgressToSpeedEnum(progress);
            _lowValueRadioButton.Text = value.GetDescription() ?? "";
            EnumLow = value.GetHashCode();
        }
        
        #region RadioButtons

        /// <summary>
        /// The down radio button enables only the low bar and the up button only the high bar.
        /// </summary>
        private void InitializeRadioButtons()
        {
            _lowValueRadioButton = SetupRadioButton(Resource.Id.ChannelSpeedDownValue, true, false);
            _highValueRadioButton = SetupRadioButton(Resource.Id.ChannelSpeedUpValue, false, true);

            var buttonId = Globals.Theme == AppTheme.Light ? Resource.Drawable.radio_background_selector : Resource.Drawable.radio_background_selector_dark;
            _lowValueRadioButton.SetBackgroundResource(buttonId);
            _highValueRadioButton.SetBackgroundResource(buttonId);
        }
        
        /// <summary>
        /// Each click shows the adjustment area, enables the requested bars, and gives the active
        /// bar the selected thumb and the other bar the unselected one. Both thumbs are selected
        /// when both bars are enabled.
        /// </summary>
        private RadioButton SetupRadioButton(int id, bool enablesLow, bool enablesHigh)
        {
            _radio = FindViewById<RadioButton>(id);
            _radio.Click += (sender, args) =>
            {
                ShowAdjustLayout();
                _lowSeekBar.Enabled = enablesLow;
                _highSeekBar.Enabled = enablesHigh;
                if (enablesLow)
                {
                    _highSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_unselected));
                }
                else
                {
                    _highSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_selected));
                }

                if (enablesHigh)
                {
                    _lowSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_unselected));
                }
                else
                {
                    _lowSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_selected));
                }

                if (enablesLow & enablesHigh)
                {
                    _lowSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_selected));
                    _highSeekBar.SetThumb(Resources.GetDrawable(Resource.Drawable.slider_selected));
                }
            };

            return _radio;
        }
        /// <summary>
        /// Expanded and Collapsed fire only on a real visibility change, so repeated taps raise
        /// each event once.
        /// </summary>
        private void ShowAdjustLayout()
        {
            if (_adjustLayout.Visibility == ViewStates.Visible) return;

            _adjustLayout.Visibility = ViewStates.Visible;
            Expanded?.Invoke(this, EventArgs.Empty);
        }

        private void HideAdjustLayout()
        {
            if (_adjustLayout.Visibility == ViewStates.Gone) return;

            _adjustLayout.Visibility = ViewStates.Gone;
            Collapsed?.Invoke(this, EventArgs.Empty);
        }
        #endregion 
    }

        
}
