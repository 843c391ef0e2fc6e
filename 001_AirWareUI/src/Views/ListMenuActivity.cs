using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using MenuItem = AirWare.UI.Controls.MenuItem;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Base of the menu screens that show a list of entries in a grid. A subclass gives the title
    /// and the adapter, and may set LayoutResourceId and the column count before base.OnCreate;
    /// its layout then holds the same HeaderBar, GridView and SoundButton views. A tap on an entry
    /// opens the manual for a dialog entry, else runs its function or starts its screen.
    /// </summary>
    public abstract class ListMenuActivity : AirWareActivity
    {
        private GridView _gridView;
        private int _columnNumber = 2;
        private long _lastClickTime;

        protected int LayoutResourceId { get; set; } = Resource.Layout.ListMenuActivity;

        /// <summary>
        /// Hidden until a subclass shows it.
        /// </summary>
        protected ImageButton SoundButton { get; private set; }

        protected abstract string GetTitle();

        protected abstract IListAdapter GetListAdapter();

        protected void setColumnNumber(int columnNumber)
        {
            _columnNumber = columnNumber;
            if (_gridView != null)
            {
                _gridView.NumColumns = columnNumber;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(LayoutResourceId);
            var headerBar = FindViewById<HeaderBarControl>(Resource.Id.HeaderBar);
            headerBar.Title = GetTitle();
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
            SoundButton.Visibility = ViewStates.Gone;
            _gridView = FindViewById<GridView>(Resource.Id.GridView);
            _gridView.NumColumns = _columnNumber;
            _gridView.ItemClick += GridView_ItemClick;
            RefreshList();
        }

        /// <summary>
        /// Asks the subclass for a new adapter, so changed entries show.
        /// </summary>
        protected void RefreshList()
        {
            if (_gridView != null)
            {
                _gridView.Adapter = GetListAdapter();
            }
        }

        private void GridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // A second tap within the double-click time is ignored, so a screen opens once.
            if (SystemClock.ElapsedRealtime() - _lastClickTime < Utils.GetDoubleClickWaitingTime())
            {
                return;
            }
            _lastClickTime = SystemClock.ElapsedRealtime();

            MenuItemWithTitlesAndDrawables menuItem = null;
            if (_gridView.Adapter is MenuItemAdapter adapter)
            {
                MenuItem item = adapter.GetMenuItemAt(e.Position);
                menuItem = item as MenuItemWithTitlesAndDrawables;
            }
            if (menuItem == null)
            {
                return;
            }

            if (menuItem.isDialog)
            {
                Manual.HandleMenuClick(this);
            }
            else if (menuItem.TargetFunction != null)
            {
                menuItem.TargetFunction();
            }
            else if (menuItem.TargetActivity != null)
            {
                StartActivity(menuItem.TargetActivity);
            }
        }
    }
}
