/*
 * Settings menu screen built on ListMenuActivity: it supplies the title and a MenuItemAdapter over
 * the system-settings items from DashboardActivity.MenuItemsDict, and when destroyed passes the
 * selected model to Utils.HandleUpdateModelFile.
 */
using Android.App;
using Android.Content.PM;
using System;
using Android.Widget;
using Android.OS;
using Shared;
using AirWare.UI.Views.Adapters;
using AirWare.UI.Util;
using System.Collections.Generic;
using AirWare.UI.Controls;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class SettingsMenuActivity : ListMenuActivity
    {
        List<MenuItem> _menuItems;
        protected override string GetTitle()
        {
            return Resources.GetString(Resource.String.System_Settings);
        }

        protected override IListAdapter GetListAdapter()
        {
            return new MenuItemAdapter(this, _menuItems);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Skipped when the splash never started, matching the guard in OnCreate.
            if (!Globals.IsSplashStarted) return;

            // In all cases where the user is leaving the setting menu, we should 
            // send the model, just in case the a model property changed 
            if (Globals.GlobalModelCache != null)
                Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The item list is only looked up once the splash has started; otherwise _menuItems
            // stays null and GetListAdapter hands null to the adapter.
            if (Globals.IsSplashStarted)
                _menuItems = DashboardActivity.MenuItemsDict[MenuItems.SystemSettings];

            base.OnCreate(savedInstanceState);
        }
    }
}
