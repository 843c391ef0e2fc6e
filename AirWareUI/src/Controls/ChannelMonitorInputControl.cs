/*
 * Shows one channel's name and live position as a progress bar with a numeric label. The channel
 * number comes from a layout attribute or from BindToChannel. Binding sets the names and initial
 * text, picks a stick range from the channel's display name and ChannelType, and subscribes to
 * runtime events from Globals.cpEvents. Each event reads the channel's output value and maps it
 * from the stick range into the slider's range. Values outside the range, or equal to the current
 * progress, are dropped. Otherwise the progress is set, and the label update and
 * StickInputvalueChanged are posted to the main synchronization context. BindToChannel calls
 * UnbindFromChannel first, so a rebind replaces the earlier subscription.
 */
using System;
using System.Reactive.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor;
using AirWare.UI.Util;
using IXInterface.Model;
using Shared;
using Shared.Events;

namespace AirWare.UI.Controls
{
    internal class ChannelMonitorInputControl : LinearLayout
    {
        private TextView _shortNameView;
        private TextView _longNameView;
        private SimpleLabel _valueView;
        /// <summary>
        /// A public field, so other code can change the slider's range and progress directly.
        /// </summary>
        public CustomProgressBar _slider;

        private int _channelNumber;
        /// <summary>
        /// Holds a copy of the latest runtime event.
        /// </summary>
        private AirRuntimeDataEvent _runtimeCache = new AirRuntimeDataEvent();
        public IObservable<AirRuntimeDataEvent> RuntimeDataObservable { get; private set; }
        private IDisposable _runtimeSubscription;
        public event EventHandler<int> StickInputvalueChanged;

        public ChannelMonitorInputControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitializeViews(context, attrs);
        }

        //custom stick input
        public int MinimumStickPosition;
        /// <summary>
        /// Both fields start at 0; BindToChannel replaces equal values with the full -2047..2047
        /// range.
        /// </summary>
        public int MaximumStickPosition;

