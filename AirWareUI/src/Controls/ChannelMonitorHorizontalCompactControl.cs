/*
 * A channel monitor that differs from ChannelMonitorControl only in the layout it inflates, a
 * horizontal compact one.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Util;
using Android.Widget;
using AirWare.UI.Util;
using AirWare.UI;
using IXInterface.Constants;
using Application = Android.App.Application;

namespace AirWare.UI.Controls
{
    class ChannelMonitorHorizontalCompactControl : ChannelMonitorControl
    {
        public ChannelMonitorHorizontalCompactControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void InflateView(Context context)
        {
            // Set before calling the base method, so the resource id is in place when inflation
            // happens.
            LayoutResourceId = Resource.Layout.ChannelMonitorHorizontalCompactControl;
            base.InflateView(context);
        }
    }
}
