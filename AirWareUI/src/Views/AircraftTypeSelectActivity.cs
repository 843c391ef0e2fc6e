/*
 * Shows a grid of wing or tail type choices and applies the one the user taps. The caller passes
 * three intent extras: which configuration to edit, and the current wing and tail types. OnCreate
 * reads them before the grid is built, so the adapter can mark the current value as selected. A
 * tap stores the chosen value into WingType or TailType. It then pushes both types through
 * Utils.SetAircraftType, notifies the dashboard activity and closes the screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using Shared;
using System;
using System.Linq;

namespace AirWare.UI.Views
{
    [Activity(
        Label = "AircraftTypeSelectActivity",
        ScreenOrientation = ScreenOrientation.Unspecified,
        Exported = false
    )]
    public class AircraftTypeSelectActivity : BaseClass.AirWareActivity
    {
        /// <summary>
        /// Intent extra keys used by the caller. The configuration extra is compared with
        /// WING_CONFIGURATION_VALUE, and any other value, including a missing extra, leads to the
        /// tail grid.
        /// </summary>
        public static readonly string TYPE_CONFIGURATION_EXTRA_INTENT_LABEL = "TypeConfiguration";
        public static readonly string WING_TYPE_EXTRA_INTENT_LABEL = "WingType";
        public static readonly string TAIL_TYPE_EXTRA_INTENT_LABEL = "TailType";

        public static readonly string WING_CONFIGURATION_VALUE = "Wing";
        public static readonly string TAIL_CONFIGURATION_VALUE = "Tail";

        private GridView _gridView;
        private Controls.HeaderBarControl _headerBarControl;
        private string _typeConfiguration;

        public bool DidSucceed { get; set; }
        public Exception? Error { get; set; }

        public WingType WingType { get; set; }
        public TailType TailType { get; set; }


        /// <summary>
        /// True only for an exact match with WING_CONFIGURATION_VALUE, so both null and
        /// TAIL_CONFIGURATION_VALUE mean tail.
        /// </summary>
        private bool IsConfiguringWing()
        {
            return _typeConfiguration == WING_CONFIGURATION_VALUE;
        }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the splash has not started, nothing below runs: no layout, extras or grid are set
            // up.
            if (!Globals.IsSplashStarted) return;
            SetContentView(Resource.Layout.AircraftTypeSelectActivity);
            _typeConfiguration = Intent.GetStringExtra(TYPE_CONFIGURATION_EXTRA_INTENT_LABEL);
            // A missing extra defaults to 0, so each type falls back to its enum member with value
            // 0.
            WingType = (WingType)Intent.GetIntExtra(WING_TYPE_EXTRA_INTENT_LABEL, 0);
            TailType = (TailType)Intent.GetIntExtra(TAIL_TYPE_EXTRA_INTENT_LABEL, 0);
            FindControls();
            SetupGridAdapter();
        }

        private void SetupGridAdapter()
        {
            _gridView.Adapter = new MenuItemAdapter(this, IsConfiguringWing() ? GetWingTypes() : GetTailTypes());

            _gridView.ItemClick += (sender, args) =>
            {
                var adapter = _gridView.Adapter as MenuItemAdapter;
                // The cast assumes every adapter item is an ImageGridMenuItem whose Value holds
                // the enum's int value.
                var menuItem = adapter.GetMenuItemAt(args.Position) as Controls.ImageGridMenuItem;
                if (IsConfiguringWing())
                {
                    WingType = (WingType)menuItem.Value;
                }
                else
                {
                    TailType = (TailType)menuItem.Value;
                }
                // ensure the active canard setting is updated to reflect actual status of aircraft
                Utils.SetAircraftType(WingType, TailType);
                // The dashboard is notified through its static instance before this screen
                // finishes.
                DashboardActivity._dashboardActivity.InvokeEvent();

                this.FinishAfterTransition();
            };
        }


        private Controls.ImageGridMenuItem[] GetWingTypes()
        {
            var menuItems = WingAndTailTypeMenuItemFactory.GetWingTypes(Resources);
            // First throws if no wing item matches the current WingType. Unlike the tail list,
            // there is no fallback here.
            var selectedItem = menuItems.First(x => x.Value == (int)WingType);
            selectedItem.IsSelected = true;
            return menuItems;
        }

        private Controls.ImageGridMenuItem[] GetTailTypes()
        {
            var menuItems = WingAndTailTypeMenuItemFactory.GetTailTypes(Resources, WingType);
            // If TailType is not in the list, First throws and the item with value 0 is marked
            // instead. That fallback throws as well if no item has value 0.
            try
            {
                var selectedItem = menuItems.First(x => x.Value == (int)TailType);
                selectedItem.IsSelected = true;
            }
            catch (Exception)
            {
                var selectedItem = menuItems.First(x => x.Value == 0);
                selectedItem.IsSelected = true;
            }

            // Selection is marked before filtering, so the marked item can be dropped when it is
            // not valid for the current WingType. The lookup table depends on whether canard tail
            // types are supported.
            var validTailTypes = Shared.Mappings.ValidTailTypes.GetValidTailTypes(Globals.Features.CanardTailTypeSupported)[WingType];
            var filteredItems = menuItems.Where(r => validTailTypes.Contains((TailType)r.Value));

            return filteredItems.ToArray();
        }

        private void FindControls()
        {
            _gridView = FindViewById<GridView>(Resource.Id.GridView);
            _headerBarControl = FindViewById<Controls.HeaderBarControl>(Resource.Id.HeaderBar);
        }

    }
}
