/*
 * Provides shared helpers for the telemetry dashboard pages: reading the selected model's
 * telemetry configuration and shading alternating rows. Subclasses call UpdateShading on their
 * inflated view. It tints each of a fixed set of light_row and dark_row ids through SetRowShade,
 * using a colour picked from the app theme.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Xamarin.Essentials;
using ModelLib;
using Shared.StorageModels.Telemetry.Configuration;
using Globals = AirWare.UI.Globals;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    class TelemetryBaseFragment : AirWareFragment
    {
        /// <summary>
        /// Both shades are picked once, from Globals.Theme, when the fragment is constructed, so an
        /// existing instance does not see a later theme change.
        /// </summary>
        int _lightShade = Globals.Theme == AppTheme.Light ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
        int _darkShade = Globals.Theme == AppTheme.Light ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;

        protected TelemetryConfiguration GetTelemetryConfiguration()
        {

            return Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration;
        }

        protected void SetRowShade(View view, int layoutId, bool isLight)
        {
            LinearLayout light0 = view.FindViewById<LinearLayout>(layoutId);
            // A row id missing from a given layout is skipped, so one shared id list serves
            // layouts that have fewer rows.
            if(light0 != null)
            {
                light0.SetBackgroundResource(isLight ? _lightShade : _darkShade);
            }
        }

        protected void UpdateShading(View view)
        {
            SetRowShade(view, Resource.Id.light_row_0, true);
            SetRowShade(view, Resource.Id.light_row_1, true);
            SetRowShade(view, Resource.Id.light_row_2, true);
            SetRowShade(view, Resource.Id.light_row_3, true);
            SetRowShade(view, Resource.Id.light_row_4, true);
            SetRowShade(view, Resource.Id.light_row_5, true);
            SetRowShade(view, Resource.Id.light_row_6, true);
            SetRowShade(view, Resource.Id.light_row_7, true);

            SetRowShade(view, Resource.Id.dark_row_0, false);
            SetRowShade(view, Resource.Id.dark_row_1, false);
            SetRowShade(view, Resource.Id.dark_row_2, false);
            SetRowShade(view, Resource.Id.dark_row_3, false);
            SetRowShade(view, Resource.Id.dark_row_4, false);
            SetRowShade(view, Resource.Id.dark_row_5, false);
        }
    }
}
