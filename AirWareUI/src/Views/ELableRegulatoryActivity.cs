/*
 * Shows a landscape screen whose layout resource id comes from Globals.ELabelResourceId, and uses
 * the empty layout when that id is the -1 sentinel.
 */
using AirWare.UI.BaseClass;
using Android.App;
using Android.OS;
using Android.Widget;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class ELableRegulatoryActivity : AirWareActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When Globals.IsSplashStarted is false, the activity returns here and never gets a
            // content view.
            if (!Globals.IsSplashStarted) return;

            if(Globals.ELabelResourceId != -1)
            {
                SetContentView(Globals.ELabelResourceId);
            }
            else
            {
                SetContentView(Resource.Layout.EmptyActivity);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
