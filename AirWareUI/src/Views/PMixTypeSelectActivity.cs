/*
 * Offers two buttons that pick a mix type and hand it back to the calling activity: each one sets
 * Result.Ok with an intent carrying MixingListView.MIX_TYPE and closes the screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    class PMixTypeSelectActivity : AirWareActivity
    {
        Button _normalBtn;
        Button _curvedBtn;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returns before the layout is inflated when the splash has not started, so neither
            // button exists.
            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.PMixTypeSelectActivity);
            _normalBtn = FindViewById<Button>(Resource.Id.btnNormal);
            // Returns NormalMix; FinishAfterTransition closes the screen after any exit
            // transition.
            _normalBtn.Click += (sender, args) =>
            {
                var resultIntent = new Intent(this, typeof(MixingListView));
                resultIntent.PutExtra(MixingListView.MIX_TYPE, MixingListView.NormalMix);
                this.SetResult(Result.Ok, resultIntent);
                this.FinishAfterTransition();
            };

            _curvedBtn = FindViewById<Button>(Resource.Id.btnCurved);
            // Same flow, returning CurveMix.
            _curvedBtn.Click += (sender, args) =>
            {
                var resultIntent = new Intent(this, typeof(MixingListView));
                resultIntent.PutExtra(MixingListView.MIX_TYPE, MixingListView.CurveMix);
                this.SetResult(Result.Ok, resultIntent);
                this.FinishAfterTransition();
            };
        }
    }
}
