/*
 * Shows a brightness notice whose Proceed button opens Android's system screen for letting this
 * app modify system settings, then closes the notice.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape, Label = "ScreenBrightnessNoticeActivity")]
    public class ScreenBrightnessNoticeActivity : Activity
    {
        Button _proceed;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ScreenBrightnessNoticeActivity);
            _proceed = FindViewById<Button>(Resource.Id.ProceedBtn);

            _proceed.Click += HandleProceed;
        }

        void HandleProceed(object sender, System.EventArgs args)
        {
            var intent = new Intent(Android.Provider.Settings.ActionManageWriteSettings);
            StartActivity(intent);

            // Finishing keeps the notice off the back stack, so returning from the settings screen
            // skips it.
            Finish();
        }
    }
}
