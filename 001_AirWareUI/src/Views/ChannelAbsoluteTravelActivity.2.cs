using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.Controls;
using AirWare.UI.Controls.EventArgs;
using IXInterface;
using Color = Android.Graphics.Color;
using AirWare.UI.Preferences;
using AirWare.UI.BaseClass;
using ModelLib.Utilities;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Each subclass sets the control type its generic channel activity creates for a channel
    /// number.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    internal class NewChannelTravelAdjust : ChannelTravelAdjustActivity<ChannelTravelAdjustControl>
    {
        public override ChannelTravelAdjustControl CreateControl(Android.Content.Context context, int channelNumber)
        {
            // Travel adjust is built with true as its third argument.
            return new ChannelTravelAdjustControl(context, channelNumber, true);
        }
    }

    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class NewChannelSubTrim : ChannelSubTrimActivity<ChannelSubTrimControl>
    {
        public override ChannelSubTrimControl CreateControl(Android.Content.Context context, int channelNumber)
        {
            return new ChannelSubTrimControl(context, channelNumber);
        }

    }

    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class NewChannelSpeed : ChannelSpeedActivity<ChannelSpeedControl>
    {
        public override ChannelSpeedControl CreateControl(Android.Content.Context context, int channelNumber)
        {
            // Speed is built with false as its third argument.
            return new ChannelSpeedControl(context, channelNumber, false);
        }
    }

    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class NewChannelAbsoluteTravel : ChannelAbsoluteTravelActivity<ChannelAbsoluteTravelControl>
    {
        public override ChannelAbsoluteTravelControl CreateControl(Android.Content.Context context, int channelNumber)
        {
            return new ChannelAbsoluteTravelControl(context, channelNumber);
        }
    }
}
