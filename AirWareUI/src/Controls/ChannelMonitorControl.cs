/*
 * Displays one channel's short name, a progress bar and a numeric label for a servo output. The
 * channel number comes from the channelNumber layout attribute and is -1 when that attribute is
 * absent. BindToChannel uses it to look up the servo and set the name. Values arrive through
 * SetValue, which converts a raw output to a percentage, or directly through SetValuePercent.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Shared;
using IServo = IXInterface.Model.IServo;
using MathUtils = Shared.MathUtils;

namespace AirWare.UI.Controls
{
    class ChannelMonitorControl : LinearLayout
    {
        protected int LayoutResourceId { get; set; } = Resource.Layout.ChannelMonitorControl;

        private TextView _nameLabel;
        private readonly int _channelNumber;
        private CustomProgressBar _progressBar;
        private TextView _valueLabel;

        public byte ChannelNumber => (byte)_channelNumber;

        public ChannelMonitorControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InflateView(context);
            // Views are inflated before the attribute is read, so they exist even when no channel
            // number is set.
            var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.ChannelMonitorControl);
            _channelNumber = attributes.GetInt(Resource.Styleable.ChannelMonitorControl_channelNumber, -1);
            attributes.Recycle();
        }

        public void BindToChannel()
        {
            // A missing attribute leaves -1, so the name label keeps whatever the layout shows.
            if (_channelNumber < 0)
                return;

            var channel = ChannelUtils.GetServo((byte)_channelNumber);

            UnbindFromChannel();

            _nameLabel.Text = ChannelNameUtils.GetShortName(Resources, channel);
        }

        public void UnbindFromChannel()
        {

        }

        protected virtual void InflateView(Context context)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(LayoutResourceId, this);

            _nameLabel = FindViewById<TextView>(Resource.Id.ChannelMonitorLabel);
            _progressBar = FindViewById<CustomProgressBar>(Resource.Id.ChannelMonitorSlider);
            // The bar runs from -150 to 150, so it covers signed percentages in both directions.
            _progressBar.MinPosition = -150;
            _progressBar.MaxPosition = 150;
            _valueLabel = FindViewById<TextView>(Resource.Id.ChannelMonitorValue);
        }

        public void SetValue(int servoOutput)
        {
            // The cast keeps only the low 16 bits, so an int outside the short range wraps before
            // conversion.
            var servoOutputPercentage = MathUtils.MakeServoPercent((short)servoOutput);
            SetValuePercent(servoOutputPercentage);
        }

        public void SetValuePercent(int servoOutputPercentage)
        {
            // When the bar already shows this percentage, both the bar and the label are left
            // untouched.
            if (_progressBar.Progress == servoOutputPercentage)
            {
                return;
            }

            _progressBar.Progress = servoOutputPercentage;
            _valueLabel.Text = servoOutputPercentage.ToString(CultureInfo.InvariantCulture);
        }
    }
}
