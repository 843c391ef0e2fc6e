using Android.App;
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Views.Telemetry.Dashboard;

namespace AirWare.UI.Views
{
    /// <summary>
    /// AS3X legacy options, listed once an AS3X receiver (not AS6X) sent its data: the gains,
    /// heading gains and active values per axis that the receiver reports for the current flight
    /// mode, shown live by the AS3X telemetry page.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class AS3XLegacyActivity : AirWareActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.AS3XLegacyActivity);
            FindViewById<HeaderBarControl>(Resource.Id.headerBar).Title = Resources.GetString(Resource.String.AS3X_Legacy);
            var as3xFragment = new TelemetryASThreeXFragment();
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.AS3XFragmentContainer, as3xFragment)
                .Commit();
            // The page listens for AS3X data only while visible, as in the dashboard pager.
            as3xFragment.SetMenuVisibility(true);
        }
    }
}
