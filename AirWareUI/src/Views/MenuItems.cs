/*
 * Defines numeric identifiers for the three top-level menus: model adjust, model setup and system
 * settings.
 */
using AirWare.UI.Views.Adapters;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using Shared;
using Shared.ViewModels;
using Xamarin.Essentials;


namespace AirWare.UI.Views
{
    /// <summary>
    /// Numbering starts at 1, so 0 matches no menu item.
    /// </summary>
    public enum MenuItems
    {
        MenuModelAdjust = 1,
        MenuModelSetUp = 2,
        SystemSettings = 3
    }
}
