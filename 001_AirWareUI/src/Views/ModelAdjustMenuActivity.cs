using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;

namespace AirWare.UI.Views
{
    /// <summary>
    /// List of the model adjustment entries the dashboard builds for the selected model. Leaving it pushes
    /// the selected model to the update handler.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class ModelAdjustMenuActivity : ListMenuActivity
    {
        List<MenuItem> _menuItems;

        protected override string GetTitle()
        {
            // The title is the text of the dashboard button that opens this menu.
            return Resources.GetString(Resource.String.Untranslated_52);
        }

        protected override IListAdapter GetListAdapter()
        {
            return new MenuItemAdapter(this, _menuItems);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The items must be assigned before base.OnCreate, which asks GetListAdapter for them.
            if (Globals.IsSplashStarted)
                _menuItems = DashboardActivity.MenuItemsDict[MenuItems.MenuModelAdjust];

            base.OnCreate(savedInstanceState);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!Globals.IsSplashStarted) return;

            if (Globals.GlobalModelCache != null)
                Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
        }
    }
}
