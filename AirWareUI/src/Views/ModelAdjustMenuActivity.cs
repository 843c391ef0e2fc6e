using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using AirWare.UI.Controls;

namespace AirWare.UI.Views
{
    /// <summary>
    /// The model adjustment menu the dashboard opens, listing its model adjustment table.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class ModelAdjustMenuActivity : ModelMenuActivity
    {
        protected override List<MenuItem> GetMenuItems()
        {
            return DashboardActivity.MenuItemsDict[MenuItems.MenuModelAdjust];
        }

        protected override string GetTitle()
        {
            // The title is the text of the dashboard button that opens this menu.
            return Resources.GetString(Resource.String.Untranslated_52);
        }
    }
}
