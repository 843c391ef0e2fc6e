/*
 * Tab layout that styles itself from the app theme when constructed, choosing background,
 * indicator and text colours for light or dark, and aligns its tabs to the start.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Google.Android.Material.Tabs;

namespace AirWare.UI.Controls
{
    public class CustomTabLayout : TabLayout
    {
        public CustomTabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var selectedId = Globals.Theme == AppTheme.Light ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
            var tabIndicatorColor = Globals.Theme == AppTheme.Light ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange;
            var unselectedId = Globals.Theme == AppTheme.Light ? Resource.Color.UnselectedTab : Resource.Color.White;
            this.SetBackgroundResource(selectedId);
            // The first colour is for unselected tabs and the second for the selected tab, so
            // selected text matches the indicator.
            this.SetTabTextColors(ContextCompat.GetColor(context, unselectedId),
                ContextCompat.GetColor(context, tabIndicatorColor));
            this.SetSelectedTabIndicatorColor(ContextCompat.GetColor(context, tabIndicatorColor));
            this.TabGravity = TabLayout.GravityStart;
        }
    }
}
