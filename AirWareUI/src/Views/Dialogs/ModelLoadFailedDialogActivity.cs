/*
 * Shows a model-load-failure message whose right button ends the whole app: after a double-click
 * check, it finishes the activity and kills the current process. The left button gets an empty
 * configuration.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.Util;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]    
    class ModelLoadFailedDialogActivity : DialogActivity
    {
        private long mLastClickTime;

        protected override DialogConfiguration GetDialogConfiguration()
        {
            var config = new DialogConfiguration
            {
                TitleText = Resources.GetText(Resource.String.AirWare_30401_76755),
                MessageText = Resources.GetText(Resource.String.MODEL_LOAD_FAILED_MSG),
                RightButtonConfig = new DialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.Untranslated_37),
                    Action = () =>
                    {
                        // A click within Utils.GetDoubleClickWaitingTime() of the last accepted
                        // click is ignored. mLastClickTime starts at 0, so the first click is
                        // measured from device boot.
                        if ((SystemClock.ElapsedRealtime() - mLastClickTime) < Utils.GetDoubleClickWaitingTime())
                        {
                            return;
                        }
                        mLastClickTime = SystemClock.ElapsedRealtime();
                        Finish();
                        // Killing the process right after Finish ends every activity and all state
                        // of the app, not only this dialog.
                        Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                    }
                },
                LeftButtonConfig = new DialogConfiguration.ButtonConfig()
            };
            return config;
        }
    }
}
