/*
 * Hosts a calibration fragment that is declared in the layout, closes itself once the fragment
 * raises CalibrationSaved, and lets the caller hide the fragment's back button with an intent
 * extra. On destroy it clears the global RF state selection lock.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.BaseClass;
using System;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class CalibrateActivity : AirWareActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // If this flag is false the activity returns before any content view is set, so the
            // fragment lookup below never runs.
            if (!Globals.IsSplashStarted) return;
            SetContentView(Resource.Layout.CalibrateActivity);

            // A missing extra defaults to 0, which leaves the back button visible.
            int hideBack = this.Intent.GetIntExtra("hideBack", 0);

            CalibrateFragment calibFragment = FragmentManager.FindFragmentById<CalibrateFragment>(Resource.Id.CalibrateActivityFragment);
            calibFragment.CalibrationSaved += (object sender, EventArgs args) => { this.Finish(); };
            calibFragment.BackButtonVisible = (hideBack == 0);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Globals.IsRFStateSelectionDisabled = false;
        }
    }
}
