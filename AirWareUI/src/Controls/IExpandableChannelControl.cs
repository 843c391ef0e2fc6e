/*
 * Contract for channel controls that raise separate events when expanding and collapsing.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Controls
{
    public interface IExpandableChannelControl
    {
        event System.EventHandler Expanded;
        event System.EventHandler Collapsed;
    }
}
