using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using AirWare.UI.Controls;

namespace AirWare.UI.Views
{
    /// <summary>
    /// The model setup menu the dashboard opens, listing its model setup table.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class ModelSetupMenuActivity : ModelMenuActivity
    {
        protected override List<MenuItem> GetMenuItems()
        {
            return DashboardActivity.MenuItemsDict[MenuItems.MenuModelSetUp];
        }

        protected override string GetTitle()
        {
            // The title is the text of the dashboard button that opens this menu.
            return Resources.GetString(Resource.String.Untranslated_53);
        }
    }
}
