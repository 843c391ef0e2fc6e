using System;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using IXInterface.Constants;
using MenuItem = AirWare.UI.Controls.MenuItem;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Base of the menu screens that show a list of entries in a grid. A subclass gives the title
    /// and the adapter, and may set LayoutResourceId and the column count before base.OnCreate;
    /// its layout then holds the same HeaderBar, GridView and SoundButton views. A tap on an entry
    /// opens the manual for a dialog entry, else runs its function or starts its screen as
    /// MyListActivity does.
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
                if (!MyListActivity.TurnOffCPProcessingMenus.Contains(menuItem.TargetActivity))
                {
                    Globals.ixCp.SetProcessingState(ProcessingState.CPDEFAULT);
                    StartActivity(menuItem.TargetActivity);
                }
                // With RF on, the user must confirm first. Otherwise the screen opens straight
                // away with RF state selection locked.
                else if (Utils.IsRFEnabled())
                {
                    ShowRFOffDialog(menuItem.TargetActivity);
                }
                else
                {
                    Globals.IsRFStateSelectionDisabled = true;
                    Globals.ixCp.SetProcessingState(ProcessingState.CPPOLL);
                    StartActivity(menuItem.TargetActivity);
                }
            }
        }

        private void ShowRFOffDialog(Type targetActivity)
        {
            var dialog = new AirWareDialog(this);
            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            dialog.SetContentView(LayoutInflater.From(this).Inflate(Resource.Layout.RFOffOnDialog, null));
            Utils.SetWindowLayout(dialog.Window, 367, 200);
            dialog.FindViewById<Button>(Resource.Id.DialogButtonLeft).Click += (sender, e) => dialog.Dismiss();
            // Needs a long press, so the link is not switched off by an accidental tap.
            dialog.FindViewById<Button>(Resource.Id.DialogButtonRight).LongClick += (sender, e) =>
            {
                Globals.IsRFStateSelectionDisabled = true;
                Utils.TurnOffRfDeck();
                // Records that RF was switched off automatically.
                Globals.IsAutoRFOn = true;
                Globals.ixCp.SetProcessingState(ProcessingState.CPPOLL);
                dialog.Dismiss();
                StartActivity(targetActivity);
            };
            dialog.SetCanceledOnTouchOutside(false);
            dialog.SetCancelable(true);
            dialog.Show();
        }
    }
}
