using Android.Content;
using IXInterface.Model;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Sliders work on values shifted up by one from the raw absolute limits, so a raw limit of 0
    /// becomes slider value 1.
    /// </summary>
    public class ChannelAbsoluteTravelControl : ChannelDualSliderControl
    {
        /// <summary>
        /// High range covers raw 2048 to 4095 and low range covers raw 0 to 2047, so the two limits
        /// never cross the midpoint.
        /// </summary>
        protected override int MaxHigh { get => 4096; } // 4095 + 1 out of the slider logic
        protected override int MinHigh { get => 2049; } // 2048 + 1 out of the slider logic

        protected override int MaxLow { get => 2048; } // 2047 + 1 out of the slider logic
        protected override int MinLow { get => 0 + 1; } // 0 + 1 out of the slider logic

        /// <summary>
        /// By default the limits open fully, from the lowest raw low to the highest raw high.
        /// </summary>
        protected override int DefaultRawLowValue => MinLow;
        protected override int DefaultRawHighValue => MaxHigh;

        public ChannelAbsoluteTravelControl(Context context, int channelNumber) : base(context, channelNumber, false)
        {
        }

        protected override void SetLowOnChannel(IServo channel, int newValue)
        {
            // Removes the slider offset; a slider value of 1 stores 0.
            channel.AbsLimitLow = (ushort)(newValue - 1); // off by one
        }

        protected override void SetHighOnChannel(IServo channel, int newValue)
        {
            channel.AbsLimitHigh = (ushort)(newValue - 1); // off by one
        }

        protected override int GetLowFromChannel(IServo channel)
        {
            return (int)channel.AbsLimitLow + 1; // off by one
        }

        protected override int GetHighFromChannel(IServo channel)
        {
            return (int)channel.AbsLimitHigh + 1; // off by one
        }
    }
}
