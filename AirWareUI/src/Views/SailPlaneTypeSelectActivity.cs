/*
 * Lists wing or tail types for a sailplane in a one-column grid and applies the one the user taps.
 * The calling screen passes which list to show, plus the current wing and tail types, as intent
 * extras, and the current type is marked selected. A tap updates only the type being configured
 * and keeps the other from the extras. Both are then applied through Utils.SetAircraftType, the
 * dashboard is notified and the screen closes.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Views.Adapters;
using Shared;
using AirWare.UI.Util;

namespace AirWare.UI.Views
{
  [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape, Label = "SailPlaneTypeSelectActivity")]
  public class SailPlaneTypeSelectActivity : AirWareActivity
  {
    GridView _gridView;
    HeaderBarControl _headerBarControl;
    string _typeConfiguration;

    public static readonly string TYPE_CONFIGURATION_EXTRA_INTENT_LABEL = "TypeConfiguration";
    public static readonly string WING_TYPE_EXTRA_INTENT_LABEL = "WingType";
    public static readonly string TAIL_TYPE_EXTRA_INTENT_LABEL = "TailType";
    public static readonly string WING_CONFIGURATION_VALUE = "Wing";
    public static readonly string TAIL_CONFIGURATION_VALUE = "Tail";

    public bool DidSucceed { get; set; }
    public Exception Error { get; set; }
    public WingType WingType { get; set; }
    public TailType TailType { get; set; }
    public SailPlaneWingType SailWingType { get; set; }
    public SailPlaneTailType SailTailType { get; set; }

    private bool IsConfiguringWing()
    {
      // Any value other than "Wing", including a missing extra, shows the tail list.
      return _typeConfiguration == WING_CONFIGURATION_VALUE;
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      if (!Globals.IsSplashStarted)
        return;

      SetContentView(Resource.Layout.SailPlaneTypeSelectActivity);

      _typeConfiguration = Intent.GetStringExtra(TYPE_CONFIGURATION_EXTRA_INTENT_LABEL);
      // A missing extra yields 0.
      this.SailWingType = (SailPlaneWingType)Intent.GetIntExtra(WING_TYPE_EXTRA_INTENT_LABEL, 0);
      this.SailTailType = (SailPlaneTailType)Intent.GetIntExtra(TAIL_TYPE_EXTRA_INTENT_LABEL, 0);

      int convertWing = (int)this.SailWingType;
      int convertTail = (int)this.SailTailType;

      // Converted by numeric value, so SailPlaneWingType and WingType must share numbering, and
      // the same holds for the two tail enums.
      this.WingType = (WingType)convertWing;
      this.TailType = (TailType)convertTail;

      FindControls();
      SetupGridAdapter();
    }

    void SetupGridAdapter()
    {
      _gridView.Adapter = new MenuItemAdapter(this, IsConfiguringWing() ? GetWingTypes() : GetTailTypes());

      _gridView.ItemClick += (sender, args) =>
      {
        var menuItemAdapter = (MenuItemAdapter)_gridView.Adapter;
        // The item's Value is the number of the enum member it stands for.
        var menuItem = (ImageGridMenuItem)menuItemAdapter.GetMenuItemAt(args.Position);

        if (IsConfiguringWing())
        {
          this.SailWingType = (SailPlaneWingType)menuItem.Value;
        }
        else
          this.SailTailType = (SailPlaneTailType)menuItem.Value;

        // Both types are converted again because SetAircraftType takes the WingType and TailType
        // enums, not the sailplane ones.
        int convertWing = (int)this.SailWingType;
        int convertTail = (int)this.SailTailType;

        this.WingType = (WingType)convertWing;
        this.TailType = (TailType)convertTail;

        Utils.SetAircraftType(this.WingType, this.TailType);

        (DashboardActivity._dashboardActivity).InvokeEvent();
        FinishAfterTransition();
      };
    }

    ImageGridMenuItem[] GetWingTypes()
    {
      ImageGridMenuItem[] wingItems = WingAndTailTypeMenuItemFactory.GetSailWingTypes(Resources);
      // First throws if the factory has no item for the current type, for example when an extra
      // carries an out-of-range number.
      ImageGridMenuItem selectedItem = wingItems.First(x => x.Value == (int)this.SailWingType);
      selectedItem.IsSelected = true;
      return wingItems;
    }

    ImageGridMenuItem[] GetTailTypes()
    {
      ImageGridMenuItem[] tailItems = WingAndTailTypeMenuItemFactory.GetSailTailTypes(Resources);
      ImageGridMenuItem selectedItem = tailItems.First(x => x.Value == (int)this.SailTailType);
      selectedItem.IsSelected = true;
      return tailItems;
    }

    void FindControls()
    {
      _gridView = FindViewById<GridView>(Resource.Id.GridView);
      _gridView.NumColumns = 1;
      _headerBarControl = FindViewById<HeaderBarControl>(Resource.Id.HeaderBar);
    }
  }
}
