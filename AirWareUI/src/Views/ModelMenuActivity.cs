using System.Collections.Generic;
using Android.OS;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using ModelLib.GenericModel;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Base of the menus of the selected model's settings (model adjust, model setup, audio
    /// events). Leaving a menu saves the selected model as a model switch does: with the model
    /// the CP runs (its image, trims, warnings and model information), which the next start loads.
    /// </summary>
    public abstract class ModelMenuActivity : ListMenuActivity
    {
        List<MenuItem> _menuItems;

        /// <summary>
        /// Called once, before the list is built.
        /// </summary>
        protected abstract List<MenuItem> GetMenuItems();

        protected override IListAdapter GetListAdapter()
        {
            return new MenuItemAdapter(this, _menuItems);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The items must be assigned before base.OnCreate, which asks GetListAdapter for them.
            if (Globals.IsSplashStarted)
                _menuItems = GetMenuItems();

            base.OnCreate(savedInstanceState);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!Globals.IsSplashStarted) return;

            if (Globals.GlobalModelCache == null) return;
            Model model = Globals.GlobalModelCache.getSelectedModel();
            ModelUtils.CopyCacheToModel(model, Globals.GetGenericModel(), true);
            Utils.HandleUpdateModelFile(this, model);
        }
    }
}
