/*
 * Shows a full-screen, landscape dialog that displays a message passed in the starting intent
 * under a fixed title. Tapping the right button throws an exception carrying that message, subject
 * to a double-tap guard.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(Theme = "@android:style/Theme.Dialog", ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class DbgExceptionDialog : AirWareActivity
    {
        public static readonly string TITLE_STRING = "TITLE_STRING";
        public static readonly string MESSAGE_STRING = "MESSAGE_STRING";

        long mLastClickTime = 0;
        string _titleString = "Exception Occurred";
        string _msgString;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The message extra is read before base.OnCreate, so it is already set by the time
            // setup runs.
            _msgString = Intent.GetStringExtra(MESSAGE_STRING);
            base.OnCreate(savedInstanceState);
            // Until the splash has started, the activity stays without a layout, and the title,
            // message and button are never set up.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.DbgExceptionDialog);
            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            SetupDialogFromConfiguration();
        }

        protected void SetupDialogFromConfiguration()
        {
            TextView title = FindViewById<TextView>(Resource.Id.DialogTitle);
            title.Text = _titleString;
            TextView message = FindViewById<TextView>(Resource.Id.DialogMessage);
            message.Text = _msgString;
            Button rightButton = FindViewById<Button>(Resource.Id.DialogButtonRight);
            rightButton.Click += (a, b) =>
            {
                // Taps that come too soon after the last accepted tap are ignored. For example,
                // with a 500 ms wait, a second tap 300 ms after the first does nothing.
                if((SystemClock.ElapsedRealtime() - mLastClickTime) < Utils.GetDoubleClickWaitingTime())
                {
                    return;
                }
                mLastClickTime =  SystemClock.ElapsedRealtime();
                throw new Exception(_msgString);
            };
        }
    }
}
