/*
 * Shows one channel's short name, full name, a live slider and a numeric label fed by a servo
 * monitor stream. The channel number starts from the channelNumber layout attribute and can be
 * replaced by BindToChannel's argument. Binding disposes any earlier subscription, fills in the
 * names, resets the label to "0" and subscribes to Globals.cpEvents for that channel;
 * UnbindFromChannel ends the feed. Inside the subscription callback the slider is set directly,
 * while the label text is posted to the application's main synchronization context.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.IO;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views;
using Application = Android.App.Application;
using Java.Util;

namespace AirWare.UI.Controls
{
    class ChannelMonitorHorizontalControl : LinearLayout
    {
        private TextView _shortNameView;
        private TextView _longNameView;
        private SimpleLabel _valueView;
        /// <summary>
        /// Public field, so other code can read or change the slider directly.
        /// </summary>
        public CustomProgressBar _slider;
        private int _channelNumber;
        private IDisposable _channelMonitorSubscription;

        public ChannelMonitorHorizontalControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitializeViews(context, attrs);
        }

        private void InitializeViews(Context context, IAttributeSet attrs)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.ChannelMonitorHorizontalControl, this);

            ParseChannelNumberFromAttributes(context, attrs);
            FindControls();
            _slider.MinPosition = -150;
            _slider.MaxPosition = 150;
        }

        private void FindControls()
        {
            _shortNameView = FindViewById<TextView>(Resource.Id.ChannelAbbreviationTextView);
            _longNameView = FindViewById<TextView>(Resource.Id.ChannelNameTextView);
            _valueView = FindViewById<SimpleLabel>(Resource.Id.ChannelPositionTextView);
            _slider = FindViewById<CustomProgressBar>(Resource.Id.ChannelMonitorSlider);
            // The background is chosen from the global theme when the views are found: white for
            // Light, themeDark for any other theme.
            var res = (Globals.Theme == AppTheme.Light) ? Resource.Color.White : Resource.Color.themeDark;
            this.SetBackgroundResource(res);
        }

        private void ParseChannelNumberFromAttributes(Context context, IAttributeSet attrs)
        {
            var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.ChannelMonitorControl);
            // Reuses the ChannelMonitorControl styleable; the value is -1 when the attribute is
            // missing.
            _channelNumber = attributes.GetInt(Resource.Styleable.ChannelMonitorControl_channelNumber, -1);
            attributes.Recycle();
        }

        public void BindToChannel(int? channelNumber = null)
        {
            if (channelNumber != null)
                _channelNumber = (int)channelNumber;

            // This tests the argument, not the field. A null argument compares as false, so a call
            // with no argument always goes on to bind the stored number.
            if (channelNumber < 0)
                return;

            UnbindFromChannel();

            // The number is cast to byte for the servo lookup, while the monitor stream below
            // takes the int as is.
            var channel = ChannelUtils.GetServo((byte)_channelNumber);

            _shortNameView.Text = ChannelNameUtils.GetShortName(Resources, channel);
            _longNameView.Text = ChannelNameUtils.GetFullName(Resources, channel);
            _valueView.Text = "0";

            var monitor = Globals.cpEvents.GetServoMonitorObservable(_channelNumber);
            _channelMonitorSubscription?.Dispose();
            _channelMonitorSubscription = monitor.Subscribe(evt =>
            {
                var servoOutput = evt.ServoOutputPercentage;
                // Repeated values are dropped, so neither the slider nor the label changes for
                // them.
                if (_slider.Progress == servoOutput)
                {
                    return;
                }

                _slider.Progress = servoOutput;
                // Each post captures the value from its own event, so the label shows that event's
                // output.
                Android.App.Application.SynchronizationContext.Post(_ => { _valueView.Text = $"{servoOutput}"; }, null);
            });
        }

        

        public void UnbindFromChannel()
        {
            if (_channelMonitorSubscription != null)
            {
                _channelMonitorSubscription.Dispose();
                _channelMonitorSubscription = null;
            }
        }
        public int GetValue()
        {
                // Finds the label again and parses its text, so the result is the last value
                // posted to the UI rather than the slider progress; text that is not an integer
                // makes Convert.ToInt32 throw.
                _valueView = FindViewById<SimpleLabel>(Resource.Id.ChannelPositionTextView);
                return Convert.ToInt32(_valueView.Text);
        }
    }
}
