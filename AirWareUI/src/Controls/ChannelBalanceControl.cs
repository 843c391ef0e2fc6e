/*
 * An empty LinearLayout subclass that only passes its context to the base constructor.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using IXInterface;
using IXInterface.Model;
using Shared;
using Android.Util;
using Android.OS;

namespace AirWare.UI.Controls
{
    class ChannelBalanceControl : LinearLayout
    {
        public ChannelBalanceControl(Context context) : base(context)
        {
        }
    }
}
