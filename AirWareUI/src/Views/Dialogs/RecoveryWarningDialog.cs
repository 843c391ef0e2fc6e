/*
 * Shows a full-screen recovery warning dialog whose single OK button closes it. Repeated taps
 * inside the double-click waiting time are ignored.
 */
using AirWare.UI.BaseClass;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using Shared;
using System;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Theme = "@android:style/Theme.Dialog", Exported = false)]
    class RecoveryWarningDialog : AirWareActivity
    {
        private Button _okBtn;
        /// <summary>
        /// Time of the last accepted click, in milliseconds since boot; it starts at 0, so the
        /// first tap is accepted.
        /// </summary>
        private long mLastClickTime;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.RecoveryWarningDialog);
            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            SetupDialog();
        }

        protected void SetupDialog()
        {
            _okBtn = FindViewById<Button>(Resource.Id.DialogButtonOk);
            _okBtn.Click += HandleOkBtnClicked;
        }

        private void HandleOkBtnClicked(object sender, EventArgs eventArgs)
        {
            // Taps are debounced. If, for example, the waiting time were 500 ms, a tap 300 ms
            // after the last accepted one would be dropped.
            if ((SystemClock.ElapsedRealtime() - mLastClickTime) < Utils.GetDoubleClickWaitingTime())
            {
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            Finish();
        }
    }
}
