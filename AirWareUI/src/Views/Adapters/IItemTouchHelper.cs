/*
 * Callback for list item gestures: an item moved from one position to another, or dismissed at a
 * position.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Util;
using AirWare.UI.BaseClass;
using Shared.ViewModels;
using Xamarin.Essentials;

namespace AirWare.UI.Views.Adapters
{
    public interface IItemTouchHelper
    {
        void onItemMove(int fromPosition, int toPosition);

        void onItemDismiss(int position);
    }
}