        private void InitializeViews(Context context, IAttributeSet attrs)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.ChannelMonitorHorizontalControl, this);

            ParseChannelNumberFromAttributes(context, attrs);
            FindControls();
            // The slider range defaults to 0..100 until SetMinPosition or SetMaxPosition changes
            // it.
            _slider.MinPosition = 0;
            _slider.MaxPosition = 100;
        }

        //Min/ Max positions for each slider
        public void SetMinPosition(int MinPos)
        {
            _slider.MinPosition = MinPos;
        }
        public void SetMaxPosition(int MaxPos)
        {
            _slider.MaxPosition = MaxPos;
        }
        public int GetMinPosition()
        {
            return _slider.MinPosition;
        }
        public int GetMaxPosition()
        {
            return _slider.MaxPosition;
        }

        private void FindControls()
        {
            _shortNameView = FindViewById<TextView>(Resource.Id.ChannelAbbreviationTextView);
            _longNameView = FindViewById<TextView>(Resource.Id.ChannelNameTextView);
            _valueView = FindViewById<SimpleLabel>(Resource.Id.ChannelPositionTextView);
            _slider = FindViewById<CustomProgressBar>(Resource.Id.ChannelMonitorSlider);
        }

        private void ParseChannelNumberFromAttributes(Context context, IAttributeSet attrs)
        {
            var styledAttributes = context.ObtainStyledAttributes(attrs,
                Resource.Styleable.ChannelMonitorControl);
            // Without the attribute the number is -1, and BindToChannel then does nothing until a
            // number is passed in.
            _channelNumber = styledAttributes.GetInt(
                Resource.Styleable.ChannelMonitorControl_channelNumber,
                -1 /* default value */
            );
            // Android requires the styled attribute array to be recycled once the values are read.
            styledAttributes.Recycle();
        }

        public void BindToChannel(int? channelNumber = null, ChannelType Type = ChannelType.Normal)
        {

            if (channelNumber.HasValue) { _channelNumber = channelNumber.Value; }
            // Returns early while the stored number is negative, whether it came from the argument
            // or from the layout.
            if (_channelNumber < 0)
            {
                return;
            }

            UnbindFromChannel();

            // The channel number is truncated to a byte for the lookup.
            var channel = ChannelUtils.GetServo((byte)_channelNumber);
            _shortNameView.Text = ChannelNameUtils.GetShortName(Resources, channel);

            var fullName = ChannelNameUtils.GetFullName(Resources, channel);
            _longNameView.Text = fullName;

            //initialize text value to %
            if (_slider.Progress == 0)
            {
                _valueView.Text = "0";
            }
            else if (Type == ChannelType.Right || Type == ChannelType.Left || Type == ChannelType.Up || Type == ChannelType.Down)
            {
                // For directional types the current progress is shifted down by 50 and floored at
                // 0, then written back: 80 becomes 30, and 40 becomes 0.
                var newProgress = _slider.Progress - 50;
                if (newProgress <= 0)
                {
                    newProgress = 0;
                }
                _valueView.Text = (newProgress).ToString();
                _slider.Progress = newProgress;
            }
            else
            {
                _valueView.Text = _slider.Progress.ToString();
            }

            // Channels are matched by text in the display name; a name that matches but with a
            // type that fits no branch keeps its earlier stick range, or the full range if none was set.
            if (fullName.Contains("Ail") || fullName.Contains("Rud"))
            {
                if (Type == ChannelType.Right)
                {
                    MinimumStickPosition = 0;
                    // A reversed range: an output of 0 maps to the slider minimum and -2047 to its
                    // maximum, so positive outputs fall below the minimum and are dropped.
                    MaximumStickPosition = -2047;
                }
                else if (Type == ChannelType.Left)
                {
                    MinimumStickPosition = 0;
                    MaximumStickPosition = 2047;
                }
            }
            else if (fullName.Contains("Ele") || fullName.Contains("Flap"))
            {
                if (Type == ChannelType.Up)
                {
                    MinimumStickPosition = 0;
                    MaximumStickPosition = -2047;
                }
                else if (Type == ChannelType.Down)
                {
                    MinimumStickPosition = 0;
                    MaximumStickPosition = 2047;
                }
            }
            else
            {
                MinimumStickPosition = -2047;
                MaximumStickPosition = 2047;
            }

            // Covers a first bind where no branch set a range, since both fields are still 0.
            if (MinimumStickPosition == MaximumStickPosition)
            {
                MinimumStickPosition = -2047;
                MaximumStickPosition = 2047;
            }

            var cp = Globals.cpEvents;
            // Subscribes only when the event source exists and no subscription is live; after a
            // rebind the UnbindFromChannel call has cleared it.
            if (cp != null && _runtimeSubscription == null)
            {
                RuntimeDataObservable = cp.GetRuntimeEventObservable();
                _runtimeSubscription = RuntimeDataObservable.Subscribe((evt) =>
                {
                    _runtimeCache = evt.Copy();
                    // Output values in channels + mixes list
                    int outputValues = _runtimeCache.OutputValues[_channelNumber];

                    // Transmitter stick input
                    int newservoStickInput = MathUtils.Interpolate(_slider.MinPosition, _slider.MaxPosition, MinimumStickPosition, MaximumStickPosition, outputValues);


                    //min/max configuration for min/max logic on the slider itself (not the slider control() 
                    if (newservoStickInput < _slider.MinPosition)
                    {
                        // Values outside the slider range are ignored, so the bar and label keep
                        // their last value.
                        return;
                    }
                    else if (newservoStickInput > _slider.MaxPosition)
                    {
                        return;
                    }
                    else if (_slider.Progress == newservoStickInput)
                    {
                        return;
                    }
                    else //Main logic to interpolate and place the slider and value
                    { 
                        // Progress is set on the subscription callback's thread. The label text
                        // and the event are posted, and the event is raised after the label is
                        // updated.
                        _slider.Progress = newservoStickInput;
                        Android.App.Application.SynchronizationContext.Post(_ =>
                        {
                            _valueView.Text = string.Format("{0}", (newservoStickInput));
                            StickInputvalueChanged?.Invoke(this, (newservoStickInput));
                        }, null);
                    }

                });
            }
        }


        public void UnbindFromChannel()
        {
            // Calling this when not bound does nothing.
            _runtimeSubscription?.Dispose();
            _runtimeSubscription = null;
        }

        public int GetValue()
        {
            // The label is looked up again and its text parsed; text that is not an integer makes
            // Convert.ToInt32 throw.
            _valueView = FindViewById<SimpleLabel>(Resource.Id.ChannelPositionTextView);
            return Convert.ToInt32(_valueView.Text);
        }

    }
}
