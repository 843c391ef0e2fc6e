/*
 * Sets up the dual-slider base for servo travel limits: the high slider spans 0 to 150 and the low
 * slider -150 to 0, with defaults of 100 and -100. Values are read from the channel's
 * TravelLimitHigh and TravelLimitLow and written back to them. Stored values are narrowed to
 * short, which holds every value in both ranges.
 */
using IXInterface.Model;

namespace AirWare.UI.Controls
{
    internal class ChannelTravelAdjustControl : ChannelDualSliderControl
    {
        protected override int MaxHigh
        {
            get { return 150; }
        }

        protected override int MinHigh
        {
            get { return 0; }
        }

        protected override int MaxLow
        {
            get { return 0; }
        }

        protected override int MinLow
        {
            get { return -150; }
        }

        protected override int DefaultRawLowValue
        {
            get { return -100; }
        }

        protected override int DefaultRawHighValue
        {
            get { return 100; }
        }

        public ChannelTravelAdjustControl(Android.Content.Context context, int channelNumber, bool invertProgressFills = false) : base(context, channelNumber, invertProgressFills)
        {
        }

        protected override void SetLowOnChannel(IServo channel, int newValue)
        {
            channel.TravelLimitLow = (short)newValue;
        }

        protected override void SetHighOnChannel(IServo channel, int newValue)
        {
            channel.TravelLimitHigh = (short)newValue;
        }

        protected override int GetLowFromChannel(IServo channel)
        {
            return channel.TravelLimitLow;
        }

        protected override int GetHighFromChannel(IServo channel)
        {
            return channel.TravelLimitHigh;
        }
    }
}
